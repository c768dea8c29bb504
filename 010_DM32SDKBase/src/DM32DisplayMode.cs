/*
 * Builds three static catalogues of display modes, each pairing a measurement result type with a
 * unit, a flag for whether an at-pressure value is allowed, and the extra dimension (volume, area
 * or none) the result needs. Every entry is created by the internal constructor, which also
 * derives a combined "type: unit" label and a shorter display unit name from the result type's
 * enum member name. DisplayModesPreBuild28 and SafeDisplayModes hold the same 31 modes with IDs 0
 * to 30, while DisplayModesPostBuild28 inserts one extra flow-per-area mode at ID 19 and so runs
 * to ID 31. In every list an entry's ID equals its position, and DisplayModeEnum names fixed IDs
 * for three flow modes.
 */
namespace DM32SDKBase
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Represents a measurement type and unit combination, along with attributes of that combination.
    /// </summary>
    /// <remarks>
    /// <para>
    /// The <see cref="DM32DisplayMode"/> class is contained in <see cref="DM32SampleModel"/> to allow the caller to select the displayed unit.
    /// Only display modes appropriate for each measurement area are shown, such as DM32ResultType.Pressure.
    /// </para>
    /// <para>
    /// Note that in order to provide a stable and non breaking API, we provide two distinct lists of display modes.
    /// To support legacy code, we have <see cref="DisplayModesPreBuild28"/>.
    /// To avoid breaking upsteams using the ID values we encourage feature callers to migrate to new updated list, <see cref="DisplayModesPostBuild28"/>.
    /// </para>
    /// </remarks>
    /// <see cref="DM32SampleModel.DisplayMode"/>
    /// <see cref="DM32ResultType"/>
    /// <see cref="DM32Unit"/>
    /// <see cref="DimensionRequired"/>
    public sealed class DM32DisplayMode
    {
        /// <summary>
        /// Holds the label built in the constructor, for example "Flow/Area: " followed by the
        /// unit's name; it is written only through the private Name setter and no getter for it
        /// appears in this class.
        /// </summary>
        private string fullName;
        /// <summary>
        /// Result type given to the constructor, stored through the private ResultType setter.
        /// </summary>
        private DM32ResultType resultType;
        /// <summary>
        /// Whether an at-pressure value is allowed; in all three lists this is true for Flow, ACH,
        /// FlowArea, EfLA and EqLA and false for Pressure, EqLA10, EfLA4, EqLA10Area and EfLA4Area.
        /// </summary>
        private bool isAtPressureAllowed;
        /// <summary>
        /// Volume only for ACH, Area for FlowArea, EqLA10Area and EfLA4Area, None for the rest.
        /// Because Volume is the enum's first member, an instance made with the parameterless
        /// constructor holds Volume here, not None.
        /// </summary>
        private DimensionRequired requiredDimension;

        /// <summary>
        /// Thirty-two entries, IDs 0 to 31. Entries 0 to 18 match the other two lists, but ID 19 is
        /// FlowArea in M3SM2, which the others lack, so every later entry moves up by one: EqLA in
        /// IN2 is ID 29 here and ID 28 in the other lists. A stored ID of 19 or more therefore
        /// names a different mode depending on which list resolves it, while IDs 0 to 18 mean the
        /// same mode in all of them.
        /// </summary>
        internal static readonly List<DM32DisplayMode> DisplayModesPostBuild28 = new List<DM32DisplayMode>()
        {
            new DM32DisplayMode(0, DM32ResultType.Pressure, DM32Units.PA, false, DimensionRequired.None),
            new DM32DisplayMode(1, DM32ResultType.Pressure, DM32Units.INWC, false, DimensionRequired.None),
            new DM32DisplayMode(2, DM32ResultType.Pressure, DM32Units.PSF, false, DimensionRequired.None),
            new DM32DisplayMode(3, DM32ResultType.Flow, DM32Units.CFM, true, DimensionRequired.None),
            new DM32DisplayMode(4, DM32ResultType.Flow, DM32Units.LPS, true, DimensionRequired.None),
            new DM32DisplayMode(5, DM32ResultType.Flow, DM32Units.M3S, true, DimensionRequired.None),
            new DM32DisplayMode(6, DM32ResultType.Flow, DM32Units.M3H, true, DimensionRequired.None),
            new DM32DisplayMode(7, DM32ResultType.EqLA10, DM32Units.IN2, false, DimensionRequired.None),
            new DM32DisplayMode(8, DM32ResultType.EqLA10, DM32Units.CM2, false, DimensionRequired.None),
            new DM32DisplayMode(9, DM32ResultType.EqLA10, DM32Units.FT2, false, DimensionRequired.None),
            new DM32DisplayMode(10, DM32ResultType.EfLA4, DM32Units.IN2, false, DimensionRequired.None),
            new DM32DisplayMode(11, DM32ResultType.EfLA4, DM32Units.CM2, false, DimensionRequired.None),
            new DM32DisplayMode(12, DM32ResultType.EfLA4, DM32Units.FT2, false, DimensionRequired.None),
            new DM32DisplayMode(13, DM32ResultType.ACH, DM32Units.ACH, true, DimensionRequired.Volume),
            new DM32DisplayMode(14, DM32ResultType.FlowArea, DM32Units.CFM1000, true, DimensionRequired.Area),
            new DM32DisplayMode(15, DM32ResultType.FlowArea, DM32Units.CFM100, true, DimensionRequired.Area),
            new DM32DisplayMode(16, DM32ResultType.FlowArea, DM32Units.M3HM2, true, DimensionRequired.Area),
            new DM32DisplayMode(17, DM32ResultType.FlowArea, DM32Units.CFMFT2, true, DimensionRequired.Area),
            new DM32DisplayMode(18, DM32ResultType.FlowArea, DM32Units.LSM2, true, DimensionRequired.Area),
            new DM32DisplayMode(19, DM32ResultType.FlowArea, DM32Units.M3SM2, true, DimensionRequired.Area),
            new DM32DisplayMode(20, DM32ResultType.EqLA10Area, DM32Units.IN2FT2, false, DimensionRequired.Area),
            new DM32DisplayMode(21, DM32ResultType.EqLA10Area, DM32Units.CM2M2, false, DimensionRequired.Area),
            new DM32DisplayMode(22, DM32ResultType.EfLA4Area, DM32Units.IN2FT2, false, DimensionRequired.Area),
            new DM32DisplayMode(23, DM32ResultType.EfLA4Area, DM32Units.IN2100FT2, false, DimensionRequired.Area),
            new DM32DisplayMode(24, DM32ResultType.EfLA4Area, DM32Units.CM2M2, false, DimensionRequired.Area),
            new DM32DisplayMode(25, DM32ResultType.EfLA4Area, DM32Units.FT2FT2, false, DimensionRequired.Area),
            new DM32DisplayMode(26, DM32ResultType.EfLA, DM32Units.IN2, true, DimensionRequired.None),
            new DM32DisplayMode(27, DM32ResultType.EfLA, DM32Units.CM2, true, DimensionRequired.None),
            new DM32DisplayMode(28, DM32ResultType.EfLA, DM32Units.FT2, true, DimensionRequired.None),
            new DM32DisplayMode(29, DM32ResultType.EqLA, DM32Units.IN2, true, DimensionRequired.None),
            new DM32DisplayMode(30, DM32ResultType.EqLA, DM32Units.CM2, true, DimensionRequired.None),
            new DM32DisplayMode(31, DM32ResultType.EqLA, DM32Units.FT2, true, DimensionRequired.None)
        };

        /// <summary>
        /// Thirty-one entries, IDs 0 to 30, matching SafeDisplayModes entry for entry; each list
        /// creates its own instances with new, so the two lists share no objects even where their
        /// values agree. Since ID equals position, indexing the list with an ID yields the mode
        /// with that ID.
        /// </summary>
        internal static readonly List<DM32DisplayMode> DisplayModesPreBuild28 = new List<DM32DisplayMode>()
        {
            new DM32DisplayMode(0, DM32ResultType.Pressure, DM32Units.PA, false, DimensionRequired.None),
            new DM32DisplayMode(1, DM32ResultType.Pressure, DM32Units.INWC, false, DimensionRequired.None),
            new DM32DisplayMode(2, DM32ResultType.Pressure, DM32Units.PSF, false, DimensionRequired.None),
            new DM32DisplayMode(3, DM32ResultType.Flow, DM32Units.CFM, true, DimensionRequired.None),
            new DM32DisplayMode(4, DM32ResultType.Flow, DM32Units.LPS, true, DimensionRequired.None),
            new DM32DisplayMode(5, DM32ResultType.Flow, DM32Units.M3S, true, DimensionRequired.None),
            new DM32DisplayMode(6, DM32ResultType.Flow, DM32Units.M3H, true, DimensionRequired.None),
            new DM32DisplayMode(7, DM32ResultType.EqLA10, DM32Units.IN2, false, DimensionRequired.None),
            new DM32DisplayMode(8, DM32ResultType.EqLA10, DM32Units.CM2, false, DimensionRequired.None),
            new DM32DisplayMode(9, DM32ResultType.EqLA10, DM32Units.FT2, false, DimensionRequired.None),
            new DM32DisplayMode(10, DM32ResultType.EfLA4, DM32Units.IN2, false, DimensionRequired.None),
            new DM32DisplayMode(11, DM32ResultType.EfLA4, DM32Units.CM2, false, DimensionRequired.None),
            new DM32DisplayMode(12, DM32ResultType.EfLA4, DM32Units.FT2, false, DimensionRequired.None),
            new DM32DisplayMode(13, DM32ResultType.ACH, DM32Units.ACH, true, DimensionRequired.Volume),
            new DM32DisplayMode(14, DM32ResultType.FlowArea, DM32Units.CFM1000, true, DimensionRequired.Area),
            new DM32DisplayMode(15, DM32ResultType.FlowArea, DM32Units.CFM100, true, DimensionRequired.Area),
            new DM32DisplayMode(16, DM32ResultType.FlowArea, DM32Units.M3HM2, true, DimensionRequired.Area),
            new DM32DisplayMode(17, DM32ResultType.FlowArea, DM32Units.CFMFT2, true, DimensionRequired.Area),
            new DM32DisplayMode(18, DM32ResultType.FlowArea, DM32Units.LSM2, true, DimensionRequired.Area),
            new DM32DisplayMode(19, DM32ResultType.EqLA10Area, DM32Units.IN2FT2, false, DimensionRequired.Area),
            new DM32DisplayMode(20, DM32ResultType.EqLA10Area, DM32Units.CM2M2, false, DimensionRequired.Area),
            new DM32DisplayMode(21, DM32ResultType.EfLA4Area, DM32Units.IN2FT2, false, DimensionRequired.Area),
            new DM32DisplayMode(22, DM32ResultType.EfLA4Area, DM32Units.IN2100FT2, false, DimensionRequired.Area),
            new DM32DisplayMode(23, DM32ResultType.EfLA4Area, DM32Units.CM2M2, false, DimensionRequired.Area),
            new DM32DisplayMode(24, DM32ResultType.EfLA4Area, DM32Units.FT2FT2, false, DimensionRequired.Area),
            new DM32DisplayMode(25, DM32ResultType.EfLA, DM32Units.IN2, true, DimensionRequired.None),
            new DM32DisplayMode(26, DM32ResultType.EfLA, DM32Units.CM2, true, DimensionRequired.None),
            new DM32DisplayMode(27, DM32ResultType.EfLA, DM32Units.FT2, true, DimensionRequired.None),
            new DM32DisplayMode(28, DM32ResultType.EqLA, DM32Units.IN2, true, DimensionRequired.None),
            new DM32DisplayMode(29, DM32ResultType.EqLA, DM32Units.CM2, true, DimensionRequired.None),
            new DM32DisplayMode(30, DM32ResultType.EqLA, DM32Units.FT2, true, DimensionRequired.None)
        };

        /// <summary>
        /// A safe overall list of <see cref="DM32DisplayMode"/> values.
        /// </summary>
        public static readonly List<DM32DisplayMode> SafeDisplayModes = new List<DM32DisplayMode>()
        {
            new DM32DisplayMode(0, DM32ResultType.Pressure, DM32Units.PA, false, DimensionRequired.None),
            new DM32DisplayMode(1, DM32ResultType.Pressure, DM32Units.INWC, false, DimensionRequired.None),
            new DM32DisplayMode(2, DM32ResultType.Pressure, DM32Units.PSF, false, DimensionRequired.None),
            new DM32DisplayMode(3, DM32ResultType.Flow, DM32Units.CFM, true, DimensionRequired.None),
            new DM32DisplayMode(4, DM32ResultType.Flow, DM32Units.LPS, true, DimensionRequired.None),
            new DM32DisplayMode(5, DM32ResultType.Flow, DM32Units.M3S, true, DimensionRequired.None),
            new DM32DisplayMode(6, DM32ResultType.Flow, DM32Units.M3H, true, DimensionRequired.None),
            new DM32DisplayMode(7, DM32ResultType.EqLA10, DM32Units.IN2, false, DimensionRequired.None),
            new DM32DisplayMode(8, DM32ResultType.EqLA10, DM32Units.CM2, false, DimensionRequired.None),
            new DM32DisplayMode(9, DM32ResultType.EqLA10, DM32Units.FT2, false, DimensionRequired.None),
            new DM32DisplayMode(10, DM32ResultType.EfLA4, DM32Units.IN2, false, DimensionRequired.None),
            new DM32DisplayMode(11, DM32ResultType.EfLA4, DM32Units.CM2, false, DimensionRequired.None),
            new DM32DisplayMode(12, DM32ResultType.EfLA4, DM32Units.FT2, false, DimensionRequired.None),
            new DM32DisplayMode(13, DM32ResultType.ACH, DM32Units.ACH, true, DimensionRequired.Volume),
            new DM32DisplayMode(14, DM32ResultType.FlowArea, DM32Units.CFM1000, true, DimensionRequired.Area),
            new DM32DisplayMode(15, DM32ResultType.FlowArea, DM32Units.CFM100, true, DimensionRequired.Area),
            new DM32DisplayMode(16, DM32ResultType.FlowArea, DM32Units.M3HM2, true, DimensionRequired.Area),
            new DM32DisplayMode(17, DM32ResultType.FlowArea, DM32Units.CFMFT2, true, DimensionRequired.Area),
            new DM32DisplayMode(18, DM32ResultType.FlowArea, DM32Units.LSM2, true, DimensionRequired.Area),
            new DM32DisplayMode(19, DM32ResultType.EqLA10Area, DM32Units.IN2FT2, false, DimensionRequired.Area),
            new DM32DisplayMode(20, DM32ResultType.EqLA10Area, DM32Units.CM2M2, false, DimensionRequired.Area),
            new DM32DisplayMode(21, DM32ResultType.EfLA4Area, DM32Units.IN2FT2, false, DimensionRequired.Area),
            new DM32DisplayMode(22, DM32ResultType.EfLA4Area, DM32Units.IN2100FT2, false, DimensionRequired.Area),
            new DM32DisplayMode(23, DM32ResultType.EfLA4Area, DM32Units.CM2M2, false, DimensionRequired.Area),
            new DM32DisplayMode(24, DM32ResultType.EfLA4Area, DM32Units.FT2FT2, false, DimensionRequired.Area),
            new DM32DisplayMode(25, DM32ResultType.EfLA, DM32Units.IN2, true, DimensionRequired.None),
            new DM32DisplayMode(26, DM32ResultType.EfLA, DM32Units.CM2, true, DimensionRequired.None),
            new DM32DisplayMode(27, DM32ResultType.EfLA, DM32Units.FT2, true, DimensionRequired.None),
            new DM32DisplayMode(28, DM32ResultType.EqLA, DM32Units.IN2, true, DimensionRequired.None),
            new DM32DisplayMode(29, DM32ResultType.EqLA, DM32Units.CM2, true, DimensionRequired.None),
            new DM32DisplayMode(30, DM32ResultType.EqLA, DM32Units.FT2, true, DimensionRequired.None)
        };

        /// <summary>
        /// Write-only private setter; the constructor uses it to store the combined label in
        /// fullName.
        /// </summary>
        private string Name { set => fullName = value; }

        /// <summary>
        /// Gets the display mode ID number.
        /// </summary>
        public int ID { get; private set; }

        /// <summary>
        /// Gets the display mode unit of measure.
        /// </summary>
        public DM32Unit Unit { get; private set; }

        /// <summary>
        /// Write-only private setter that stores into resultType.
        /// </summary>
        private DM32ResultType ResultType { set => resultType = value; }

        /// <summary>
        /// Write-only private setter that stores into isAtPressureAllowed.
        /// </summary>
        private bool AtPressureAllowed { set => isAtPressureAllowed = value; }

        /// <summary>
        /// Write-only private setter that stores into requiredDimension.
        /// </summary>
        private DimensionRequired Dimension { set => requiredDimension = value; }

        /// <summary>
        /// Gets the display mode unit of measure name.
        /// </summary>
        public string DisplayUnitName { get; private set; }

        /// <summary>
        /// Gets and sets properties for a display mode.
        /// </summary>
        internal DM32DisplayMode(int id, DM32ResultType type, DM32Unit unit, bool atPressureAllowed, DimensionRequired dimension)
        {
            // Puts a slash before "Area" in the enum member name, so FlowArea becomes "Flow/Area"
            // and EfLA4Area becomes "EfLA4/Area"; names without "Area", such as Pressure or EqLA,
            // pass through unchanged.
            string name = type.ToString().Replace("Area", "/Area");
            // The ID is taken as given and not checked against list position; the lists keep ID
            // equal to index only by writing their entries in ascending order.
            ID = id;
            // Reads unit.Name, so a null unit throws here before any field below is set.
            Name = name + ": " + unit.Name;
            // Must be set before the branches below, because they read Unit.Name rather than the
            // unit parameter.
            Unit = unit;
            ResultType = type;
            AtPressureAllowed = atPressureAllowed;
            Dimension = dimension;

            // Tests the raw enum member name, so it matches EqLA10, EqLA10Area and EqLA; these
            // keep the result type in front of the unit, which gives modes sharing a unit
            // different display names, such as EqLA10 and EqLA both in IN2. Result types matching
            // neither this branch nor the EfLA one (Pressure, Flow, ACH, FlowArea) fall to the
            // last else and show only Unit.Name.
            if (type.ToString().Contains("EqLA"))
            {
                // Drops "Area" entirely, with no slash: EqLA10Area with CM2M2 gives "EqLA10 "
                // followed by that unit's name, and EqLA with FT2 gives "EqLA " followed by the
                // FT2 unit's name.
                string x = type.ToString();
                if (x.Contains("Area"))
                    DisplayUnitName = x.Replace("Area", "") + " " + Unit.Name;
                else
                    DisplayUnitName = x + " " + Unit.Name;
            }

            else if(name.Contains("EfLA"))
            {
                // The branch test above reads name, which may contain the inserted slash, but
                // "EfLA" survives that replacement, so it matches EfLA4, EfLA4Area and EfLA just
                // as the raw name would. Re-reading the raw member name here lets Replace remove
                // "Area" without leaving a stray slash; EfLA4Area with IN2100FT2 gives "EfLA4 "
                // followed by that unit's name.
                string x = type.ToString();
                if (x.Contains("Area"))
                    DisplayUnitName = x.Replace("Area", "") + " " + Unit.Name;
                else
                    DisplayUnitName = x + " " + Unit.Name;
            }

            else
                DisplayUnitName = Unit.Name;
        }

        /// <summary>
        /// Internal initialization
        /// </summary>
        internal DM32DisplayMode()
        {
        }

        /// <summary>
        /// Indexes into <see cref="SafeDisplayModes"/> for the flow modes.
        /// </summary>
        public enum DisplayModeEnum
        {
            /// <summary>
            /// Each value is the ID of a Flow entry (3 is CFM, 4 is LPS, 6 is M3H), and these IDs
            /// sit at the same positions in all three lists, so casting a member to int selects the
            /// same mode from any of them. ID 5, Flow in M3S, has no member here.
            /// </summary>
            flowCFM50 = 3,
            /// <summary>
            /// Flow in LPS; same ID and index in every list.
            /// </summary>
            flowLS = 4,
            /// <summary>
            /// Flow in M3H; same ID and index in every list.
            /// </summary>
            flowM3Hr = 6
        }

        /// <summary>
        /// The set of possibe dimension values.
        /// </summary>
        public enum DimensionRequired
        {
            /// <summary>
            /// Volume is required.
            /// </summary>
            Volume,
            /// <summary>
            /// Area is required.
            /// </summary>
            Area,
            /// <summary>
            /// No value is required.
            /// </summary>
            None
        }
    }
}
