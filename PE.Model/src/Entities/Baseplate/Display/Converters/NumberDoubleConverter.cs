/*
 * Lets Json.NET read and write double and nullable double values, deriving from Converter but
 * using neither ProjectDesign nor Language. ReadJson deserializes the token as double? so a JSON
 * null stays null; WriteJson writes null for a null value and otherwise the unboxed number.
 */
using Newtonsoft.Json;
using System;

namespace PE.Model.Entities.Baseplate.Display.Converters
{
    public class NumberDoubleConverter : Converter
    {
        public override bool CanConvert(Type objectType)
        {
            return ((objectType == typeof(double)) || (objectType == typeof(double?)));
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (serializer == null)
            {
                throw new ArgumentNullException("serializer");
            }
            return serializer.Deserialize<double?>(reader);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
                // A nullable double that has a value boxes to a plain double, so this unboxing
                // cast covers both types CanConvert accepts.
                double num = (double)value;
                writer.WriteValue(num);
            }
        }
    }
}
