/*
 * Newtonsoft converter that stores DateTime as whole milliseconds since the Unix epoch: writing
 * converts to UTC first, so 1970-01-01 00:00:01 UTC becomes 1000; reading turns the number back
 * into local time, and a null token gives null.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using SYSADEX.SDK.Core.Exception;

namespace SYSADEX.SDK.Core {
    public class JSONDateTimeConverter : DateTimeConverterBase {
        private static readonly DateTime _epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteValue((long)(((DateTime)value).ToUniversalTime() - _epoch).TotalMilliseconds);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer) {
            if (reader.Value == null) {
                return null;
            } else {
                return DateTimeOffset.FromUnixTimeMilliseconds((long)reader.Value).DateTime.ToLocalTime();
            }
        }
    }
}
