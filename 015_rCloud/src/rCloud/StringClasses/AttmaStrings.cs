/*
 * Exposes localized ATTMA text: each getter looks its key up anew through LocalizationManager, and
 * OneParameter fills in one-argument messages.
 */
using PrilaVel;

namespace rCloud.StringClasses
{
    public class AttmaStrings
    {
        public string TestMissingATTMAData { get { return LocalizationManager.Translate("TestMissingATTMAData"); } }
        public readonly AttmaStrings.OneParamStrings OneParameter = new OneParamStrings();

        public class OneParamStrings : TranslateHelper
        {
            /// <summary>
            /// Uses the key TargetAirPermeabilityUnits, not one named after the method.
            /// </summary>
            public string EnvelopeAreaUnits(string flowPerAreaUnit) { return TranslateOneParamString("TargetAirPermeabilityUnits", flowPerAreaUnit); }
        }
    }
}
