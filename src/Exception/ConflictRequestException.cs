/*
 * Thrown for HTTP 409; Code 409, Description "Request Conflict", Message the detail text.
 */
namespace SYSADEX.SDK.Core.Exception {
    public class ConflictRequestException : SysadexSDKWebException {
        public ConflictRequestException() : this("") {
        }

        public ConflictRequestException(string detailMessage) : base(409, "Request Conflict", detailMessage) {
        }
    }
}
