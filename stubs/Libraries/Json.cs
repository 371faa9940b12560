// Stand-in for the Boomlagoon JSON library (Boomlagoon.JSON): the members the tutorial data calls, parsing handed on to System.Text.Json.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace Boomlagoon.JSON
{
    public class JSONObject
    {
        readonly JsonElement element;

        JSONObject(JsonElement element) => this.element = element;

        /// <summary>
        /// Malformed text throws a JsonException here, unlike Boomlagoon JSON, whose Parse logs the
        /// error and returns null.
        /// </summary>
        public static JSONObject Parse(string jsonString) => new(JsonDocument.Parse(jsonString).RootElement);
        internal static JSONObject From(JsonElement e) => e.ValueKind == JsonValueKind.Object ? new(e) : null;
        public bool ContainsKey(string key) => element.TryGetProperty(key, out _);
        public string GetString(string key) => Get(key)?.Str;
        public JSONArray GetArray(string key) => element.TryGetProperty(key, out var v) && v.ValueKind == JsonValueKind.Array ? new JSONArray(v) : null;
        JSONValue Get(string key) => element.TryGetProperty(key, out var v) ? new JSONValue(v) : null;
    }

    public class JSONArray : IEnumerable<JSONValue>
    {
        readonly JsonElement element;

        internal JSONArray(JsonElement element) => this.element = element;

        public IEnumerator<JSONValue> GetEnumerator() => element.EnumerateArray().Select(e => new JSONValue(e)).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class JSONValue
    {
        readonly JsonElement element;

        internal JSONValue(JsonElement element) => this.element = element;

        public JSONObject Obj => JSONObject.From(element);
        public string Str => element.ValueKind == JsonValueKind.String ? element.GetString() : null;
    }
}
