/*
 * Builds empty ManuallyEnteredReadingInfo readings from raw gauge and door-fan identifiers, so a
 * reading can exist without live data, and marks them as manual.
 */
using MelveNix;

namespace WelvaRo
{
    public class ManuallyEnteredReadingInfo : ReadingInfoBase
    {
        /// <summary>
        /// Door-fan properties are set first. A supplied range also goes to SetRangeInfoForReading;
        /// otherwise null is passed and no range is set. Default flow objects and the test
        /// situation come last.
        /// </summary>
        public static ManuallyEnteredReadingInfo ReturnEmptyReadingFromRawInfo(int gaugeSerialNumber, int doorFanComboID, 
            int deviceIndex = 5, int rangeIndex = 1, 
            MelveNix.GaugeModelEnum gaugeModel = MelveNix.GaugeModelEnum.Micromanometer2, bool isPrimary = true,
            MelveNix.RangeInfoBase theRange = null, string fanSerialNumberForCustom = @"", int dfGroupID=1)
        {
            ManuallyEnteredReadingInfo thisReading = new ManuallyEnteredReadingInfo();

            // having a range allows us to substitute important characteristics like fan area
            if (theRange != null)
            {
                thisReading.SetDoorFanProperties(deviceIndex, rangeIndex, gaugeModel, isPrimary, gaugeSerialNumber, doorFanComboID, fanSerialNumberForCustom, theRange,dfGroupID);
                thisReading.SetRangeInfoForReading(theRange,rangeIndex,deviceIndex);
            }
            else
            {
                thisReading.SetDoorFanProperties(deviceIndex, rangeIndex, gaugeModel, isPrimary, gaugeSerialNumber, doorFanComboID, fanSerialNumberForCustom, null, dfGroupID);
            }

            thisReading.setDefaultFlowObjects();

            thisReading.setDefaultFlowTestSituation();

            return thisReading;
        }

        /// <summary>
        /// Distinguishes these readings from GaugeReadingInfo, whose IsManual returns false.
        /// </summary>
        public override bool IsManual
        {
            get
            {
                return true;
            }
        }


    }
}
