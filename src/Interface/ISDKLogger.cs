/*
 * Log sink the web client calls with level, text and exception.
 */
using SYSADEX.SDK.Core.Exception;

namespace SYSADEX.SDK.Core.Interface
{
    public interface ISDKLogger
    {
        void Log(LogLevel level, string message, SysadexSDKException ex);
    }
}
