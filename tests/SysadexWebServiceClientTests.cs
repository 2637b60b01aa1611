/*
 * Tests SysadexWebServiceClient without a network by overriding its GetHttpResponseMessage.
 * RecordingClient keeps the outgoing HttpRequestMessage and its body bytes, then hands back a
 * fixed reply. Most tests run both Execute and ExecuteAsync through Call, so both paths must build
 * the same URI, headers and body, and must map statuses and JSON the same way. ListLogger collects
 * logged text so the client's reports can be checked. The one real connection attempt goes to a
 * loopback port that was bound and then released.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using SYSADEX.SDK.Core.Auth;
using SYSADEX.SDK.Core.Auth.Interface;
using SYSADEX.SDK.Core.Exception;
using SYSADEX.SDK.Core.Interface;
using SYSADEX.SDK.Core.Model;
using Xunit;

namespace SYSADEX.SDK.Core.Tests {
    public class SysadexWebServiceClientTests {
        /// <summary>
        /// Records the request it is given and answers with a fixed reply instead of the network.
        /// </summary>
        private class RecordingClient : SysadexWebServiceClient {
            /// <summary>
            /// Overwritten on every send, so it describes the latest request only.
            /// </summary>
            public HttpRequestMessage Request;
            /// <summary>
            /// Stays null when the request has no content. It is read before the reply is returned,
            /// so tests can compare exact UTF-8 bytes.
            /// </summary>
            public byte[] Body;
            private readonly HttpResponseMessage reply;

            /// <summary>
            /// The base URL has no trailing slash, and the URL test expects the request path to be
            /// appended straight after /api.
            /// </summary>
            public RecordingClient(HttpResponseMessage reply, ISDKLogger logger = null) : base("http://svc.test/api", logger) {
                this.reply = reply;
            }

            /// <summary>
            /// Only the transport step is replaced: the client still builds the request and still
            /// turns the reply into a result or an exception.
            /// </summary>
            public override async Task<HttpResponseMessage> GetHttpResponseMessage(HttpRequestMessage httpRequestMessage) {
                Request = httpRequestMessage;
                if (httpRequestMessage.Content != null) {
                    Body = await httpRequestMessage.Content.ReadAsByteArrayAsync();
                }
                // The same reply object comes back on every call, so tests build a new
                // RecordingClient for each call.
                return reply;
            }
        }

        private class ListLogger : ISDKLogger {
            public List<string> Messages = new List<string>();

            public void Log(LogLevel level, string message, SysadexSDKException ex) {
                Messages.Add(message);
            }
        }

        public class Item {
            public string Name { get; set; }
            public DateTime When { get; set; }
            public DateTime? Until { get; set; }
        }

        private static HttpResponseMessage Reply(HttpStatusCode status, string body) {
            return new HttpResponseMessage(status) { Content = new StringContent(body) };
        }

        /// <summary>
        /// A PublicAuthKey carries only a service name, so requests built here send Alnorex-Service
        /// and no principal header.
        /// </summary>
        private static SysadexRequestDetails Get(string url) {
            return new SysadexRequestDetails { URL = url, RequestHttpMethod = HttpMethod.Get, Authkey = new PublicAuthKey("svc") };
        }

        /// <summary>
        /// Lets one test body cover both paths. Because this method is async, a throw from the sync
        /// Execute surfaces as a faulted task, which ThrowsAsync can catch.
        /// </summary>
        private static async Task<T> Call<T>(SysadexWebServiceClient client, SysadexRequestDetails details, bool async) {
            return async ? await client.ExecuteAsync<T>(details) : client.Execute<T>(details);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public async Task CallBuildsTheRequestAndDecodesTheReply(bool async) {
            // When arrives as a number of Unix epoch milliseconds rather than a date string.
            var client = new RecordingClient(Reply(HttpStatusCode.OK, "{\"Name\":\"box\",\"When\":1700000000123}"));
            // Example: template /items/{group}/{id} with "a/b" and 7 becomes /items/a%2Fb/7, with
            // the slash escaped so it stays one segment. The space in q becomes %20, the null skip
            // is dropped, and the tag list repeats as tag=1&tag=2.
            var details = new SysadexRequestDetails {
                URL = "/items/{group}/{id}",
                RequestHttpMethod = HttpMethod.Post,
                PathParams = new List<object> { "a/b", 7 },
                QueryParams = new Dictionary<string, object> { { "q", "x y" }, { "skip", null }, { "tag", new List<string> { "1", "2" } } },
                Entity = new { name = "Zoë", n = 3 },
                RequestHeaders = new Dictionary<string, string> { { "X-Trace", "t1" } },
                ResponseHeaders = new Dictionary<string, string> { { "Content-Type", "application/json" } },
                Authkey = new UserAuthKey("svc", "usr")
            };

            Item item = await Call<Item>(client, details, async);

            Assert.Equal(HttpMethod.Post, client.Request.Method);
            Assert.Equal("http://svc.test/api/items/a%2Fb/7?q=x%20y&tag=1&tag=2", client.Request.RequestUri.OriginalString);
            Assert.Equal(new[] { "svc" }, client.Request.Headers.GetValues("Alnorex-Service"));
            Assert.Equal(new[] { "usr" }, client.Request.Headers.GetValues("Alnorex-Principal-Id"));
            Assert.Equal(new[] { "t1" }, client.Request.Headers.GetValues("X-Trace"));
            // The Content-Type given in ResponseHeaders ends up on the request content, so that
            // dictionary sets the body's media type.
            Assert.Equal("application/json", client.Request.Content.Headers.ContentType.MediaType);
            // The anonymous object is serialized with its property names as written, in UTF-8, so
            // ë takes two bytes.
            Assert.Equal(Encoding.UTF8.GetBytes("{\"name\":\"Zoë\",\"n\":3}"), client.Body);
            Assert.Equal("box", item.Name);
            // Epoch milliseconds decode to local time with Kind Local, not UTC.
            Assert.Equal(DateTimeOffset.FromUnixTimeMilliseconds(1700000000123).LocalDateTime, item.When);
            Assert.Equal(DateTimeKind.Local, item.When.Kind);
        }

        [Theory]
        [InlineData("plain é", "plain é", false)]
        [InlineData("plain é", "plain é", true)]
        [InlineData(42L, "42", true)]
        public async Task StringAndLongEntitiesGoAsPlainText(object entity, string text, bool async) {
            // An empty reply paired with NullResult leaves nothing to decode, so only the sent
            // body matters.
            var client = new RecordingClient(Reply(HttpStatusCode.OK, ""));
            var details = Get("/raw");
            details.Entity = entity;

            await Call<NullResult>(client, details, async);

            // Strings and longs go out as bare text, not JSON: plain é has no quotes around it,
            // and 42 is sent as its digits.
            Assert.Equal(Encoding.UTF8.GetBytes(text), client.Body);
        }

        [Theory]
        [InlineData(400, typeof(BadRequestException), "Bad Request")]
        [InlineData(401, typeof(NotAuthorizedException), "Not Authorized")]
        [InlineData(403, typeof(ForbiddenException), "Forbidden Exception")]
        [InlineData(404, typeof(NotFoundException), "Not Found")]
        [InlineData(409, typeof(ConflictRequestException), "Request Conflict")]
        [InlineData(413, typeof(RequestEntityTooLargeException), "Request Entity Too Large")]
        [InlineData(500, typeof(InternalServerErrorException), "Internal Server Error Exception")]
        [InlineData(502, typeof(SysadexSDKWebException), null)]
        public async Task ErrorStatusesGiveTheirOwnException(int status, Type type, string description) {
            // Only mapped statuses carry a Code. For example, 502 has no exception of its own, so
            // the test expects Code 0 and a null Description.
            int code = description == null ? 0 : status;
            foreach (bool async in new[] { false, true }) {
                var reply = Reply((HttpStatusCode)status, "reply body");
                reply.ReasonPhrase = "reason";

                SysadexSDKException e = await Assert.ThrowsAnyAsync<SysadexSDKException>(() => Call<Item>(new RecordingClient(reply), Get("/x"), async));

                Assert.IsType(type, e);
                Assert.Equal(code, e.Code);
                Assert.Equal(description, e.Description);
                // For mapped statuses the message depends on the path: sync takes the reply body
                // and async takes the reason phrase. Unmapped statuses get the same fixed text on
                // both paths.
                Assert.Equal(code == 0 ? "An error occurred while serving the request" : async ? "reason" : "reply body", e.Message);
            }
        }

        [Fact]
        public async Task MissingPathParamsAndRefusedConnectionsGiveSysadexSDKException() {
            var details = Get("/items/{group}/{id}");
            details.PathParams = new List<object> { "only" };
            // Two placeholders but one value: the client throws this before any request reaches
            // RecordingClient.
            var e = await Assert.ThrowsAsync<SysadexSDKException>(() => new RecordingClient(Reply(HttpStatusCode.OK, "")).ExecuteAsync<Item>(details));
            Assert.Equal("Not Enough Path Params provided", e.Message);

            // Port 0 lets the OS pick a free port. Stopping the listener straight away leaves an
            // address that refuses connections.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            // A plain client rather than RecordingClient, so this call really opens a TCP
            // connection.
            var closed = new SysadexWebServiceClient("http://" + listener.LocalEndpoint);
            listener.Stop();
            foreach (bool async in new[] { false, true }) {
                await Assert.ThrowsAsync<SysadexSDKException>(() => Call<Item>(closed, Get("/x"), async));
            }
        }

        [Fact]
        public async Task ProvidedKeysSendTheirCredentialHeaders() {
            var provider = new DefaultAuthKeyProvider();
            provider.setCredentials("svc", "usr");
            // This key is taken before the credentials change, and it must still send svc and usr
            // afterwards.
            IAuthKey earlier = provider.provideUserAuthKey();
            provider.setCredentials("svc2", "usr2");

            async Task<HttpRequestHeaders> Send(IAuthKey key) {
                var client = new RecordingClient(Reply(HttpStatusCode.OK, ""));
                var details = Get("/x");
                details.Authkey = key;
                await client.ExecuteAsync<NullResult>(details);
                return client.Request.Headers;
            }

            HttpRequestHeaders headers = await Send(earlier);
            Assert.Equal(new[] { "svc" }, headers.GetValues("Alnorex-Service"));
            Assert.Equal(new[] { "usr" }, headers.GetValues("Alnorex-Principal-Id"));
            headers = await Send(provider.provideUserAuthKey());
            Assert.Equal(new[] { "svc2" }, headers.GetValues("Alnorex-Service"));
            Assert.Equal(new[] { "usr2" }, headers.GetValues("Alnorex-Principal-Id"));
            // Service and public keys both send the current service name and no principal header.
            foreach (IAuthKey key in new IAuthKey[] { provider.provideServiceAuthKey(), provider.providePublicAuthKey() }) {
                headers = await Send(key);
                Assert.Equal(new[] { "svc2" }, headers.GetValues("Alnorex-Service"));
                Assert.False(headers.Contains("Alnorex-Principal-Id"));
            }
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public async Task TheLoggerSeesTheResponseAndTheErrorText(bool async) {
            var logger = new ListLogger();
            await Call<Item>(new RecordingClient(Reply(HttpStatusCode.OK, "{}"), logger), Get("/x"), async);
            // On success the logger gets a line starting with the status code.
            Assert.Contains(logger.Messages, m => m.StartsWith("StatusCode: 200"));

            var failed = new RecordingClient(Reply(HttpStatusCode.NotFound, "no such item"), logger);
            await Assert.ThrowsAsync<NotFoundException>(() => Call<Item>(failed, Get("/x"), async));
            // On failure the sync path logs the reply body, while the async path logs Not Found
            // instead.
            Assert.Contains(async ? "Not Found" : "no such item", logger.Messages);
        }

        [Fact]
        public async Task JsonNullDateDecodesToNull() {
            // A JSON null for the nullable Until must give null, not a default DateTime.
            var client = new RecordingClient(Reply(HttpStatusCode.OK, "{\"When\":0,\"Until\":null}"));

            Item item = await client.ExecuteAsync<Item>(Get("/x"));

            Assert.Null(item.Until);
        }
    }
}
