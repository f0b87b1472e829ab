/*
 * Computes which Advance Steel object guids go along with a delete of the given objects.
 * GetExtendedClosureFor opens each input object that exists in the steel model and hands it to the
 * FilerObject overload. That overload adds the object's guid when the Revit link maps it to a
 * Revit element, and for user joints it also pulls in their user-defined point drivers. All
 * additions go into one shared set, so duplicates collapse.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.ConstructionTypes;
using Autodesk.AdvanceSteel.CADLink.Database;
using Autodesk.AdvanceSteel.Modelling;

#pragma warning disable 0168  // variable declared but not used.
#pragma warning disable 0219  // variable assigned but not used.
#pragma warning disable 4014

namespace RvtDwgAddon
{
    class RvtDeleteClosure : ISteelElementsClosure
    {
        #region ISteelElementsClosure Members

        public void ExtendFor(Autodesk.AdvanceSteel.Modelling.Connector shearStud, RvtExtLink rel, ClosureChangeType ct, HashSet<System.Guid> ids)
        {
        }

        public void ExtendFor(FeatureObject feat, RvtExtLink rel, ClosureChangeType ct, HashSet<System.Guid> ids)
        {
        }

        public void ExtendFor(WeldPattern weld, RvtExtLink rel, ClosureChangeType ct, HashSet<System.Guid> ids)
        {
        }

        public void ExtendFor(AtomicElement atom, RvtExtLink rel, ClosureChangeType ct, HashSet<System.Guid> ids)
        {
        }


        public void ExtendFor(ScrewBoltPattern bolt, RvtExtLink rel, ClosureChangeType ct, HashSet<System.Guid> ids)
        {
        }


        public void ExtendFor(ActiveConstructionElement ace, RvtExtLink rel, ClosureChangeType ct, HashSet<System.Guid> ids)
        {
        }

        public virtual void ExtendForConnectionAboutToBeCreated(Autodesk.Revit.DB.Document doc, IEnumerable<System.Guid> inputObjects, RvtExtLink rel, HashSet<System.Guid> ids)
        {

        }

        /// <summary>
        /// Drivers that are UserDefinedPoint objects are added whether or not they are linked to
        /// Revit; other driver types, and ids that fail to open, are skipped.
        /// </summary>
        public void ExtendFor(Autodesk.Revit.DB.Document doc, AutoConstructionObject joint, RvtExtLink rel, ClosureChangeType ct, HashSet<System.Guid> ids)
        {
            //in joint we can have UserPoints that are not child od parent joint and becouse of this are not delete on delete of joint. In Advance we have plane that manage this situation during delete.
            foreach (ObjectId driverId in joint.Drivers)
            {
                var driver = DatabaseManager.Open(driverId);
                if (driver != null)
                {
                    if (driver is UserDefinedPoint)
                    {
                        ids.Add(driver.GetUniqueId());
                    }
                }
            }
        }
        public void ExtendFor(Autodesk.Revit.DB.Document doc, FilerObject fo, RvtExtLink rel, ClosureChangeType ct, HashSet<System.Guid> ids)
        {
            // Objects with no Revit counterpart get InvalidElementId and are not added themselves,
            // but a user joint still contributes its points below.
            Autodesk.Revit.DB.ElementId relId = rel.GetRevitId(fo.GetUniqueId());
            if (Autodesk.Revit.DB.ElementId.InvalidElementId != relId)
                ids.Add(fo.GetUniqueId());

            UserAutoConstructionObject userJoint = fo as UserAutoConstructionObject;
            if (userJoint != null)
            {
                ExtendFor(doc, userJoint, rel, ct, ids);
            }
        }

        /// <summary>
        /// Returns an empty set when the document has no steel attachments. Input ids that are not
        /// in the steel model, or that fail to open, contribute nothing. Each lookup builds an
        /// external id from the input guid and the attachment's model id.
        /// </summary>
        public HashSet<System.Guid> GetExtendedClosureFor(Autodesk.Revit.DB.Document doc, ISet<System.Guid> inputElements, ClosureChangeType ct)
        {
            var closure = new HashSet<System.Guid>();

            SteelAttDocument att = SteelModelManager.Instance.GetAttachments(doc);
            if (att == null)
                return closure;

            // Objects are opened inside a read-only fabrication transaction that spans the whole
            // loop.
            using (new FabricationReadOnlyTransaction(doc))
            {
                foreach (System.Guid id in inputElements)
                {
                    if (SteelModelManager.Instance.ObjectExists(doc, id))
                    {
                        var extId = new ExtObjectId() { ExtId = id, ModelId = att.ExtModelId };
                        var fo = SteelModelManager.Instance.GetASObject(doc, extId);
                        if (fo != null)
                        {
                            ExtendFor(doc, fo, att.RevitLink, ct, closure);
                        }
                    }
                }
            }

            return closure;
        }

        #endregion
    }
}
