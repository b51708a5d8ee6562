// Stand-in for the Boomlagoon JSON plug-in, handing on to System.Text.Json.
using System.Text.Json;

namespace Boomlagoon.JSON
{
    public class JSONObject
    {
        JsonElement root;

        // Null when the text is not JSON.
        public static JSONObject Parse(string text)
        {
            try
            {
                return new JSONObject { root = JsonDocument.Parse(text).RootElement.Clone() };
            }
            catch (JsonException)
            {
                return null;
            }
        }

        public string GetString(string key)
        {
            return root.ValueKind == JsonValueKind.Object && root.TryGetProperty(key, out var value) && value.ValueKind == JsonValueKind.String ? value.GetString() : null;
        }
    }
}
