// Stand-in for JsonFx.Json.JsonWriter (JsonFx 1.x); hands the writing on to Newtonsoft.Json, refusing to go deeper than MaxDepth.
using System;
using System.IO;
using System.Text;
using Newtonsoft.Json;

namespace JsonFx.Json
{
    public class JsonWriter : IDisposable
    {
        private readonly TextWriter m_Writer;
        private readonly JsonWriterSettings m_Settings;

        public JsonWriter(StringBuilder output, JsonWriterSettings settings)
        {
            m_Writer = new StringWriter(output, System.Globalization.CultureInfo.InvariantCulture);
            m_Settings = settings ?? new JsonWriterSettings();
        }

        public void Write(object value)
        {
            var serializer = JsonSerializer.Create(JsonFxContractResolver.CreateSettings());
            using (var writer = new DepthLimitedWriter(m_Writer, m_Settings.MaxDepth))
            {
                writer.CloseOutput = false;
                serializer.Serialize(writer, value);
                writer.Flush();
            }
        }

        public void Dispose()
        {
            m_Writer.Flush();
        }

        private class DepthLimitedWriter : JsonTextWriter
        {
            private readonly int m_MaxDepth;

            public DepthLimitedWriter(TextWriter writer, int maxDepth) : base(writer)
            {
                m_MaxDepth = maxDepth;
            }

            private void Check()
            {
                if (m_MaxDepth > 0 && Top >= m_MaxDepth)
                    throw new JsonSerializationException(string.Format("The maxiumum depth of {0} was exceeded. Check for cycles in object graph.", m_MaxDepth));
            }

            public override void WriteStartObject()
            {
                Check();
                base.WriteStartObject();
            }

            public override void WriteStartArray()
            {
                Check();
                base.WriteStartArray();
            }
        }
    }
}
