/*
 * Root SDK exception carrying Code and Description; the web client also throws it directly for
 * send failures and missing path parameters, with the cause as InnerException. Constructors
 * forward to System.Exception.
 */
using System;
using System.Runtime.Serialization;

namespace SYSADEX.SDK.Core.Exception {
    public class SysadexSDKException : System.Exception {
        public int Code { get; set; }

        public string Description { get; set; }

        public SysadexSDKException() : base() {
        }

        public SysadexSDKException(string message) : base(message) {
        }

        public SysadexSDKException(string message, System.Exception inner) : base(message, inner) {
        }
        public SysadexSDKException(SerializationInfo info, StreamingContext context) : base(info, context) {
        }
    }
}
