// Stand-in for JsonFx.Json.JsonReader (JsonFx 1.x); hands the parsing on to Newtonsoft.Json.
using System;
using Newtonsoft.Json;

namespace JsonFx.Json
{
    public class JsonReader
    {
        public static T Deserialize<T>(string value)
        {
            return (T)Deserialize(value, typeof(T));
        }

        public static object Deserialize(string value, Type type)
        {
            // JsonFx returns the type's default for empty input.
            if (string.IsNullOrEmpty(value))
                return type != null && type.IsValueType ? Activator.CreateInstance(type) : null;
            return JsonConvert.DeserializeObject(value, type, JsonFxContractResolver.CreateSettings());
        }
    }
}
