/*
 * Pairs an EnumISOTestMethod value with a display string; the constructor sets both, and both stay
 * writable afterwards.
 */
using RalraRio.Enums;

namespace rCloud.Model
{

    public class ISOTestMethod
    {

        public EnumISOTestMethod EnumISOTestMethod { get; set; }

        public string DisplayString { get; set; }

        public ISOTestMethod(EnumISOTestMethod enumISOTestMethod, string displayString)
        {
            EnumISOTestMethod = enumISOTestMethod;
            DisplayString = displayString;
        }
    }
}
