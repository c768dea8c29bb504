/*
 * Collects baseline readings taken before or after a test and derives baseline statistics from
 * their channel A pressure. Each change to Readings other than a move reruns CalculateResults.
 * That method lets the base class refresh its averages first, then sets the baseline average, the
 * range, and separate averages of the positive and negative readings. BaselineOrder, fixed through
 * the constructor, tells before from after.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Xml.Serialization;

namespace AutoTestManagement
{
  public class BaselineResult : TestPointResult
  {
    private double _averageBaseline;
    public double AverageBaseline
    {
      get { return _averageBaseline; }
      private set
      {
        // Assigning an equal value returns early, so no PropertyChanged event is raised for an
        // unchanged baseline.
        if (_averageBaseline == value)
        {
          return;
        }
        _averageBaseline = value;

        RaisePropertyChanged("AverageBaseline");
      }
    }

    private double _baselineRange;
    public double BaselineRange
    {
      get { return _baselineRange; }
      private set
      {
        if (_baselineRange == value)
        {
          return;
        }
        _baselineRange = value;

        RaisePropertyChanged("BaselineRange");
      }
    }
    private double _positiveAverageBaseline;
    public double PositiveAverageBaseline
    {
      get { return _positiveAverageBaseline; }
      set
      {
        if (_positiveAverageBaseline == value) return;
        _positiveAverageBaseline = value;
        RaisePropertyChanged("PositiveAverageBaseline");
      }
    }
    private double _negativeAverageBaseline;
    public double NegativeAverageBaseline
    {
      get { return _negativeAverageBaseline; }
      set
      {
        if (_negativeAverageBaseline == value) return;
        _negativeAverageBaseline = value;
        RaisePropertyChanged("NegativeAverageBaseline");

      }
    }
    /// <summary>
    /// Derived from BaselineOrder, so it is left out of JSON and XML output and recomputed after
    /// loading.
    /// </summary>
    [JsonIgnore]
    [XmlIgnore]
    public bool IsBaselineBefore => BaselineOrder == BaselineOrder.Before;

    [JsonIgnore]
    [XmlIgnore]
    public bool IsBaselineAfter => BaselineOrder == BaselineOrder.After;

    public BaselineOrder BaselineOrder { get; private set; }

    private CommonCalcApp.UnitInfo _pressureUnit = new CommonCalcApp.UnitInfo(CommonCalcApp.Units.Pressure, "PressureUnit");

    /// <summary>
    /// Newtonsoft fills this parameter from the stored BaselineOrder value by matching its name,
    /// which is how the privately set property is restored.
    /// </summary>
    [JsonConstructor]
    public BaselineResult(BaselineOrder baselineOrder)
    {
      Result = TestClasses.TestTargetCompletionResult.Incomplete;
      BaselineOrder = baselineOrder;
      Readings.CollectionChanged += Readings_CollectionChanged;
    }

    private void Readings_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      if (e.Action == NotifyCollectionChangedAction.Move)
      {
        // not interested in move operations.
        return;
      }

      CalculateResults();
    }

    protected override void CalculateResults()
    {
      // The base runs first so that AvgPrA is current before it is copied into AverageBaseline.
      base.CalculateResults();
      if (Readings.Count > 0)
      {
        AverageBaseline = AvgPrA;
        // Example: PrA readings of -2, 1 and 3 give a range of 5, a positive average of 2 and a
        // negative average of -2; readings of exactly 0 join neither sign group, and an empty
        // group gives 0.
        BaselineRange = Readings.Max(s => s.PrA) - Readings.Min(s => s.PrA);

        var positive = Readings.Where(r => r.PrA > 0);
        var negative = Readings.Where(r => r.PrA < 0);
        PositiveAverageBaseline = positive.Count() > 0 ? positive.Select(r => r.PrA).Average() : 0;
        NegativeAverageBaseline = negative.Count() > 0 ? negative.Select(r => r.PrA).Average() : 0;
      }
      else
      {
        AverageBaseline = 0;
        BaselineRange = 0;
      }
    }
  }
}
