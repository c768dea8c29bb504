/*
 * Carries one live reading (channel A and B pressure, flow, device name and range name) to event
 * handlers; only the constructor sets the values, so handlers cannot change them.
 */
using System;

namespace AutoTestManagement.TestClasses
{
  public class RealtimeUpdateEventArgs : EventArgs
  {
    public double PrA { get; private set; }
    public double PrB { get; private set; }
    public double Flow { get; private set; }
    public string DeviceName { get; private set; }
    public string RangeName { get; private set; }

    public RealtimeUpdateEventArgs(double prA, double prB, double flow, string deviceName, string rangeName)
    {
      PrA = prA;
      PrB = prB;
      Flow = flow;
      DeviceName = deviceName;
      RangeName = rangeName;
    }
  }
}
