using System;
using System.Linq;
using CommonCalcApp;
using ZennoLia;

public class ZennoLiaTests
{
    /// <summary>
    /// A duct-test standard, which no standard class of the library makes yet.
    /// </summary>
    class SmacnaDuctStandard : BuildingEnergyCalculationStandard
    {
        public SmacnaDuctStandard() : base("SMACNA", DoorFanTestStandard.ASTM, 2012) { }
        public override bool IsDoorFanTest => false;
        public override bool IsDucts => true;
        public override bool IsSMACNA => true;
    }

    static CalculationStandard Standard(string name)
    {
        var all = BuildingEnergyCalculationStandard.ReturnEnergyCalculationStandardsForFanTestic();
        switch (name)
        {
            case "ASTM": return all.First(s => s.IsASTM);
            case "ASTM2019": return all.First(s => s.IsASTM2019);
            case "CGSB": return all.First(s => s.IsCGSB);
            case "ISO9972EU": return all.First(s => s.IsISO9972EU);
            case "ATTMA": return all.First(s => s.IsATTMA);
            default: return new SmacnaDuctStandard();
        }
    }

    [Theory]
    [InlineData("ASTM", Units.CubicMetersPerHour, Units.Pascals, Units.SquareCentimeters)]
    [InlineData("ASTM2019", Units.CFM, Units.Pascals, Units.SquareInches)]
    [InlineData("CGSB", Units.LitersPerSecond, Units.Pascals, Units.SquareInches)]
    [InlineData("ISO9972EU", Units.CFM, Units.Pascals, Units.SquareCentimeters)]
    [InlineData("ATTMA", Units.CFM, Units.Pascals, Units.SquareCentimeters)]
    [InlineData("SMACNA", Units.CubicMetersPerHour, Units.InchesOfWater, Units.SquareCentimeters)]
    public void Standard_GivesItsPreferredUnits(string standard, Units flow, Units pressure, Units leakageArea)
    {
        UnitSet units = Standard(standard).ReturnUnitSetForDisplay_PreferredByStandard();

        Assert.Equal(flow, units.FlowUnit.UnitEnum);
        Assert.Equal(pressure, units.PressureUnit.UnitEnum);
        Assert.Equal(leakageArea, units.SquareLeakageUnit.UnitEnum);
    }

    [Fact]
    public void TenthOfADegreeOfLatitudeAt45N_MeasuresAbout11Km()
    {
        var from = new GeoPositionBase { Latitude = 45.0, Longitude = -75.0 };
        var to = new GeoPositionBase { Latitude = 45.1, Longitude = -75.0 };

        // An arc of 0.1 degree on a radius between the Earth's polar (6,356.8 km) and equatorial
        // (6,378.1 km) radii: 11,094.6 m to 11,131.9 m.
        double arc = 0.1 * Math.PI / 180;
        Assert.InRange(GeoPositionBase.GetDistanceBetweenPoints(from, to), arc * 6356752, arc * 6378137);
    }
}
