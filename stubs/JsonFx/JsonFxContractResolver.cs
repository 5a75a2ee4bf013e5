// Stand-in for JsonFx's member selection (JsonFx 1.x), handed on to Newtonsoft.Json: public properties that have a setter, then public fields.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;

namespace JsonFx.Json
{
    internal class JsonFxContractResolver : DefaultContractResolver
    {
        internal static readonly JsonFxContractResolver Instance = new JsonFxContractResolver();

        internal static JsonSerializerSettings CreateSettings()
        {
            var settings = new JsonSerializerSettings
            {
                ContractResolver = Instance,
                // JsonFx has no loop check of its own; its MaxDepth stops a cycle.
                ReferenceLoopHandling = ReferenceLoopHandling.Serialize,
                NullValueHandling = NullValueHandling.Include,
                Formatting = Formatting.None,
                MaxDepth = null
            };
            // JsonFx writes enums by name and reads either names or numbers.
            settings.Converters.Add(new StringEnumConverter());
            return settings;
        }

        protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
        {
            var properties = base.CreateProperties(type, memberSerialization);
            bool anonymous = type.Name.Contains("AnonymousType");
            var kept = new List<JsonProperty>();
            foreach (var p in properties)
            {
                var member = type.GetMember(p.UnderlyingName, BindingFlags.Public | BindingFlags.Instance).FirstOrDefault();
                if (member is PropertyInfo pi)
                {
                    // JsonFx skips get-only properties (except on anonymous types).
                    if (!pi.CanWrite && !anonymous)
                        continue;
                }
                else if (!(member is FieldInfo))
                {
                    // Only public members are serialized by JsonFx.
                    continue;
                }
                kept.Add(p);
            }
            // JsonFx writes the properties first, then the fields.
            return kept.OrderBy(p => type.GetMember(p.UnderlyingName, BindingFlags.Public | BindingFlags.Instance).FirstOrDefault() is FieldInfo ? 1 : 0).ToList();
        }
    }
}
