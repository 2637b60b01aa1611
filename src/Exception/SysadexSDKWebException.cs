/*
 * HTTP error base: the three-argument form sets the inherited Code and Description, the
 * message-only form leaves Code 0; lowercase description is a separate property.
 */
using System;

namespace SYSADEX.SDK.Core.Exception {
    public class SysadexSDKWebException : SysadexSDKException {
        public string description { get; set; }

        public SysadexSDKWebException() : this("") {
        }

        public SysadexSDKWebException(string message) : base(message) {
        }
         

        public SysadexSDKWebException(int code, string description, string detailMessage) : base(detailMessage) {
            Code = code;
            Description = description;
        }
    }
}
