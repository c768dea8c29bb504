/*
 * Keeps one set's list of pressure results and which of them is selected. The selected result is
 * derived from the index, and both raise change notifications together.
 */
using DM32SDKBase;
using Newtonsoft.Json;
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace AutoTestManagement.TestClasses
{
    public class PassiveTestSet : ObservableObject
    {
        private readonly ObservableCollection<PassivePressureResult> _passivePressureResults = new ObservableCollection<PassivePressureResult>();

        /// <summary>
        /// -1 means no result is selected. CurrentPassivePressureResult returns null for any
        /// negative index or any index at or past the list's end.
        /// </summary>
        private int _currentPassivePressureIndex = -1; //none selected

        public PassiveTestSet()
        {
            PassivePressureResults.Clear();
        }

        public ObservableCollection<PassivePressureResult> PassivePressureResults => _passivePressureResults;

        [JsonIgnore]
        [XmlIgnore]
        public PassivePressureResult CurrentPassivePressureResult
        {
            get
            {
                if (CurrentPassivePressureIndex < 0 || CurrentPassivePressureIndex >= PassivePressureResults.Count)
                {
                    return null;
                }

                return PassivePressureResults[CurrentPassivePressureIndex];
            }
        }

        public int CurrentPassivePressureIndex
        {
            get => _currentPassivePressureIndex;
            set
            {
                if (_currentPassivePressureIndex == value)
                {
                    return;
                }

                _currentPassivePressureIndex = value;
                // Both names are raised because CurrentPassivePressureResult is computed from the
                // index.
                RaisePropertyChanged("CurrentPassivePressureIndex");
                RaisePropertyChanged("CurrentPassivePressureResult");
            }
        }
    }

}
