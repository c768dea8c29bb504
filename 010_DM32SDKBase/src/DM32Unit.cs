/*
 * A display unit: a name, readable by anyone but set only inside this class, and whether it is
 * imperial, metric or neither. The internal constructors keep creation within this assembly, and
 * the parameterless one leaves Name null.
 */
namespace DM32SDKBase
{
    public sealed class DM32Unit
    {
        public enum UnitStandard
        {
            Imperial,
            Metric,
            Agnostic
        }

        public string Name { get; private set; }

        private UnitStandard _standard;
        private UnitStandard Standard
        {
            set { _standard = value; }
        }

        internal DM32Unit(string name, UnitStandard standard)
        {
            Name = name;
            Standard = standard;
        }

        internal DM32Unit()
        {
        }
    }
}
