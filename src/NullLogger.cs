/*
 * ISDKLogger that ignores every call; the web client's default logger.
 */
using SYSADEX.SDK.Core.Exception;
using SYSADEX.SDK.Core.Interface;

namespace SYSADEX.SDK.Core {
    public class NullLogger : ISDKLogger {
        public void Log(LogLevel level, string message, SysadexSDKException ex) {
        }
    }
}
