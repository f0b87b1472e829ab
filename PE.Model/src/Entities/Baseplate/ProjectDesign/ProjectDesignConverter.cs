/*
 * JSON input declared as ProjectDesignBaseEntity is turned into a concrete subclass chosen from
 * its integer ProjectDesignType field. Writing is left to the default serializer.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PE.Model.Entities.Baseplate.ProjectDesign.Enums;

namespace PE.Model.Entities.Baseplate.ProjectDesign
{
    public class ProjectDesignConverter : JsonConverter
    {
        /// <summary>
        /// The empty constructor never assigns this field, so CanWrite reports false and Json.NET
        /// does not route serialization through WriteJson.
        /// </summary>
        readonly bool _canWrite;

        public override bool CanWrite
        {
            get
            {
                return _canWrite;
            }
        }

        public ProjectDesignConverter()
        {
        }

        public override bool CanConvert(Type objectType)
        {
            // Only an exact type match is accepted. A request for a derived type such as
            // ProjectDesignConcreteEntity bypasses this converter.
            return objectType == typeof(ProjectDesignBaseEntity);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (serializer == null)
                throw new ArgumentNullException("serializer");

            var jsonObject = JToken.ReadFrom(reader);
            // A JSON null yields a null result rather than an exception.
            if (jsonObject == null || jsonObject.Type == JTokenType.Null)
                return null;

            if (!(jsonObject is JObject))
                throw new InvalidOperationException("JSON object unavailable");
            
            // The JObject indexer lookup is case-sensitive. A missing field throws.
            var designTypeToken = ((JObject)jsonObject)[nameof(ProjectDesignBaseEntity.ProjectDesignType)];
            if (designTypeToken == null)
                throw new InvalidOperationException("JSON object unavailable");

            var designType = designTypeToken.Value<int>();
            
            if (!Enum.IsDefined(typeof(DesignType), designType))
                throw new InvalidOperationException("JSON object unavailable");
            
            if (designType == (int)DesignType.Concrete)
            {
                // ToObject is called without the supplied serializer, so a default JsonSerializer
                // builds the result.
                return jsonObject.ToObject<ProjectDesignConcreteEntity>();
            }
            else
            {
                throw new InvalidOperationException("Converter not resolving this project design");
            }
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new InvalidOperationException("Use default serialization.");
        }
    }
}
