/*
 * Defines five fixed log levels, each with a numeric Value and a Name, spaced 10000 apart from
 * Debug at 10000 up to Fatal at 50000, so a larger Value means a more severe level.
 */
namespace rCloud.Model
{
    public class LogLevel
    {
        private readonly int _value;
        private readonly string _name;

        public int Value { get { return _value; } }

        public string Name { get { return _name; } }

        public LogLevel(int value, string name)
        {
            _value = value;
            _name = name;
        }

        /// <summary>
        /// Equals is not overridden, so levels compare by reference; to order or match levels,
        /// compare their Value.
        /// </summary>
        public static readonly LogLevel Fatal = new LogLevel(50000, "FATAL");
        public static readonly LogLevel Error = new LogLevel(40000, "ERROR");
        public static readonly LogLevel Warn = new LogLevel(30000, "WARN");
        public static readonly LogLevel Info = new LogLevel(20000, "INFO");
        public static readonly LogLevel Debug = new LogLevel(10000, "DEBUG");
    }
}
