/*
 * Defines the values that describe pass/fail result units. A PassFailDeterminerChoice pairs a
 * determiner with its display text, and a PassFailResultUnit pairs a DM32Unit with a list of such
 * choices. Json.NET builds both through their marked constructors. Each type defines its own
 * equality, with == and != routed through Equals.
 */
using DM32SDKBase;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace rCloud.TestClasses
{
    public class PassFailDeterminerChoice: IEquatable<PassFailDeterminerChoice>
    {
        public PassFailDeterminer PassFailDeterminer { get; set; }
        public string DisplayString { get; set; }


        /// <summary>
        /// Json.NET calls this constructor and matches parameter names to JSON property names, so
        /// renaming a parameter changes what is read.
        /// </summary>
        [JsonConstructor]
        public PassFailDeterminerChoice(PassFailDeterminer passFailDeterminer, string displayString)
        {
            this.PassFailDeterminer = passFailDeterminer;
            this.DisplayString = displayString;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as PassFailDeterminerChoice);
        }

        /// <summary>
        /// Equal only when both the determiner and the display text match; a null other is never
        /// equal.
        /// </summary>
        public bool Equals(PassFailDeterminerChoice other)
        {
            return other != null &&
                   PassFailDeterminer == other.PassFailDeterminer &&
                   DisplayString == other.DisplayString;
        }

        /// <summary>
        /// Hashes only the determiner. Equal objects always share a determiner, so this stays
        /// consistent with Equals, while choices differing only in text share a hash.
        /// </summary>
        public override int GetHashCode()
        {
            return HashCode.Combine(PassFailDeterminer);
        }

        /// <summary>
        /// EqualityComparer.Default handles null on either side before calling Equals, so two nulls
        /// compare equal and null against an instance does not.
        /// </summary>
        public static bool operator ==(PassFailDeterminerChoice left, PassFailDeterminerChoice right)
        {
            return EqualityComparer<PassFailDeterminerChoice>.Default.Equals(left, right);
        }

        public static bool operator !=(PassFailDeterminerChoice left, PassFailDeterminerChoice right)
        {
            return !(left == right);
        }
    }
    // Only defined in rcloudmobile - used to detect PassFailResultUnit for user display
    public class PassFailResultUnit : IEquatable<PassFailResultUnit>
    {
        public string DisplayString { get; set; }
        public DM32Unit ResultUnit { get; set; }
        public List<PassFailDeterminerChoice> PassFailDeterminerChoices { get; set; }

        [JsonConstructor]
        public PassFailResultUnit(DM32Unit resultUnit, List<PassFailDeterminerChoice> passFailDeterminerChoices, string displayString)
        {
            this.ResultUnit = resultUnit;
            this.PassFailDeterminerChoices = passFailDeterminerChoices;
            this.DisplayString = displayString;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as PassFailResultUnit);
        }

        /// <summary>
        /// DisplayString is not compared. The choice lists use the default List comparer, which is
        /// reference equality, so two units whose lists were built separately but hold equal
        /// choices are not equal.
        /// </summary>
        public bool Equals(PassFailResultUnit other)
        {
            return other != null &&
                   EqualityComparer<DM32Unit>.Default.Equals(ResultUnit, other.ResultUnit) &&
                   EqualityComparer<List<PassFailDeterminerChoice>>.Default.Equals(PassFailDeterminerChoices, other.PassFailDeterminerChoices);
        }

        /// <summary>
        /// Combines the same two members that Equals compares; the list contributes its
        /// reference-based hash.
        /// </summary>
        public override int GetHashCode()
        {
            return HashCode.Combine(ResultUnit, PassFailDeterminerChoices);
        }

        public static bool operator ==(PassFailResultUnit left, PassFailResultUnit right)
        {
            return EqualityComparer<PassFailResultUnit>.Default.Equals(left, right);
        }

        public static bool operator !=(PassFailResultUnit left, PassFailResultUnit right)
        {
            return !(left == right);
        }
    }
}
