/*
 * Thrown for HTTP 401; Code 401, Description "Not Authorized", Message the detail text.
 */
namespace SYSADEX.SDK.Core.Exception {
    public class NotAuthorizedException : SysadexSDKWebException {
        public NotAuthorizedException() : this("") {
        }

        public NotAuthorizedException(string detailMessage) : base(401, "Not Authorized", detailMessage) {
        }
    }
}
