/*
 * Finds extensible-storage data tied to a structural connection. GetConnectionGuid follows the
 * handler to its type element and returns that type's ConnectionGuid. It returns Guid.Empty on
 * null inputs, an invalid type id or a missing type. FindSchema uses that GUID to pick the
 * matching schema from those currently loaded, and returns null when there is none.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using System;
using System.Linq;
using Autodesk.Revit.DB.Structure;

namespace Revit.Plugin.RevitUtils
{
    public class Storage
    {
        public Storage() { }
        static internal Schema FindSchema(Document document, StructuralConnectionHandler connectionElement) {
            Schema schemaReturn = null;
            Guid guidSchema = GetConnectionGuid(connectionElement, document);
            // An empty GUID means no connection type was found, so no schema search is made and
            // null is returned.
            if (guidSchema != Guid.Empty) {
                // Schema.ListSchemas covers the schemas loaded in memory, so a schema not yet
                // loaded in this session is not found.
                schemaReturn = Schema.ListSchemas().Where(x => x.GUID == guidSchema).FirstOrDefault();
            }
            return schemaReturn;
        }

        static internal Entity ReadConnectionEntities(Document document, StructuralConnectionHandler connectionHandler) {
            FilteredElementCollector filteredStorageElement = new FilteredElementCollector(document);
            FilteredElementCollector filteredCollector = filteredStorageElement.OfClass(typeof(DataStorage));
            Schema.ListSchemas();
            foreach (DataStorage storageElement in filteredCollector) {
                storageElement.GetEntitySchemaGuids();
                foreach (Guid guid in storageElement.GetEntitySchemaGuids()) {
                    Schema existingSchema = Schema.Lookup(guid);
                    storageElement.GetEntity(existingSchema);
                    existingSchema.ListFields();
                }
            }

            return null;
        }

        static internal Guid GetConnectionGuid(StructuralConnectionHandler connectionHandle, Document document) {
            if (connectionHandle == null || document == null) { 
                return Guid.Empty;
            }

            ElementId connTypeId = connectionHandle.GetTypeId();
            if (connTypeId == ElementId.InvalidElementId) {
                return Guid.Empty;
            }
            // The direct cast throws InvalidCastException if the id points to another element
            // type; null arises only when no element has that id.
            StructuralConnectionHandlerType structuralConnectionsType = (StructuralConnectionHandlerType)document.GetElement(connTypeId);
            if (structuralConnectionsType == null) { 
                return Guid.Empty;
            }
            structuralConnectionsType.ConnectionGuid.ToString();
            return structuralConnectionsType.ConnectionGuid;
        }
    }
}
