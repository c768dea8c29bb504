namespace CommonCalcApp
{
    /// <summary>
    /// Values start at 1, so default(UnitType) is 0, which matches no member and falls into the
    /// metric fallback of the UnitType constructor.
    /// </summary>
    public enum UnitType
    {
        Metric =1,
        ImperialMixed = 2,
        Imperial = 3,
        Custom = 4,
        NA = 5,

        /// <summary>
        /// Other names callers use: US is CFM with Pascals, the others the metric set.
        /// </summary>
        US = ImperialMixed,
        MKS = Metric,
        SI = Metric,
        Airport = Metric,
        /// <summary>
        /// The program's settings show British as the mixed set and English as the imperial one.
        /// </summary>
        British = ImperialMixed,
        English = Imperial
    }
}
