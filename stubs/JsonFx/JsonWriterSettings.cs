// Stand-in for JsonFx.Json.JsonWriterSettings (JsonFx 1.x); holds the writer options the code sets.
namespace JsonFx.Json
{
    public class JsonWriterSettings
    {
        // JsonFx's default: deeper nesting is taken for a cycle and refused.
        public int MaxDepth { get; set; } = 25;
    }
}
