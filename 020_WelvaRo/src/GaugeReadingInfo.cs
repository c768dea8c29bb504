using MelveNix;

namespace WelvaRo
{
    public class GaugeReadingInfo : ReadingInfoBase
    {
        /// <summary>
        /// Creates an empty reading from raw device information, so that readings still in use but possibly offline can be retained
        /// </summary>
        public static GaugeReadingInfo ReturnEmptyReadingFromRawInfo(int gaugeSerialNumber, int doorFanComboID,
            int deviceIndex = 5, int rangeIndex = 1,
            GaugeModelEnum gaugeModel = GaugeModelEnum.Micromanometer2, bool isPrimary = true, RangeInfoBase customRange = null, string fanSerialNumberForCustom = @"", int dfGroupID = 1)
        {
            GaugeReadingInfo thisReading = new GaugeReadingInfo();

            // having a range allows us to substitute important characteristics like fan area
            if (customRange != null)
            {
                // The order matches the manual reading: door-fan properties first, then the range,
                // then the default flow objects and test situation.
                thisReading.SetDoorFanProperties(deviceIndex, rangeIndex, gaugeModel, isPrimary, gaugeSerialNumber, doorFanComboID, fanSerialNumberForCustom, customRange, dfGroupID);
                thisReading.SetRangeInfoForReading(customRange, rangeIndex, deviceIndex);
            }
            else
            {
                thisReading.SetDoorFanProperties(deviceIndex, rangeIndex, gaugeModel, isPrimary, gaugeSerialNumber, doorFanComboID, fanSerialNumberForCustom, null, dfGroupID);
            }
            thisReading.setDefaultFlowObjects();

            thisReading.setDefaultFlowTestSituation();

            return thisReading;
        }

        public GaugeReadingInfo() : base()
        {
        }
        public override bool IsManual
        {
            get
            {
                return false;
            }
        }

    }
}
