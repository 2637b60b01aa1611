/*
 * Turns a SysadexRequestDetails into one HTTP call and a typed result. The URL is base address
 * plus path, with placeholders filled and the query string appended; the auth key and custom
 * headers go on the request, and a non-null Entity becomes a UTF-8 body. GetHttpResponseMessage
 * sends it; 2xx bodies are deserialized as JSON into T with the epoch-millisecond date converter,
 * and mapped error statuses become matching exception subclasses. Execute is the blocking twin of
 * ExecuteAsync.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using SYSADEX.SDK.Core.Exception;
using SYSADEX.SDK.Core.Interface;
using Newtonsoft.Json;

namespace SYSADEX.SDK.Core {
    public class SysadexWebServiceClient {
        private string _baseAddress;
        private ISDKLogger _sdkLogger;
        /// <summary>
        /// Used only to read success bodies, so response dates go through JSONDateTimeConverter;
        /// request entities are serialized with Newtonsoft defaults.
        /// </summary>
        JsonSerializerSettings settings;
        /// <summary>
        /// Uses the configured base address and a NullLogger.
        /// </summary>
        public SysadexWebServiceClient()
            : this(null, null) {
        }

        public SysadexWebServiceClient(string baseAddress, ISDKLogger sdkLogger = null) {
            // A null base address falls back to the SYSADEX_SDK_BASE_PATH app setting; URL is
            // appended to it unchanged.
            _baseAddress = baseAddress ?? ConfigurationManager.AppSettings["SYSADEX_SDK_BASE_PATH"];
            _sdkLogger = sdkLogger ?? new NullLogger();
            settings = new JsonSerializerSettings() { Converters = new List<JsonConverter>() { new JSONDateTimeConverter() } };
        }

        /// <summary>
        /// Steps run in a fixed order: URL, request, headers, body, send, status handling; content
        /// headers wait until Content exists, since it is null before that.
        /// </summary>
        public async Task<T> ExecuteAsync<T>(SysadexRequestDetails sysadexRequestDetails) {
            _sdkLogger.Log(LogLevel.Info, sysadexRequestDetails.ToString(), null);

            string sysadexUrl = _baseAddress + sysadexRequestDetails.URL;

            // Placeholders are filled before the query string is appended, so only base address
            // and path are split on '/'.
            sysadexUrl = EnrichPathParams(sysadexUrl, sysadexRequestDetails.PathParams);
            sysadexUrl = EnrichQueryParams(sysadexUrl, sysadexRequestDetails.QueryParams);
            var httpRequestMessage = new HttpRequestMessage(sysadexRequestDetails.RequestHttpMethod, sysadexUrl);
            // Authkey is dereferenced without a null check, so every request needs one.
            sysadexRequestDetails.Authkey.apply(new Headers(httpRequestMessage.Headers));
            // Custom headers go through HttpRequestHeaders.Add, which throws for content headers
            // such as Content-Type; those are only accepted through ResponseHeaders.
            addRequestHeaders(httpRequestMessage, sysadexRequestDetails);

            if(sysadexRequestDetails.Entity!=null) {
                // Exact type test: a string or long is sent as plain text, so the string abc goes
                // out without quotes; any other type, int included, is serialized as JSON with
                // default settings.
                if (sysadexRequestDetails.Entity.GetType() == (typeof(string)) || sysadexRequestDetails.Entity.GetType() == (typeof(long))) {
                    httpRequestMessage.Content = new ByteArrayContent(Encoding.UTF8.GetBytes(Convert.ToString(sysadexRequestDetails.Entity)));
                    // Content must exist before its headers are added; with no Entity,
                    // ResponseHeaders are skipped.
                    addResponseHeaders(httpRequestMessage, sysadexRequestDetails);
                }
                else {
                    httpRequestMessage.Content = new ByteArrayContent(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(sysadexRequestDetails.Entity)));
                   addResponseHeaders(httpRequestMessage, sysadexRequestDetails);
                }
            }

            HttpResponseMessage httpResponseMessage = await GetHttpResponseMessage(httpRequestMessage);
            _sdkLogger.Log(LogLevel.Info, httpResponseMessage.ToString(), null);

            int statusCode = Convert.ToInt32(httpResponseMessage.StatusCode);
            // Only 2xx counts as success and its whole body is deserialized; anything else, 3xx
            // included, throws below.
            if (statusCode >= 200 && statusCode < 300) {
                return JsonConvert.DeserializeObject<T>(httpResponseMessage.Content.ReadAsStringAsync().Result, settings);
            } else {
                // Here the exception message is the status reason phrase; Execute uses the
                // response body instead.
                string responseString = httpResponseMessage.ReasonPhrase.ToString();
                _sdkLogger.Log(LogLevel.Info, responseString, null);
                switch (statusCode) {
                    case (400):
                        throw new BadRequestException(responseString);
                    case (401):
                        throw new NotAuthorizedException(responseString);
                    case (403):
                        throw new ForbiddenException(responseString);
                    case (404):
                        throw new NotFoundException(responseString);
                    case (409):
                        throw new ConflictRequestException(responseString);
                    case (413):
                        throw new RequestEntityTooLargeException(responseString);
                    case (500):
                        throw new InternalServerErrorException(responseString);
                    // Unmapped statuses such as 502 give a generic message, with Code left 0 and
                    // Description null.
                    default:
                        throw new SysadexSDKWebException("An error occurred while serving the request");
                }
            }
        }

        /// <summary>
        /// Blocking version of ExecuteAsync with the same URL, header and body steps.
        /// </summary>
        public T Execute<T>(SysadexRequestDetails sysadexRequestDetails) {


            _sdkLogger.Log(LogLevel.Info, sysadexRequestDetails.ToString(), null);

            string sysadexUrl = _baseAddress + sysadexRequestDetails.URL;

            sysadexUrl = EnrichPathParams(sysadexUrl, sysadexRequestDetails.PathParams);
            sysadexUrl = EnrichQueryParams(sysadexUrl, sysadexRequestDetails.QueryParams);
            var httpRequestMessage = new HttpRequestMessage(sysadexRequestDetails.RequestHttpMethod, sysadexUrl);
            sysadexRequestDetails.Authkey.apply(new Headers(httpRequestMessage.Headers));
            addRequestHeaders(httpRequestMessage, sysadexRequestDetails);

            if (sysadexRequestDetails.Entity != null)
            {
                if (sysadexRequestDetails.Entity.GetType() == (typeof(string)) || sysadexRequestDetails.Entity.GetType() == (typeof(long)))
                {
                    httpRequestMessage.Content = new ByteArrayContent(Encoding.UTF8.GetBytes(Convert.ToString(sysadexRequestDetails.Entity)));
                    addResponseHeaders(httpRequestMessage, sysadexRequestDetails);
                }
                else
                {
                    httpRequestMessage.Content = new ByteArrayContent(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(sysadexRequestDetails.Entity)));
                    addResponseHeaders(httpRequestMessage, sysadexRequestDetails);
                }
            }

            // GetAwaiter().GetResult() rethrows the SysadexSDKException itself rather than an
            // AggregateException.
            HttpResponseMessage httpResponseMessage = GetHttpResponseMessage(httpRequestMessage).GetAwaiter().GetResult();
            _sdkLogger.Log(LogLevel.Info, httpResponseMessage.ToString(), null);

            int statusCode = Convert.ToInt32(httpResponseMessage.StatusCode);
            if (statusCode >= 200 && statusCode < 300)
            {
                return JsonConvert.DeserializeObject<T>(httpResponseMessage.Content.ReadAsStringAsync().Result, settings);
            }
            else
            {
                string responseString = httpResponseMessage.Content.ReadAsStringAsync().Result;
                _sdkLogger.Log(LogLevel.Info, responseString, null);
                switch (statusCode)
                {
                    case (400):
                        throw new BadRequestException(responseString);
                    case (401):
                        throw new NotAuthorizedException(responseString);
                    case (403):
                        throw new ForbiddenException(responseString);
                    case (404):
                        throw new NotFoundException(responseString);
                    case (409):
                        throw new ConflictRequestException(responseString);
                    case (413):
                        throw new RequestEntityTooLargeException(responseString);
                    case (500):
                        throw new InternalServerErrorException(responseString);
                    default:
                        throw new SysadexSDKWebException("An error occurred while serving the request");
                }
            }
        }

        /// <summary>
        /// Percent-encodes one URL piece with Uri.EscapeDataString, so "a b/c" becomes "a%20b%2Fc";
        /// if escaping throws, as for null, the input is returned unchanged.
        /// </summary>
        private string EscapeString(string str)
        {
            try
            {
                return Uri.EscapeDataString(str);
            }
            catch (System.Exception)
            {
                return str;
            }

        }

        /// <summary>
        /// Appends pairs in dictionary enumeration order, '?' before the first written pair and
        /// '&amp;' after; null values are skipped without consuming the '?'. Example: {a: 1, b:
        /// null, tags: [x, y]} gives ?a=1&amp;tags=x&amp;tags=y.
        /// </summary>
        private string EnrichQueryParams(string url, Dictionary<string, object> queryParams) {
            StringBuilder finalUrl = new StringBuilder(url);
            string delimeter = "?";
            if (queryParams != null && queryParams.Count > 0) {
                foreach (KeyValuePair<string, object> queryParam in queryParams) {
                    if (queryParam.Value != null) {
                        // Only List<string> is expanded into repeated keys; an empty list writes
                        // nothing, and a null entry gives key= because its escape result is null.
                        if (queryParam.Value is List<string>) {
                            foreach (string param in ((List<string>)queryParam.Value)) {
                                finalUrl.Append(delimeter).Append(EscapeString(queryParam.Key)).
                                        Append("=").Append(EscapeString(param));
                                delimeter = "&";
                            }
                        } else {
                            finalUrl.Append(delimeter).Append(EscapeString(queryParam.Key)).
                                        Append("=").Append(EscapeString(Convert.ToString(queryParam.Value)));
                            delimeter = "&";
                        }
                    }
                }
            }
            return finalUrl.ToString();
        }

        /// <summary>
        /// Splits on '/', swaps each segment that begins with '{' and ends with '}' for the next
        /// PathParams value, escaped, and rejoins with '/'. Placeholder names are ignored; only
        /// order counts, and extra values are unused. Example: .../users/{id}/orders/{oid} with [7,
        /// "a b"] gives .../users/7/orders/a%20b.
        /// </summary>
        private string EnrichPathParams(string rawUrl, List<object> pathParams) {
            StringBuilder sb = new StringBuilder();
            string delimeter = "";
            int index = 0;
            try {
                foreach (string chunk in rawUrl.Split(new char[] { '/' })) {
                    sb.Append(delimeter);
                    if (chunk.StartsWith("{", StringComparison.OrdinalIgnoreCase) && chunk.EndsWith("}", StringComparison.OrdinalIgnoreCase)) {
                        // Running past the list end throws ArgumentOutOfRangeException, rethrown
                        // below as SysadexSDKException; a URL with no placeholders never reads
                        // PathParams, so it may be null.
                        sb.Append(EscapeString(Convert.ToString(pathParams[index++])));
                    } else {
                        sb.Append(chunk);
                    }
                    delimeter = "/";
                }
            } catch (ArgumentOutOfRangeException ex) {
                throw new SysadexSDKException("Not Enough Path Params provided", ex);
            }  

            return sb.ToString();
        }

        /// <summary>
        /// Sends with a new HttpClient disposed after the response arrives; the default SendAsync
        /// option buffers the body, so it stays readable afterwards. Any status is returned as is;
        /// only send failures become SysadexSDKException. Virtual, so a subclass can supply
        /// responses.
        /// </summary>
        public virtual async Task<HttpResponseMessage> GetHttpResponseMessage(HttpRequestMessage httpRequestMessage) {
            try {
                using (HttpClient _client= new HttpClient()) {
                    return await _client.SendAsync(httpRequestMessage);
                }

            } catch (System.Exception ex) {
                throw new SysadexSDKException("An error occurred while serving the request", ex);
            }
        }

        /// <summary>
        /// Adds every RequestHeaders entry to the request headers; null or empty does nothing.
        /// </summary>
        private void addRequestHeaders(HttpRequestMessage httpRequestMessage, SysadexRequestDetails sysadexRequestDetails) {
            if (sysadexRequestDetails.RequestHeaders != null && sysadexRequestDetails.RequestHeaders.Count > 0) {
                foreach (KeyValuePair<string, string> header in sysadexRequestDetails.RequestHeaders) {
                    httpRequestMessage.Headers.Add(header.Key, header.Value);
                }
            }
        }

        /// <summary>
        /// Adds ResponseHeaders entries to the body's content headers, such as Content-Type, which
        /// ByteArrayContent does not set itself; callers ensure Content is non-null.
        /// </summary>
        private void addResponseHeaders(HttpRequestMessage httpRequestMessage, SysadexRequestDetails sysadexRequestDetails) {
            if (sysadexRequestDetails.ResponseHeaders != null && sysadexRequestDetails.ResponseHeaders.Count > 0) {
                foreach (KeyValuePair<string, string> header in sysadexRequestDetails.ResponseHeaders) {
                    httpRequestMessage.Content.Headers.Add(header.Key, header.Value);
                }
            }
        }
    }
}
