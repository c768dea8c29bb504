/*
 * One sample of channel A and B pressure and flow, tagged with its collection type and its index,
 * test set and collection positions. Each instance gets its own pressure and flow UnitInfo, and
 * ToString appends their Display text to the values.
 */
using CommonCalcApp;

namespace AutoTestManagement
{
  public class TestReading
  {
    public double PrA { get; set; }
    public double PrB { get; set; }
    public double Flow { get; set; }
    public int Index { get; set; }
    public bool DidNotReceiveResponse { get; set; }
    public UnitInfo PressureUnit { get; set; } = new UnitInfo(Units.Pressure, "PressureUnit");
    public UnitInfo FlowUnit { get; set; } = new UnitInfo(Units.Flow, "FlowUnit");
    public TestClasses.CollectionType ReadingType { get; set; }


    public int TestSetIndex { get; set; }
    public int CollectionIndex { get; set; }
    public TestReading(TestClasses.CollectionType readingType)
    {
      ReadingType = readingType;
    }
    public override string ToString()
    {
      return $"Index:{Index}, DidNotReceiveResponse:{DidNotReceiveResponse}, PrA:{PrA} {PressureUnit.Display}, PrB:{PrB} {PressureUnit.Display}, Flow:{Flow} {FlowUnit.Display}";
    }
  }
}
