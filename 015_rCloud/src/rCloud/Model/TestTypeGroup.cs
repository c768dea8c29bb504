/*
 * Groups FanTest items under one name for display. The collection is created with the object and
 * only its reference is exposed, so callers add and remove items in place and cannot replace it.
 * SubHeading1 counts the items at each read; with three tests it gives "3 " followed by the
 * localized word for tests.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Ioc;
using rCloud.Displayable;
using rCloudMobile.Droid;
using System.Collections.ObjectModel;

namespace rCloud.Model
{
    public class TestTypeGroup : IDisplayable
    {
        public string Name { get; set; }

        private ObservableCollection<FanTest> _fanTests = new ObservableCollection<FanTest>();
        public ObservableCollection<FanTest> FanTests => _fanTests;

        public TestTypeGroup(string name) 
        {
            this.Name = name;
            this._fanTests.Clear();
        }

        public TestTypeGroup() 
        {           
            this._fanTests.Clear();
        }

        #region IDisplayable

        public string Heading => Name;
        public string ImageUri => string.Empty;

        public string SubHeading1
        {
            get
            {
                var count = "0";
                if (this.FanTests != null) 
                {
                    count = this.FanTests.Count.ToString();
                }
                return count + " " + App.AppStrings.Main.Tests;
            }
        }
        public string SubHeading2 => string.Empty;
        public string SubHeading3 => string.Empty;
        #endregion //IDisplayable
    }
}
