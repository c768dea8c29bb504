/*
 * Assigns each unit of measure the calculations use (temperatures, lengths, areas, volumes, flows,
 * flows per area, pressures, flow-per-pressure units and mass flows) a fixed integer from 1 to 73,
 * then adds alias names that reuse those integers. An alias is the same value, not a separate
 * unit: Units.PA, Units.Pa and Units.Pascals compare equal, take the same switch branch and all
 * cast to 32. Code that converts between units can therefore branch on the canonical members
 * alone, and a switch cannot list an alias beside its target without a duplicate case label.
 */
namespace CommonCalcApp
{
    /// <summary>
    /// No member is 0, so default(Units), an unset field or a cast from 0 names no unit, and
    /// Enum.IsDefined returns false for it.
    /// </summary>
    public enum Units
    {
        /// <summary>
        /// Units of one quantity are not numbered together (Celsius 1, Farenheit 14, Kelvin 23), so
        /// a quantity cannot be told from a numeric range.
        /// </summary>
        Celsius = 1,
        CFM = 2,
        CFMPer100SqFt = 3,
        CFMPer1000SqFt = 4,
        CFMPerSqFt = 5,
        CFMPerSqIn = 6,
        CubicFeet = 7,
        CubicMeters = 8,
        CubicMetersPerHour = 9,
        CubicMetersPerMinute = 10,
        CubicMetersPerSecond = 11,
        CubicMetersPerSecondPerSqM = 12,
        CubicMetersPerHourPerSqM = 13,
        Farenheit = 14,
        Feet = 15,
        FeetPerSecond = 16,
        Inches = 17,
        InchesOfMercury = 18,
        InchesOfWater = 19,
        Kilograms = 20,
        KilometersPerHour = 21,
        KiloPascals = 22,
        Kelvin = 23,
        Knots = 24,
        Liters = 25,
        LitersPerSecond = 26,
        LitersPerSecondPerSqM = 27,
        Meters = 28,
        MetersPerSecond = 29,
        Millibars = 30,
        MilesPerHour = 31,
        Pascals = 32,
        Pounds = 33,
        PoundsPerSquareFoot = 34,
        PoundsPerSquareInch = 35,
        SquareCentimeters = 36,
        SquareFeet = 37,
        SquareInches = 38,
        SquareMeters = 39,
        SquareMillimeters = 40,
        SquareFeetPerCubicFeet = 41,
        SquareInchesPerCubicFeet = 42,
        SquareMetersPerCubicMeters = 43,
        SquareCentimetersPerCubicMeters = 44,

        /// <summary>
        /// Numbers 45 to 69 form five blocks of five, one block per pressure unit in the names, and
        /// each block lists the same flow units in the same order: CFM, m³/h, m³/s, m³/min, L/s. A
        /// member's value is 45 + 5 × block + flow position;
        /// CubicMetersPerSecondPerInchesOfWaterToPowern is block 1, position 2, so 45 + 5 + 2 = 52.
        /// </summary>
        CFMPerPascalsToPowern = 45,
        CubicMetersPerHourPerPascalsToPowern = 46,
        CubicMetersPerSecondPerPascalsToPowern = 47,
        CubicMetersPerMinutePerPascalsToPowern = 48,
        LitersPerSecondPerPascalsToPowern = 49,
        CFMPerInchesOfWaterToPowern = 50,
        CubicMetersPerHourPerInchesOfWaterToPowern = 51,
        CubicMetersPerSecondPerInchesOfWaterToPowern = 52,
        CubicMetersPerMinutePerInchesOfWaterToPowern = 53,
        LitersPerSecondPerInchesOfWaterToPowern = 54,
        CFMPerPoundsPerSquareFootToPowern = 55,
        CubicMetersPerHourPerPoundsPerSquareFootToPowern = 56,
        CubicMetersPerSecondPerPoundsPerSquareFootToPowern = 57,
        CubicMetersPerMinutePerPoundsPerSquareFootToPowern = 58,
        LitersPerSecondPerPoundsPerSquareFootToPowern = 59,
        CFMPerPoundsPerInchFootToPowern = 60,
        CubicMetersPerHourPerPoundsPerSquareInchToPowern = 61,
        CubicMetersPerSecondPerPoundsPerSquareInchToPowern = 62,
        CubicMetersPerMinutePerPoundsPerSquareInchToPowern = 63,
        LitersPerSecondPerPoundsPerSquareInchToPowern = 64,
        CFMPerPToPowern = 65,
        CubicMetersPerHourPerPToPowern = 66,
        CubicMetersPerSecondPerPToPowern = 67,
        CubicMetersPerMinutePerPToPowern = 68,
        LitersPerSecondPerPToPowern = 69,

        /// <summary>
        /// Mass flows take 70 to 73, the highest canonical values; a new unit needs an unused
        /// number such as 74, because a number already taken would turn it into an alias.
        /// </summary>
        KilogramsPerSecond = 70,
        KilogramsPerMinute = 71,
        PoundsPerMinute = 72,
        PoundsPerSecond = 73,

        /// <summary>
        /// Other names the calling parts use for the units above; each has the value of the unit it
        /// names.
        /// </summary>
        Pa = Pascals,
        /// <summary>
        /// Enum.Parse is case-sensitive unless told otherwise, so spellings that differ only in
        /// case, like Pa and PA, each need a member. Enum.ToString on a shared value may return any
        /// of its names, so its text should not be compared against one fixed spelling.
        /// </summary>
        PA = Pascals,
        Pascal = Pascals,
        Pressure = Pascals,
        Flow = CFM,
        cfm50 = CFM,
        hPa = Millibars,
        InHg = InchesOfMercury,
        kPa = KiloPascals,
        Kilopascal = KiloPascals,
        InH2O = InchesOfWater,
        F = Farenheit,
        Fahrenheit = Farenheit,
        DegreeFahrenheit = Farenheit,
        C = Celsius,
        DegreeCelsius = Celsius,
        CFMPer100SquareFeet = CFMPer100SqFt,
        CFMPerSquareFoot = CFMPerSqFt,
        CubicMetersPerHourPerSquareMeter = CubicMetersPerHourPerSqM,
        Lps10x4m2atFlowxm2 = SquareCentimeters,
        Lps10x2m2atFlowxm2 = SquareCentimeters,
        M2 = SquareMeters,
        M3 = CubicMeters,
        m3s = CubicMetersPerSecond,
        /// <summary>
        /// The flow fit is made in m³/s and its coefficients are stored in m³/h (Regression.cs), so
        /// the flow handed to the fit (Lsec, amSecond) is m³/s and the fit's own units (English,
        /// Regression, cmsSecond) are m³/h.
        /// </summary>
        Lsec = CubicMetersPerSecond,
        amSecond = CubicMetersPerSecond,
        Metric = CubicMetersPerSecond,
        English = CubicMetersPerHour,
        Regression = CubicMetersPerHour,
        cmsSecond = CubicMetersPerHour,
        /// <summary>
        /// ReturnEFLA_m2 takes its coefficient in m³/s, whatever this name says.
        /// </summary>
        M3PerHourPerPa = CubicMetersPerSecond,
        LPS50 = LitersPerSecond,
        LPSm250 = LitersPerSecondPerSqM,
        /// <summary>
        /// Names the program (015) uses. Flows named by a reference pressure (Cfm50, cfm75) are
        /// plain CFM; the flows its test classes and gauge readings carry (ProcessedFlowM3_s,
        /// FlowM3Sec) and the 020 target-point flows (PascalHumidified) are CFM whatever the name
        /// says.
        /// </summary>
        cfm = CFM,
        /// <summary>
        /// The value alone cannot tell Cfm50 from cfm75 or plain CFM, so any reference pressure has
        /// to be carried separately from the unit.
        /// </summary>
        Cfm50 = CFM,
        CFM50 = CFM,
        cfm75 = CFM,
        cfmAtPascal = CFM,
        CUBICFEET_MIN = CFM,
        CUBICFEET_MIN50 = CFM,
        CUBIC_FEET_PER_MINUTE = CFM,
        CubicFootPerMinute = CFM,
        ImperialEnglish8_3 = CFM,
        ProcessedFlowM3_s = CFM,
        FlowM3Sec = CFM,
        PascalHumidified = CFM,
        CMH = CubicMetersPerHour,
        CMS = CubicMetersPerSecond,
        m3perSecPascal = CubicMetersPerSecond,
        LPS = LitersPerSecond,
        LS = LitersPerSecond,
        L_s_Pa_RefPres = LitersPerSecond,
        CubicFootPerMinutePer100Feet = CFMPer100SqFt,
        CFM50_over_SQ_FEET_ENVELOPEAREA = CFMPerSqFt,
        CubicFootPerMinutePerFeetSquared = CFMPerSqFt,
        SqFtPerMinute50 = CFMPerSqFt,
        cfm75_BUILD_MIN_PER_FOOT_2 = CFMPerSqFt,
        CMH_BUILD_SECOND_PER_METER_2 = CubicMetersPerHourPerSqM,
        CubicMeterPerHourMeterSquared = CubicMetersPerHourPerSqM,
        M3HM2 = CubicMetersPerHourPerSqM,
        M3PerHourPerSqMeter50 = CubicMetersPerHourPerSqM,
        PressurePa = Pascals,
        STDPRESSURE = Pascals,
        InWC = InchesOfWater,
        INWC = InchesOfWater,
        PSF = PoundsPerSquareFoot,
        /// <summary>
        /// Each spelling callers use is a member of its own, so removing one breaks code or parsed
        /// text that uses it, even though its value lives on under other names.
        /// </summary>
        DegreeCelcius = Celsius,
        FAHRENHEIT = Farenheit,
        ft = Feet,
        feet = Feet,
        Foot = Feet,
        FEET = Feet,
        Meter = Meters,
        METERS = Meters,
        METERS_PER_SECOND = MetersPerSecond,
        MILES_PER_HOUR = MilesPerHour,
        sqft = SquareFeet,
        SqFt = SquareFeet,
        SQFT = SquareFeet,
        SQ_FOOT = SquareFeet,
        SQUARE_FEET = SquareFeet,
        Square_Feet = SquareFeet,
        SqMeters = SquareMeters,
        SqInch = SquareInches,
        IN2 = SquareInches,
        ELASQIN = SquareInches,
        /// <summary>
        /// The ELA pass/fail value it formats with this name is in square inches.
        /// </summary>
        Feet2 = SquareInches,
        SQCM = SquareCentimeters,
        ELASQCM = SquareCentimeters,
        cft = CubicFeet,
        CUBIC_FEET = CubicFeet,
        CUBIC_FOOT = CubicFeet,
        Cubic_Feet = CubicFeet,
        FeetCubed = CubicFeet,
        Meter3 = CubicMeters
    }
}
