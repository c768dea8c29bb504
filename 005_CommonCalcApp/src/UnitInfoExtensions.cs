/*
 * Lets a UnitInfo call the static format and rounding lookups in UnitInfo directly, passing its
 * UnitEnum.
 */
namespace CommonCalcApp
{
    public static class UnitInfoExtensions
    {
        /// <summary>
        /// isAverage defaults to true here, unlike in the static overload.
        /// </summary>
        public static string GetNumericStringFormat(this UnitInfo unitInfo, bool isAverage = true, bool forSLA = false)
        {
            return UnitInfo.GetNumericStringFormat(unitInfo.UnitEnum, isAverage, forSLA);
        }

        public static int GetNumberOfRoundingDecimals(this UnitInfo unitInfo, bool isAverage)
        {
            return UnitInfo.GetNumberOfRoundingDecimals(unitInfo.UnitEnum, isAverage);
        }
    }
}
