using System;
using CommonCalcApp;
using MelveNix;

namespace WelvaRo
{
    /// <summary>
    /// One reading of room pressure (channel A) and fan pressure (channel B) from a gauge and door
    /// fan, with the flow its range gives. The readings collections add the flows up in CFM, the
    /// unit gauges report, so RawCalculatedFlow holds CFM.
    /// </summary>
    public abstract class ReadingInfoBase
    {
        protected FlowTestSituationBase flowTestSituation = new FlowTestSituationBase();

        public ReadingInfoBase()
        {
        }

        public abstract bool IsManual { get; }

        public int GaugeSerial { get; protected set; }
        public int DeviceIndex { get; protected set; }
        public int RangeIndex { get; protected set; }
        public int DoorFanCombinationID { get; protected set; }
        public int DoorFanGroupID { get; protected set; }
        public GaugeModelEnum GaugeModel { get; protected set; }
        public bool IsPrimary { get; protected set; }
        public RangeInfoBase RangeInfo { get; protected set; }

        public double MeasuredPrA { get; protected set; }
        public double MeasuredPrB { get; protected set; }
        /// <summary>
        /// The flow the gauge itself reported, in CFM.
        /// </summary>
        public double FlowFromGauge { get; protected set; }
        public double SecondsDwellTime { get; protected set; }
        public double OtherBaseline { get; protected set; }
        public double VariabilityOfRoomPressureFromAverage { get; protected set; }

        public CalculatedFlowBase RawCalculatedFlow { get; protected set; } = new CalculatedFlowBase();

        public bool HasLowFanPressure { get { return RawCalculatedFlow.HasLowFanPressure; } }

        /// <summary>
        /// A direct-entry range takes the flow as entered instead of calculating it.
        /// </summary>
        public bool IsDirectEntryFlow { get { return RangeInfo != null && RangeInfo.DirectEntry; } }

        public void SetDoorFanProperties(int deviceIndex, int rangeIndex, GaugeModelEnum gaugeModel, bool isPrimary, int gaugeSerial,
            int doorFanComboID, string fanSerialForCustom, RangeInfoBase customRange, int doorFanGroupID)
        {
            DeviceIndex = deviceIndex;
            RangeIndex = rangeIndex;
            GaugeModel = gaugeModel;
            IsPrimary = isPrimary;
            GaugeSerial = gaugeSerial;
            DoorFanCombinationID = doorFanComboID;
            DoorFanGroupID = doorFanGroupID;
            if (customRange != null)
            {
                RangeInfo = customRange;
            }
        }

        public void SetRangeInfoForReading(RangeInfoBase theRange, int rangeIndex, int deviceIndex)
        {
            RangeInfo = theRange;
            RangeIndex = rangeIndex;
            DeviceIndex = deviceIndex;
        }

        public void SetDeviceAndRangeIndex(int modelIndex, int rangeIndex, GaugeModelEnum gaugeModel, string fanSerialForCustom, RangeInfoBase customRange)
        {
            DeviceIndex = modelIndex;
            RangeIndex = rangeIndex;
            GaugeModel = gaugeModel;
            if (customRange != null)
            {
                RangeInfo = customRange;
            }
        }

        public void setDefaultFlowObjects()
        {
            RawCalculatedFlow = new CalculatedFlowBase();
        }

        public void setDefaultFlowTestSituation()
        {
            flowTestSituation = new FlowTestSituationBase();
        }

        public void SetTestDirectionAndGaugeLocation(bool isPressurize, bool isInside, bool tubingSetForHouse)
        {
            flowTestSituation.SetTestDirectionAndGaugeLocation(isPressurize, isInside);
            flowTestSituation.SetTubingArrangement(tubingSetForHouse);
        }

        public void SetIsForMultipleFanSituation(bool isForMultipleFans)
        {
            flowTestSituation.SetIsMultipleFanTest(isForMultipleFans);
        }

        public void SetLiveMeasuredValues(float pressureA, float pressureB, double fanSpeed, float flowCFMFromGauge, int secondsFromStart, int secondsDwell)
        {
            MeasuredPrA = pressureA;
            MeasuredPrB = pressureB;
            FlowFromGauge = flowCFMFromGauge;
            SecondsDwellTime = secondsDwell;
        }

        public void SetVariabilityOfRoomPressureFromAverage(double roomPressureAverage)
        {
            VariabilityOfRoomPressureFromAverage = Math.Abs(MeasuredPrA - roomPressureAverage);
        }

        public void ReadingInfoSetBaselineAndCalculateFlow(double baseline)
        {
            OtherBaseline = baseline;
            ReadingInfoCalculateFlow();
        }

        /// <summary>
        /// Works the flow out through the range (in m³/h, as FlowCalculator gives it) and keeps it
        /// in CFM. Without a range there is no flow.
        /// </summary>
        public void ReadingInfoCalculateFlow()
        {
            ICalculatedFlow flow = new CalculatedFlowBase();
            flow.RoomPressureMeasured = MeasuredPrA;
            flow.StaticPressureCorrectionUsed = OtherBaseline;
            flow.FanPressure = MeasuredPrB;
            if (IsDirectEntryFlow)
            {
                flow.SetDirectEntryFlow(Conversion.UnitConvert(FlowFromGauge, Units.CFM, Units.CubicMetersPerHour));
            }
            if (RangeInfo != null)
            {
                FlowCalculator.Static_Range_CalculateFlow(RangeInfo, ref flow, flowTestSituation.TubingSetUpForHouseTest);
            }
            CalculatedFlowBase flowCFM = new CalculatedFlowBase(flow);
            if (flow.HasDirectEntryFlow)
            {
                flowCFM.SetDirectEntryFlow(FlowFromGauge, flow.HasTooHighFlow);
            }
            else
            {
                flowCFM.CalculatedFlow = Conversion.UnitConvert(flow.CalculatedFlow, Units.CubicMetersPerHour, Units.CFM);
            }
            RawCalculatedFlow = flowCFM;
        }
    }
}
