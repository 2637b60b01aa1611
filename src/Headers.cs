/*
 * Thin wrapper over HttpRequestHeaders used by auth keys; set and add both call Add, so repeating
 * a name appends another value.
 */
using System.Net.Http.Headers;

namespace SYSADEX.SDK.Core
{
    public class Headers {
        private HttpRequestHeaders request;
        public Headers(HttpRequestHeaders request) {
            this.request = request;
        }

        public void set(string header, string value) {
            request.Add(header, value);
          }

        public void add(string header, string value) {
            request.Add(header, value);
        }
    }
}
