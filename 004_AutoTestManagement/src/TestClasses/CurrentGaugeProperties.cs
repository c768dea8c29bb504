/*
 * Snapshot of one gauge poll: connection state, both pressures, fan speed, flow, time averaging,
 * device and range names, and display text.
 */
namespace AutoTestManagement.TestClasses
{
  internal struct CurrentGaugeProperties
  {
    public bool Connected;
    public bool ReceivedBadResponse;
    public double PressureA;
    public double PressureB;
    public double FanSpeed;
    public string DeviceName;
    public string RangeName;
    public string DisplayA;
    public string DisplayB;
    public int TimeAveraging;
    public double FlowCFM;

    internal CurrentGaugeProperties(bool connected, bool receivedbadResponse, double pressureA = 0, double pressureB = 0, double fanSpeed = 0,
      string deviceName = null, string rangeName = null, string displayA = null, string displayB = null,
      int timeAvg = 0, double flowCfm = 0)
    {
      Connected = connected;
      ReceivedBadResponse = receivedbadResponse;
      // A disconnected gauge or a bad response discards every passed value, so readers see zeros
      // and empty strings; for example, connected true, bad response true and pressureA 12 still
      // give PressureA 0.
      if (!connected || receivedbadResponse)
      {
        PressureA = 0;
        PressureB = 0;
        FanSpeed = 0;
        DeviceName = string.Empty;
        RangeName = string.Empty;
        DisplayA = string.Empty;
        DisplayB = string.Empty;
        TimeAveraging = 0;
        FlowCFM = 0;
      }
      else
      {
        PressureA = pressureA;
        PressureB = pressureB;
        FanSpeed = fanSpeed;
        DeviceName = deviceName;
        RangeName = rangeName;
        DisplayA = displayA;
        DisplayB = displayB;
        TimeAveraging = timeAvg;
        FlowCFM = flowCfm;
      }

    }
    /// <summary>
    /// Calls Trim on DisplayA and DisplayB, so both must be non-null; the failure branch ensures
    /// this with empty strings, while on the connected path they come from the caller's arguments.
    /// </summary>
    public override string ToString()
    {
      return $"Connected:{Connected}, ReceivedBadResponse:{ReceivedBadResponse} PressureA:'{PressureA}', PressureB:'{PressureB}', FanSpeed:'{FanSpeed}', DeviceName:'{DeviceName}', RangeName:'{RangeName}', DisplayA:'{DisplayA.Trim()}', DisplayB:'{DisplayB.Trim()}', TimeAveraging:'{TimeAveraging}',FlowCFM:'{FlowCFM}'";
    }

  }
}
