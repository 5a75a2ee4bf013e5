// Stand-in for JsonFx.Json.JsonSerializationException (JsonFx 1.x); raised when writing goes deeper than MaxDepth.
using System;

namespace JsonFx.Json
{
    public class JsonSerializationException : InvalidOperationException
    {
        public JsonSerializationException(string message) : base(message) { }
    }
}
