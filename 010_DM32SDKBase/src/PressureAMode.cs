/*
 * Pairs a pressure display mode index with its unit, and maps indexes 0, 1 and 2 to the shared Pa,
 * in WC and psf modes. Any other index yields null, which callers must handle.
 */
namespace DM32SDKBase
{
    public sealed class PressureAMode
    {
        internal PressureAMode()
        {

        }

        public int Index { get; set; }

        public DM32Unit Unit { get; set; }
    }

    public sealed class PressureAModes
    {
        public static PressureAMode GetPressureAMode(int index)
        {
            switch (index)
            {
                case 0:
                    return Pa;
                case 1:
                    return InWc;
                case 2:
                    return PSF;
                default: return null;
            }
        }

        public static PressureAMode Pa = new PressureAMode { Index = 0, Unit = DM32Units.PA };
        public static PressureAMode InWc = new PressureAMode { Index = 1, Unit = DM32Units.INWC };
        public static PressureAMode PSF = new PressureAMode { Index = 2, Unit = DM32Units.PSF };
    }
}
