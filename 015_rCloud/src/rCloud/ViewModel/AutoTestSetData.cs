using System.Collections.Specialized;
using AutoTestManagement;
using AutoTestManagement.TestClasses;
using rCloudMobile.Droid;

namespace rCloud.ViewModel
{
    /// <summary>
    /// Auto Test Set with a display title, index and single point average flow
    /// </summary>
    public class AutoTestSetData : AutoTestSet
    {
        #region Region: 'SinglePointAverageFlow' implementing Normal Dependency
        /// <summary>
        /// The <see cref="SinglePointAverageFlow" /> property's name.
        /// </summary>
        public const string SinglePointAverageFlowPropertyName = "SinglePointAverageFlow";


        private double _singlePointAverageFlow = default;

        /// <summary>
        /// Gets the SinglePointAverageFlow property.
        /// Changes to that property's value raise the PropertyChanged event.
        /// </summary>
        public double SinglePointAverageFlow
        {
            get
            {
                return _singlePointAverageFlow;
            }

            set
            {
                // The exact equality check means PropertyChanged is raised only for a real change,
                // so bound views are not refreshed redundantly.
                if (_singlePointAverageFlow == value)
                {
                    return;
                }

                _singlePointAverageFlow = value;
                RaisePropertyChanged(SinglePointAverageFlowPropertyName);
            }
        }

        #endregion
        #region Region: 'Index' implementing Normal Dependency
        /// <summary>
        /// The <see cref="Index" /> property's name.
        /// </summary>
        public const string IndexPropertyName = "Index";


        private int _index = default;

        /// <summary>
        /// Gets the Index property.
        /// Changes to that property's value raise the PropertyChanged event.
        /// </summary>
        public int Index
        {
            get
            {
                return _index;
            }

            set
            {
                if (_index == value)
                {
                    return;
                }

                _index = value;
                RaisePropertyChanged(IndexPropertyName);
            }
        }

        #endregion
        #region Region: 'TestSetTitle' of type String
        /// <summary>
        /// The <see cref="TestSetTitle" /> property's name.
        /// </summary>
        public const string TestSetTitlePropertyName = "TestSetTitle";

        private string _testSetTitle = "";

        /// <summary>
        /// Gets the TestSetTitle property.
        /// Changes to that property's value raise the PropertyChanged event.
        /// </summary>
        public string TestSetTitle
        {
            get
            {
                return _testSetTitle;
            }

            set
            {
                if (_testSetTitle == value)
                {
                    return;
                }

                _testSetTitle = value;
                RaisePropertyChanged(TestSetTitlePropertyName);
            }
        }

        #endregion

        /// <summary>
        /// Only TestDirection goes to the base constructor, and CurrentInducedPressureIndex is
        /// copied here. SinglePointAverageFlow starts at 0 until the targets collection first
        /// raises a change.
        /// </summary>
        public AutoTestSetData(AutoTestSet source, int index)
                                : base(source.TestDirection)
        {
            CurrentInducedPressureIndex = source.CurrentInducedPressureIndex;

            Index = index;
            // Pressurize and Depressurize get fixed titles. Any other direction gets a 1-based
            // number, so index 0 gives TestSetN("1").
            switch (TestDirection)
            {
                case TestDirection.Pressurize:
                    TestSetTitle = App.AppStrings.AutoTest.PressurizeTestSet;
                    break;
                case TestDirection.Depressurize:
                    TestSetTitle = App.AppStrings.AutoTest.DepressurizeTestSet;
                    break;
                default:
                    TestSetTitle = App.AppStrings.AutoTest.OneParameter.TestSetN((index + 1).ToString());
                    break;
            }

            // The flow is recalculated only when the collection itself changes. Edits to a
            // target's AvgFlow inside the collection do not raise this event.
            InducedPressureTargets.CollectionChanged += InducedPressureTargets_CollectionChanged;
        }

        private void InducedPressureTargets_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Move actions that do not touch the first position are ignored and do not trigger a
            // recalculation.
            if (e.Action == NotifyCollectionChangedAction.Move && e.OldStartingIndex != 0 && e.NewStartingIndex != 0)
            {
                return;
            }
            CalculateSinglePointAverageFlow();
        }

        private void CalculateSinglePointAverageFlow()
        {
            // When the collection is empty, for example after a clear, the previous flow value is
            // kept and not reset.
            if (InducedPressureTargets.Count > 0)
            {
                // Only the first target's AvgFlow is used. No averaging across targets happens
                // here.
                SinglePointAverageFlow = InducedPressureTargets[0].AvgFlow;
            }
        }
    }
}
