/*
 * Holds a named group of local fan tests in an observable collection, so listeners see each item
 * as it is added or removed.
 */
#region

using System.Collections.ObjectModel;
using rCloud.Model;

#endregion

namespace rCloud.ViewModel
{
    public class LocalTestTypeGroup
    {
        #region Fields

        private ObservableCollection<LocalFanTest> _fanTests = new ObservableCollection<LocalFanTest>();

        #endregion

        #region Constructors

        public LocalTestTypeGroup(string name)
        {
            Name = name;
            FanTests.Clear();
        }

        public LocalTestTypeGroup()
        {
            FanTests.Clear();
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// There is no setter, so callers change the contents but cannot replace the collection,
        /// and existing subscribers stay attached.
        /// </summary>
        public ObservableCollection<LocalFanTest> FanTests => _fanTests;

        public string Name { get; set; }

        #endregion
    }
}
