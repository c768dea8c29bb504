/*
 * Log severity levels numbered upward from Debug = 1 through Info, Warn and Error to Fatal = 5.
 */
namespace rCloud.Common
{
    public enum LogLevel
    {
        Debug = 1,
        Info,
        Warn,
        Error,
        Fatal
    }
}
