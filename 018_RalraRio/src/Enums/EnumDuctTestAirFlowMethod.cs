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
        MeasuredAirflowMethod
    }
}
