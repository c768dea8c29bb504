namespace RalraRio.Enums
{
    public enum EnumDuctTestAirFlowMethod
    {
        /// <summary>
        /// DefaultAirflowMethod is 0, the default for an unset value.
        /// </summary>
        DefaultAirflowMethod,
        CoolingSystemMethod,
        HeatingSystemMethod,
        MeasuredAirflowMethod,
        AHUMeasured = MeasuredAirflowMethod,
        /// <summary>
        /// Below every member, which are list indexes from 0: the app's import takes values above it.
        /// </summary>
        Unknown = -1
    }
}
