/*
 * Wraps Newtonsoft.Json so that errors raised on individual members while serializing or
 * deserializing are marked handled and skipped instead of thrown. The result can be partial JSON
 * or a partly filled object.
 */
using Newtonsoft.Json;

namespace GaltaNia
{
    public static class JsonSerializer
    {
        public static string SerializeObjectSafe(object value)
        {
            var jsonSettings = new JsonSerializerSettings();
            jsonSettings.Error = (serializer, err) =>
            {
                err.ErrorContext.Handled = true;
            };
            return JsonConvert.SerializeObject(value, jsonSettings);
        }

        public static T DeserializeObjectSafe<T>(string value)
        {
            var jsonSettings = new JsonSerializerSettings();
            jsonSettings.Error = (serializer, err) =>
            {
                err.ErrorContext.Handled = true;
            };
            return JsonConvert.DeserializeObject<T>(value, jsonSettings);
        }
    }
}
