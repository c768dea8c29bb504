/*
 * Groups the baseline and induced-pressure results for one test direction and tracks which induced
 * target is current. BaselineBefore and BaselineAfter are looked up in BaselineResults on each
 * read and give the first matching entry or null. Any change to that collection raises change
 * notices for both, so bound views refresh.
 */
using DM32SDKBase;
using Newtonsoft.Json;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Serialization;

namespace AutoTestManagement.TestClasses
{
  public class AutoTestSet : ObservableObject
  {
    private int _currentInducedPressureIndex;

    public TestDirection TestDirection { get; set; }
    [JsonIgnore]
    [XmlIgnore]
    public bool InducedWarningShown { get; set; }

    [JsonIgnore]
    [XmlIgnore]
    public BaselineResult BaselineBefore => BaselineResults.FirstOrDefault(b => b.IsBaselineBefore);
    [JsonIgnore]
    [XmlIgnore]
    public BaselineResult BaselineAfter => BaselineResults.FirstOrDefault(b => b.IsBaselineAfter);

    public int CurrentInducedPressureIndex
    {
      get { return _currentInducedPressureIndex; }
      set
      {
        if (_currentInducedPressureIndex == value) return;
        _currentInducedPressureIndex = value;
        RaisePropertyChanged(nameof(CurrentInducedPressureIndex));
      }
    }

    public ObservableCollection<BaselineResult> BaselineResults { get; } = new ObservableCollection<BaselineResult>();

    public ObservableCollection<InducedPressureResult> InducedPressureTargets { get; } = new ObservableCollection<InducedPressureResult>();

    public AutoTestSet(TestDirection testDirection)
    {
      TestDirection = testDirection;

      BaselineResults.Clear();
      InducedPressureTargets.Clear();

      BaselineResults.CollectionChanged += BaselineResults_CollectionChanged;
    }

    /// <summary>
    /// Needed because the two baseline properties are computed, so nothing else would tell
    /// listeners they changed.
    /// </summary>
    private void BaselineResults_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
      RaisePropertyChanged(nameof(BaselineBefore));
      RaisePropertyChanged(nameof(BaselineAfter));
    }

    /// <summary>
    /// Resets each induced target and the warning flag; baseline results and
    /// CurrentInducedPressureIndex keep their values.
    /// </summary>
    public void Reset()
    {
      foreach (var item in InducedPressureTargets)
      {
        item.Reset();
      }
      InducedWarningShown = false;
    }
  }
}
