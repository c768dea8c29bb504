/*
 * Defines accuracy levels as id–name pairs and exposes three preset instances (Standard, Reduced,
 * Invalid) with ids 1, 2 and 3.
 */
using AutoTestManagement.Common;

namespace AutoTestManagement
{
    public class AutoTestAccuracyLevel
    {
        public string Name;
        public int Id;

        public AutoTestAccuracyLevel(int id, string name)
        {
            Id = id;
            Name = name;
        }
    }

    /// <summary>
    /// Holds the shared preset levels; the fields are not readonly, so reassigning one changes it
    /// for every later reader.
    /// </summary>
    public static class AutoTestAccuracyLevels
    {
        public static AutoTestAccuracyLevel Standard = new AutoTestAccuracyLevel(1, TestBaseStrings.StandardAccuracy);
        public static AutoTestAccuracyLevel Reduced = new AutoTestAccuracyLevel(2, TestBaseStrings.ReducedAccuracy);
        public static AutoTestAccuracyLevel Invalid = new AutoTestAccuracyLevel(3, TestBaseStrings.Invalid);
    }
}
