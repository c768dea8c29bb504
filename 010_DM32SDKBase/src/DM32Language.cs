/*
 * Holds one display language: a numeric ID, plus a name and region code that anyone may set but
 * only this assembly can read. The internal constructor also keeps creation within the assembly.
 */
namespace DM32SDKBase
{
    public sealed class DM32Language
    {
        internal DM32Language()
        {

        }

        public int ID { get; set; }

        private string _name;
        public string Name
        {
            internal get { return _name; }
            set { _name = value; }
        }

        private string _regionCode;
        public string RegionCode
        {
            internal get { return _regionCode; }
            set { _regionCode = value; }
        }
    }
}
