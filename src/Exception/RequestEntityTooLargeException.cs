/*
 * Thrown for HTTP 413; Code 413, Description "Request Entity Too Large", Message the detail text.
 */
namespace SYSADEX.SDK.Core.Exception {
    public class RequestEntityTooLargeException : SysadexSDKWebException {
        public RequestEntityTooLargeException() : this("") {
        }

        public RequestEntityTooLargeException(string detailMessage) : base(413, "Request Entity Too Large", detailMessage) {
        }
    }
}
