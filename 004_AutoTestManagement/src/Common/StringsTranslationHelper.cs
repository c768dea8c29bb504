/*
 * Turns a fixed resource key plus inserted values into localized text for test messages. Each
 * derived class exposes one method per message. That method hard-codes its key and hands its
 * string arguments to the protected static helper for its argument count. The helper calls the
 * matching RC_*ParamKey.TryTranslate and, when that returns false, writes a debug line naming the
 * key. The derived classes keep no state, and TestBaseStrings holds one static instance of each.
 */
using PrilaVel;
using DM32SDKBase;

namespace AutoTestManagement.Common
{
    // parent object for translated strings.
    // Each derived object groups translated strings by the number of parameters
    // they take and calls the matching translate call.
    internal class StringsTranslationHelper
    {
        /// <summary>
        /// The single value goes to TryTranslate as it is, not in an array. The caller receives
        /// whatever TryTranslate writes to the out value. A failed lookup shows up only through the
        /// log, and this method adds no exception of its own.
        /// </summary>
        protected static string TranslateOneParamString(string key, string param)
        {
            string result = "Not translated";
            if (!RC_OneParamKey.TryTranslate(key, param,
                        out result, false))
            {
                // Only the key is logged; the argument values are left out of the message.
                DM32ManagerBase.Logger.LogDebugMessage(
                    "StringsTranslationHelper.TranslateOneParamString - Unable to translate string for key: " + key);
            }
            return result;
        }

        /// <summary>
        /// Arguments are packed in parameter order, so param0 is element 0 and param1 is element 1.
        /// Swapping them at a call site swaps their positions in the array handed to TryTranslate.
        /// </summary>
        protected static string TranslateTwoParamString(string key, string param0, string param1)
        {
            string result = "Not translated";
            if (!RC_TwoParamKey.TryTranslate(key,
                        new string[2] { param0, param1 },
                        out result, false))
            {
                DM32ManagerBase.Logger.LogDebugMessage(
                    "StringsTranslationHelper.TranslateTwoParamString - Unable to translate string for key: " + key);
            }
            return result;
        }

        /// <summary>
        /// This follows the same flow as the two-value form, using a three-element array whose
        /// indices 0 to 2 match param0 to param2.
        /// </summary>
        protected static string TranslateThreeParamString(string key, string param0, string param1, string param2)
        {
            string result = "Not translated";
            if (!RC_ThreeParamKey.TryTranslate(key,
                        new string[3] { param0, param1, param2 },
                        out result, false))
            {
                DM32ManagerBase.Logger.LogDebugMessage(
                    "StringsTranslationHelper.TranslateThreeParamString - Unable to translate string for key: " + key);
            }
            return result;

        }

        /// <summary>
        /// Five-parameter form. It goes through RC_FiveParamKey with a five-element array.
        /// </summary>
        protected static string TranslateFiveParamString(string key, string param0, string param1, string param2, string param3, string param4)
        {
            string result = "Not translated";
            if (!RC_FiveParamKey.TryTranslate(key,
                        new string[5] { param0, param1, param2, param3, param4 },
                        out result, false))
            {
                DM32ManagerBase.Logger.LogDebugMessage(
                    "StringsTranslationHelper.TranslateFiveParamString - Unable to translate string for key: " + key);
            }
            return result;

        }
    }

    /// <summary>
    /// Every key here equals its method name, but the string literal, not the name, decides the
    /// lookup.
    /// </summary>
    internal class OneParamStrings : StringsTranslationHelper
    {
        #region methods
        internal string AcquiringBaselineReadingN(string baselineReadingNumber)
        {
            return TranslateOneParamString("AcquiringBaselineReadingN", baselineReadingNumber);
        }

        internal string ChangeTestSetDirectionQ(string newDirection)
        {
            return TranslateOneParamString("ChangeTestSetDirectionQ", newDirection);
        }

        internal string SettingTimeAvgNSeconds(string seconds)
        {
            return TranslateOneParamString("SettingTimeAvgNSeconds", seconds);
        }

        internal string WrongDirectionCheckEquipment(string desiredDirection)
        {
            return TranslateOneParamString("WrongDirectionCheckEquipment", desiredDirection);
        }
        #endregion
    }

    internal class TwoParamStrings : StringsTranslationHelper
    {
        #region methods

        /// <summary>
        /// For example, CapturingReadingsForNSecondsN("30", "12") sends {"30", "12"}. Values arrive
        /// already as strings, so the caller does any number formatting.
        /// </summary>
        internal string CapturingReadingsForNSecondsN(string totalSeconds, string remainingSeconds)
        {
            return TranslateTwoParamString(
                "CapturingReadingsForNSecondsN", totalSeconds, remainingSeconds);
        }

        /// <summary>
        /// Both pressure messages in this class pass the value first, then the unit.
        /// </summary>
        internal string RangeLessThanNPressureUnits(string targetPressure, string pressureUnit)
        {
            return TranslateTwoParamString("RangeLessThanNPressureUnits", targetPressure, pressureUnit);
        }

        internal string SeekingNInducedPressureUnits(string targetPressure, string pressureUnit)
        {
            return TranslateTwoParamString("SeekingNInducedPressureUnits", targetPressure, pressureUnit);
        }


        #endregion
    }

    internal class ThreeParamStrings : StringsTranslationHelper
    {

        #region methods
        /// <summary>
        /// The minimum goes before the maximum, then the unit: {minPressure, maxPressure,
        /// pressureUnit}.
        /// </summary>
        internal string PressureNotWithinRangeNToNUnit(string minPressure, string maxPressure, string pressureUnit)
        {
            return TranslateThreeParamString("PressureNotWithinRangeNToNUnit", minPressure, maxPressure, pressureUnit);
        }

        internal string RecordingTargetNPaReadingN(string targetPressure, string pressureUnit, string readingNumber)
        {
            // The key is RecordingTargetNUnitsReadingN, not the method's name, and the array is
            // {targetPressure, pressureUnit, readingNumber}.
            return TranslateThreeParamString("RecordingTargetNUnitsReadingN", targetPressure, pressureUnit, readingNumber);
        }

        /// <summary>
        /// The order is target, then current reading, then unit.
        /// </summary>
        internal string TargetPressureCouldNotBeReachedUnits(string targetPressure, string currentPressure, string pressureUnit)
        {
            return TranslateThreeParamString("TargetPressureCouldNotBeReachedUnits", targetPressure, currentPressure, pressureUnit);
        }


        #endregion
    }

    internal class FourParamStrings : StringsTranslationHelper
    {
        #region methods

        #endregion
    }

    internal class FiveParamStrings : StringsTranslationHelper
    {

        #region methods
        /// <summary>
        /// The key is BaselineAvgNRangeNRangeCalcPressureUnits, which differs from the method name.
        /// The array is {baselineAvg, baselineRange, baselineMin, baselineMax}, with pressureUnit
        /// last at index 4.
        /// </summary>
        internal string BaselineAvgNpaRangeNPaRangeCalc(
            string baselineAvg, string baselineRange, string baselineMin, string baselineMax,
            string pressureUnit)
        {
            return TranslateFiveParamString("BaselineAvgNRangeNRangeCalcPressureUnits",
                baselineAvg, baselineRange, baselineMin, baselineMax, pressureUnit);
        }


        #endregion
    }
}
