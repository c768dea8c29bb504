/*
 * Result for one passive-pressure point numbered by Index, which only code in this assembly can
 * change; Reset clears the inherited readings and blanks the device and range names, keeping
 * Index.
 */
using DM32SDKBase;
using Newtonsoft.Json;
using System;

namespace AutoTestManagement.TestClasses
{
  public class PassivePressureResult : TestPointResult
  {
    public string DeviceName { get; set; }
    public int Index { get; internal set; }
    public string RangeName { get; set; }

    [JsonConstructor]
    public PassivePressureResult(int index)
    {
      Index = index;
      Result = TestTargetCompletionResult.Incomplete;
    }

    public override void Reset()
    {
      base.Reset();
      DeviceName = "";
      RangeName = "";
    }
  }
}
