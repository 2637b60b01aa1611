/*
 * Log severities; every call in the web client uses Info.
 */
namespace SYSADEX.SDK.Core.Interface
{
    public enum LogLevel
    {
        Info = 0,
        Warning = 1,
        Error = 2
    }
}
