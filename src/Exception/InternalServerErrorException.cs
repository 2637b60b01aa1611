/*
 * Thrown for HTTP 500; Code 500, Description "Internal Server Error Exception", Message the detail
 * text.
 */
namespace SYSADEX.SDK.Core.Exception {
    public class InternalServerErrorException : SysadexSDKWebException {
        public InternalServerErrorException(): this("") {
        }

        public InternalServerErrorException(string detailMessage) : base(500, "Internal Server Error Exception", detailMessage) {
        }
    }
}
