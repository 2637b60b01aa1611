/*
 * Thrown for HTTP 400; Code 400, Description "Bad Request", Message the detail text.
 */
namespace SYSADEX.SDK.Core.Exception {
    public class BadRequestException : SysadexSDKWebException {
        public BadRequestException() : this("") {
        }

        public BadRequestException(string detailMessage) : base(400, "Bad Request", detailMessage) {
        }
    }
}
