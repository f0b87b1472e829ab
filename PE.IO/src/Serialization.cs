/*
 * Converts saved data between files or strings and model objects: project designs are read from
 * XML with DataContractSerializer, and pattern mappings are written to and read from JSON with
 * Newtonsoft.Json. The three XML readers take the same data from a file path or from an in-memory
 * string. Each method builds its own serializer and settings, so no state is shared and calls can
 * come in any order.
 */
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;
using PE.Model.Common.Pattern;
using PE.Model.Entities.Baseplate.ProjectDesign;

using Newtonsoft.Json;

namespace PE.IO
{
    public class Serialization
    {
        public static ProjectDesignConcreteEntity Deserialize(string path)
        {
            DataContractSerializer ds = new DataContractSerializer(typeof(ProjectDesignConcreteEntity));
            // FileMode.Open needs the file to already exist, and the default quotas set the
            // reader's size limits.
            XmlDictionaryReader reader = XmlDictionaryReader.CreateTextReader(new FileStream(path, FileMode.Open), new XmlDictionaryReaderQuotas());
            ProjectDesignConcreteEntity result = (ProjectDesignConcreteEntity)ds.ReadObject(reader);
            reader.Close();
            return result;
        }
        public static ProjectDesignConcreteEntity DeserializeFromString(string xmlstring)
        {
            ProjectDesignConcreteEntity temp = null;
            DataContractSerializer ds = new DataContractSerializer(typeof(ProjectDesignConcreteEntity));
            // Both using blocks dispose their readers even when ReadObject throws.
            using (StringReader sr = new StringReader(xmlstring))
            {
                using (XmlReader reader = XmlReader.Create(sr))
                {
                    temp = (ProjectDesignConcreteEntity)ds.ReadObject(reader);
                }
            }
            return temp;
        }
        public static ProjectDesignConcreteEntity DeserializeFromStr(string xmlstring)
        {
            DataContractSerializer ds = new DataContractSerializer(typeof(ProjectDesignConcreteEntity));
            // The string is encoded to UTF-8 bytes, matching the encoding given to the reader on
            // the next line.
            using (System.IO.MemoryStream ms = new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(xmlstring)))
            {
                XmlDictionaryReader jsonReader = XmlDictionaryReader.CreateTextReader(ms, Encoding.UTF8, new XmlDictionaryReaderQuotas(), null);
                return (ProjectDesignConcreteEntity)ds.ReadObject(jsonReader);
            }
        }

        public static void WriteFile(PatternMappingHolder layoutMapping, string filename)
        {
            // Indented output puts each property on its own line, making the file easier to read
            // and compare.
            JsonSerializerSettings settings = new JsonSerializerSettings
            {
                Formatting = Newtonsoft.Json.Formatting.Indented
            };

            string file = JsonConvert.SerializeObject(layoutMapping, settings);

            // WriteAllText replaces any existing file with this name.
            File.WriteAllText(filename, file);
        }

        public static PatternMappingHolder OpenFile(string filename)
        {
            JsonSerializerSettings settings = new JsonSerializerSettings
            {
                Formatting = Newtonsoft.Json.Formatting.Indented
            };

            var rez = JsonConvert.DeserializeObject<PatternMappingHolder>(File.ReadAllText(filename), settings);
            return rez;
        }
    }
}
