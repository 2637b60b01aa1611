/*
 * Thrown for HTTP 404; Code 404, Description "Not Found", Message the detail.
 */
namespace SYSADEX.SDK.Core.Exception {
    public class NotFoundException : SysadexSDKWebException {
        public NotFoundException() : this(""){
        }

        public NotFoundException(string detailMessage) : base(404, "Not Found", detailMessage) {
        }
    }
}
