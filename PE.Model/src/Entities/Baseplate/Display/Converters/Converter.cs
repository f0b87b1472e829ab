/*
 * Abstract Json.NET converter base that gives derived converters two settable slots, a
 * ProjectDesign entity and a CultureInfo Language. Nothing here reads them, so whoever creates a
 * derived converter must set them before serializing if that converter relies on them.
 */
using Newtonsoft.Json;
using PE.Model.Entities.Baseplate.ProjectDesign;
using System.Globalization;

namespace PE.Model.Entities.Baseplate.Display.Converters
{
    public abstract class Converter : JsonConverter
    {
        ProjectDesignBaseEntity _projectDesign;
        CultureInfo _language;

        protected Converter()
        {
        }

        public ProjectDesignBaseEntity ProjectDesign
        {
            get
            {
                return _projectDesign;
            }
            set
            {
                _projectDesign = value;
            }
        }

        public CultureInfo Language
        {
            get
            {
                return _language;
            }
            set
            {
                _language = value;
            }
        }
    }
}
