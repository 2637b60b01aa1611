/*
 * Mutable description of one call for SysadexWebServiceClient: {name} URL segments take PathParams
 * in list order, QueryParams form the query string, Entity the body, Authkey the identity headers.
 */
using System.Collections.Generic;
using System.Net.Http;
using SYSADEX.SDK.Core.Auth.Interface;

namespace SYSADEX.SDK.Core {
    public class SysadexRequestDetails {
        public string URL { get; set; }

        public HttpMethod RequestHttpMethod { get; set; }

        public List<object> PathParams { get; set; }

        public Dictionary<string, object> QueryParams { get; set; }

        public object Entity { get; set; }

        public Dictionary<string, string> Headers { get; set; }
        //this will be used to send headers in the request
        public Dictionary<string, string> RequestHeaders { get; set; }
        /// <summary>
        /// Added to the request content's headers, so used only when Entity is set.
        /// </summary>
        public Dictionary<string, string> ResponseHeaders { get; set; }
        public Dictionary<string, string> ErrorResponses { get; set; }

        public IAuthKey Authkey { get; set; }

        public System.Type ResponseClass { get; set; }
    }
}
