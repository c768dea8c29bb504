/*
 * Holds the readings collected for one test point and keeps their averages in step with them. The
 * constructor creates and watches the readings collection once, so every add, remove, replace or
 * clear reruns CalculateResults, but a move does not. Subclasses override that method, call the
 * base first, and add their own figures. Reset returns the point to its just-built state for
 * reuse.
 */
using DM32SDKBase;
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace AutoTestManagement
{
    public class TestPointResult : ObservableObject
    {
    public TestClasses.TestTargetCompletionResult Result { get; set; }
    public int TimeAvg { get; set; }
    /// <summary>
    /// Readonly and exposed without a setter, so the CollectionChanged subscription made in the
    /// constructor can never be lost to a replaced collection.
    /// </summary>
    private readonly ObservableCollection<TestReading> _readings = new ObservableCollection<TestReading>();
    private double _avgPrA;
    public double AvgPrA
        {
            get => _avgPrA;
            private set
            {
                // Skipping equal values keeps PropertyChanged from firing when a recalculation
                // leaves an average unchanged.
                if (_avgPrA == value)
                {
                    return;
                }
                _avgPrA = value;

                RaisePropertyChanged(nameof(AvgPrA));
            }
        }
        private double _avgPrB;
        public double AvgPrB
        {
            get => _avgPrB;
            private set
            {
                if (_avgPrB == value)
                {
                    return;
                }
                _avgPrB = value;

                RaisePropertyChanged(nameof(AvgPrB));
            }
        }

        private double _avgFlow;
        public double AvgFlow
        {
            get => _avgFlow;
            private set
            {
                if (_avgFlow == value)
                {
                    return;
                }
                _avgFlow = value;

                RaisePropertyChanged(nameof(AvgFlow));
            }
        }


        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }

        public ObservableCollection<TestReading> Readings => _readings;

        public TestPointResult()
        {
            Result = TestClasses.TestTargetCompletionResult.Incomplete;
            _readings.Clear();
            _readings.CollectionChanged += Readings_CollectionChanged;
        }

        private void Readings_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Moving an item changes no average, so the recalculation is skipped.
            if (e.Action == NotifyCollectionChangedAction.Move)
            {
                // not interested in move operations.
                return;
            }

            CalculateResults();
        }

        protected virtual void CalculateResults()
        {
            // Example: readings with PrA 10 and 20 give AvgPrA 15. With no readings all three
            // averages are set to 0, since Average on an empty sequence throws.
            if (Readings.Count > 0)
            {
                AvgPrA = Readings.Average(r => r.PrA);
                AvgPrB = Readings.Average(r => r.PrB);
                AvgFlow = Readings.Average(r => r.Flow);
            }
            else
            {
                AvgPrA = 0;
                AvgPrB = 0;
                AvgFlow = 0;
            }
        }


        public virtual void Reset()
        {
            Readings.Clear();
            AvgPrA = 0;
            AvgPrB = 0;
            AvgFlow = 0;
            TimeAvg = 0;
            StartTime = DateTime.MinValue;
            EndTime = DateTime.MinValue;
            Result = TestClasses.TestTargetCompletionResult.Incomplete;
        }
    }

}
