/*
 * Result for one induced-pressure target whose target pressure and position are fixed at
 * construction; Reset clears the inherited readings and blanks the device and range names while
 * keeping both.
 */
using Newtonsoft.Json;

namespace AutoTestManagement
{
  public class InducedPressureResult : TestPointResult
  {
    public string DeviceName { get; set; }
    public string RangeName { get; set; }
    public double TargetPressure { get; private set; }
    public int Index { get; private set; }
    [JsonConstructor]
    public InducedPressureResult(double targetPressure, int index)
    {
      TargetPressure = targetPressure;
      Index = index;
      Result = TestClasses.TestTargetCompletionResult.Incomplete;
    }

    public override void Reset()
    {
      base.Reset();
      DeviceName = "";
      RangeName = "";
    }

  }
}
