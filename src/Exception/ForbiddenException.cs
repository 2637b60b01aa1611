/*
 * Thrown for HTTP 403; Code 403, Description "Forbidden Exception", Message the detail.
 */
namespace SYSADEX.SDK.Core.Exception {
    public class ForbiddenException : SysadexSDKWebException {
        public ForbiddenException() : this("") {
        }

        public ForbiddenException(string detailMessage) : base(403, "Forbidden Exception", detailMessage) {
        }
    }
}
