/*
 * Writes and reads the flat byte layouts used for transforms, points, parameter values and filers,
 * moves steel model files to and from byte arrays checked by an MD5 hash, and looks up steel
 * objects and their Revit counterparts through the document's attachments. Every SaveTo writes to
 * a MemoryStream, and its Deserialize partner reads the same byte array while advancing a shared
 * index, so values must be read back in the order they were written. The lookups go through
 * SteelModelManager.Instance.GetAttachments and return an empty result (null, -1, InvalidElementId
 * or false) when the document has no attachments or no Revit link. Reads of steel objects are
 * wrapped in a FabricationReadOnlyTransaction.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;

using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.ConstructionTypes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Steel;
using Autodesk.Revit.DB.Structure;
using Point3d = Autodesk.AdvanceSteel.Geometry.Point3d;

namespace RvtDwgAddon.Utils
{
    /// <summary>
    /// Helpers shared by the steel model code: the byte layouts of the values a change or task
    /// carries, the model data stored in the Revit document, and lookups over the steel objects.
    /// </summary>
    internal static class SteelModelUtilities
    {
        /// <summary>
        /// These numbers are written into the data as kind tags, so changing one makes data already
        /// written read back as another kind; a tag of 0, or any unknown tag, reads back as null.
        /// </summary>
        private enum ParamValueKind { Null = 0, Integer = 1, Double = 2, String = 3, ElementId = 4 }
        /// <summary>
        /// Tags for filer items; any tag other than 1 or 2 is read back as a string.
        /// </summary>
        private enum FilerItemKind { Integer = 1, Double = 2, String = 3 }

        #region serialization

        /// <summary>
        /// Origin and the three basis vectors, 12 doubles.
        /// </summary>
        internal static void SaveTo(Transform trf, MemoryStream ms)
        {
            // Writes four XYZ values of three 8-byte doubles each, 96 bytes in all, in the order
            // origin, BasisX, BasisY, BasisZ.
            foreach (XYZ v in new[] { trf.Origin, trf.BasisX, trf.BasisY, trf.BasisZ })
                WriteXYZ(v, ms);
        }

        /// <summary>
        /// Reads the 96 bytes SaveTo wrote, in the same order, and leaves nIdx just past them.
        /// </summary>
        internal static Transform DeserializeTrf(byte[] buff, ref int nIdx)
        {
            // Starts from a new identity transform and then overwrites all four of its parts.
            Transform trf = Transform.Identity;
            trf.Origin = ReadXYZ(buff, ref nIdx);
            trf.BasisX = ReadXYZ(buff, ref nIdx);
            trf.BasisY = ReadXYZ(buff, ref nIdx);
            trf.BasisZ = ReadXYZ(buff, ref nIdx);
            return trf;
        }

        /// <summary>
        /// Three doubles, 24 bytes, in x, y, z order.
        /// </summary>
        internal static void SaveTo(Point3d pt, MemoryStream ms)
        {
            WriteDouble(pt.x, ms);
            WriteDouble(pt.y, ms);
            WriteDouble(pt.z, ms);
        }

        internal static Point3d DeserializePoint3d(byte[] buff, ref int nIdx)
        {
            double x = ReadDouble(buff, ref nIdx);
            double y = ReadDouble(buff, ref nIdx);
            double z = ReadDouble(buff, ref nIdx);
            return new Point3d(x, y, z);
        }

        /// <summary>
        /// A kind tag, then the value; a null value is written as the Null kind.
        /// </summary>
        internal static void SaveTo(ParameterValue value, MemoryStream ms)
        {
            // Written sizes: Integer and ElementId take 8 bytes (tag and int), Double takes 12,
            // String takes 8 plus its UTF-16 bytes, and Null takes only its 4-byte tag.
            if (value is IntegerParameterValue)
            {
                WriteInt((int)ParamValueKind.Integer, ms);
                WriteInt((value as IntegerParameterValue).Value, ms);
            }
            else if (value is DoubleParameterValue)
            {
                WriteInt((int)ParamValueKind.Double, ms);
                WriteDouble((value as DoubleParameterValue).Value, ms);
            }
            else if (value is StringParameterValue)
            {
                WriteInt((int)ParamValueKind.String, ms);
                WriteString((value as StringParameterValue).Value, ms);
            }
            else if (value is ElementIdParameterValue)
            {
                WriteInt((int)ParamValueKind.ElementId, ms);
                // An ElementId is stored as its IntegerValue in 4 bytes.
                WriteInt((value as ElementIdParameterValue).Value.IntegerValue, ms);
            }
            else
            {
                // Any other ParameterValue type, and null, falls through to here, so such a value
                // reads back as null.
                WriteInt((int)ParamValueKind.Null, ms);
            }
        }

        internal static ParameterValue DeserializeParamValue(byte[] buff, ref int nIdx)
        {
            // The tag decides how many bytes follow; for an unknown tag only the tag itself is
            // consumed.
            ParamValueKind kind = (ParamValueKind)ReadInt(buff, ref nIdx);
            switch (kind)
            {
                case ParamValueKind.Integer:
                    return new IntegerParameterValue(ReadInt(buff, ref nIdx));
                case ParamValueKind.Double:
                    return new DoubleParameterValue(ReadDouble(buff, ref nIdx));
                case ParamValueKind.String:
                    return new StringParameterValue(ReadString(buff, ref nIdx));
                case ParamValueKind.ElementId:
                    return new ElementIdParameterValue(new ElementId(ReadInt(buff, ref nIdx)));
                default:
                    return null;
            }
        }

        /// <summary>
        /// The byte count of the block, then the filer's version, item count and items (kind, name,
        /// value). A filer with no data is a four-byte zero, which DeserializeFiler reads as null.
        /// </summary>
        internal static void SaveTo(IFiler filer, MemoryStream ms)
        {
            // The items are written to a separate stream first, because their byte count has to be
            // written in front of them.
            MemoryStream block = new MemoryStream();
            Dictionary<string, object> items = filer.GetItems();
            WriteInt(filer.ReadVersion(), block);
            WriteInt(items.Count, block);
            foreach (var item in items)
            {
                // An int or a double keeps its type; any other value is stored as its
                // Convert.ToString text, so a bool, for example, reads back as a string.
                if (item.Value is int)
                {
                    WriteInt((int)FilerItemKind.Integer, block);
                    WriteString(item.Key, block);
                    WriteInt((int)item.Value, block);
                }
                else if (item.Value is double)
                {
                    WriteInt((int)FilerItemKind.Double, block);
                    WriteString(item.Key, block);
                    WriteDouble((double)item.Value, block);
                }
                else
                {
                    WriteInt((int)FilerItemKind.String, block);
                    WriteString(item.Key, block);
                    WriteString(Convert.ToString(item.Value), block);
                }
            }
            // The size counts only the block, not these 4 bytes. A filer with one int item named
            // "A" gives 4 (version) + 4 (count) + 4 (kind) + 4 + 2 (name) + 4 (value) = 22.
            WriteInt((int)block.Position, ms);
            // GetBuffer can return more bytes than were written, so only the bytes up to Position
            // are copied.
            ms.Write(block.GetBuffer(), 0, (int)block.Position);
        }

        internal static IFiler DeserializeFiler(byte[] buff, ref int nIdx)
        {
            int size = ReadInt(buff, ref nIdx);
            // A size of zero or less yields null, and nIdx is left just after the size field.
            if (size <= 0)
                return null;
            // The end of the block is computed from the size before any items are read.
            int end = nIdx + size;
            MemoryFiler filer = new MemoryFiler();
            filer.WriteVersion(ReadInt(buff, ref nIdx));
            int count = ReadInt(buff, ref nIdx);
            for (int i = 0; i < count; ++i)
            {
                FilerItemKind kind = (FilerItemKind)ReadInt(buff, ref nIdx);
                string name = ReadString(buff, ref nIdx);
                object value;
                if (kind == FilerItemKind.Integer)
                    value = ReadInt(buff, ref nIdx);
                else if (kind == FilerItemKind.Double)
                    value = ReadDouble(buff, ref nIdx);
                else
                    value = ReadString(buff, ref nIdx);
                // Each item is added under its saved name, keeping the value's type (int, double
                // or string).
                filer.WriteItem(value, name);
            }
            filer.ClearChanges();
            // The index is moved to the end recorded in the size field, so the caller's next read
            // starts right after the block.
            nIdx = end;
            return filer;
        }

        private static void WriteInt(int value, MemoryStream ms)
        {
            // BitConverter uses the machine's byte order; ReadInt reads it back the same way.
            ms.Write(BitConverter.GetBytes(value), 0, 4);
        }

        private static void WriteDouble(double value, MemoryStream ms)
        {
            ms.Write(BitConverter.GetBytes(value), 0, 8);
        }

        private static void WriteXYZ(XYZ v, MemoryStream ms)
        {
            WriteDouble(v.X, ms);
            WriteDouble(v.Y, ms);
            WriteDouble(v.Z, ms);
        }

        internal static void WriteString(string value, MemoryStream ms)
        {
            // Length prefix, then UTF-16 bytes: "AB" becomes 4 (the length) followed by 4 bytes. A
            // null string is written as empty and so reads back as empty, not null.
            byte[] bytes = Encoding.Unicode.GetBytes(value ?? string.Empty);
            WriteInt(bytes.Length, ms);
            ms.Write(bytes, 0, bytes.Length);
        }

        private static int ReadInt(byte[] buff, ref int nIdx)
        {
            // Reads 4 bytes at nIdx and moves the index past them; every Read helper advances nIdx
            // in this way.
            int value = BitConverter.ToInt32(buff, nIdx);
            nIdx += 4;
            return value;
        }

        private static double ReadDouble(byte[] buff, ref int nIdx)
        {
            double value = BitConverter.ToDouble(buff, nIdx);
            nIdx += 8;
            return value;
        }

        private static XYZ ReadXYZ(byte[] buff, ref int nIdx)
        {
            double x = ReadDouble(buff, ref nIdx);
            double y = ReadDouble(buff, ref nIdx);
            double z = ReadDouble(buff, ref nIdx);
            return new XYZ(x, y, z);
        }

        internal static string ReadString(byte[] buff, ref int nIdx)
        {
            int length = ReadInt(buff, ref nIdx);
            // The length is a count of bytes, not characters, matching WriteString.
            string value = Encoding.Unicode.GetString(buff, nIdx, length);
            nIdx += length;
            return value;
        }

        #endregion

        #region model data

        /// <summary>
        /// The hash of a file's content (MD5, as a Guid); Guid.Empty when the file cannot be read.
        /// </summary>
        internal static Guid GetLocalFileHash(string strFullFilePath)
        {
            // Only IOException is caught here, and a missing file is answered before anything is
            // opened.
            try
            {
                if (!File.Exists(strFullFilePath))
                    return Guid.Empty;
                using (MD5 md5 = MD5.Create())
                using (FileStream fs = File.OpenRead(strFullFilePath))
                {
                    // An MD5 hash is 16 bytes, which is exactly the size the Guid constructor
                    // takes.
                    return new Guid(md5.ComputeHash(fs));
                }
            }
            catch (IOException)
            {
                return Guid.Empty;
            }
        }

        /// <summary>
        /// Reads a saved model file to store in the Revit document: its bytes and their hash.
        /// </summary>
        internal static bool GetModelDataFromFile(string strFullFilePath, out byte[] modelData, out Guid dataHash)
        {
            // The out values are set first so that they already hold null and Guid.Empty on the
            // failure path.
            modelData = null;
            dataHash = Guid.Empty;
            try
            {
                modelData = File.ReadAllBytes(strFullFilePath);
                // The hash is computed by reading the file a second time, not from the bytes
                // already in modelData.
                dataHash = GetLocalFileHash(strFullFilePath);
                return true;
            }
            catch (Exception ex)
            {
                SCAssert.Assert(false, "Revit model extension error: cannot read model data: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Writes model data kept in the Revit document back to a file, and checks that the file
        /// hashes as the document says.
        /// </summary>
        internal static bool RestoreModelFromData(byte[] modelData, Guid dataHash, string strFullFilePath)
        {
            try
            {
                // Creates the target folder when the path names one, so the write below does not
                // fail on a missing directory.
                string folder = Path.GetDirectoryName(strFullFilePath);
                if (!string.IsNullOrEmpty(folder))
                    Directory.CreateDirectory(folder);
                File.WriteAllBytes(strFullFilePath, modelData);
                // Returns true only when the file just written hashes to the stored value.
                return GetLocalFileHash(strFullFilePath) == dataHash;
            }
            catch (Exception ex)
            {
                SCAssert.Assert(false, "Revit model extension error: cannot restore model data: " + ex.Message);
                return false;
            }
        }

        #endregion

        #region steel objects

        /// <summary>
        /// A subelement is a feature (or an object driven by a passive construction object) that
        /// hangs on another steel object; attachUid is the uid of that main object.
        /// </summary>
        internal static bool IsSubelement(FilerObject fo, out Guid attachUid)
        {
            attachUid = Guid.Empty;
            // The driver is found first; fo counts as a subelement only when that driver is a
            // different object.
            FilerObject driver = GetIndependentDriver(fo);
            if (driver != null && driver != fo)
                attachUid = driver.GetUniqueId();
            return attachUid != Guid.Empty;
        }

        /// <summary>
        /// The object that drives fo and is driven by nothing: climbs the driving passive objects
        /// and the owners of features. Null when nothing drives fo.
        /// </summary>
        internal static FilerObject GetIndependentDriver(FilerObject fo)
        {
            // Anything that is not a ConstructionElement has no driver and yields null.
            ConstructionElement ce = fo as ConstructionElement;
            ConstructionElement driver = null;
            while (ce != null)
            {
                ConstructionElement next = null;
                // A driving passive object takes precedence over a feature's owner. For example, a
                // feature owned by beam B, where B is driven by passive object P, climbs to B and
                // then to P and returns P.
                if (ce.HasDrivingPassiveConstructionObject)
                    next = ce.DrivingPassiveConstructionObject;
                else if (ce is FeatureObject)
                    next = (ce as FeatureObject).GetOwner() as ConstructionElement;
                // The climb stops when there is no next object, or when an object names itself as
                // its driver.
                if (next == null || next == ce)
                    break;
                driver = next;
                ce = next;
            }
            return driver;
        }

        /// <summary>
        /// The Revit element of the main element a steel subelement belongs to.
        /// </summary>
        internal static ElementId GetParentForSubelement(Document doc, Guid uid)
        {
            // Maps the subelement to its main element through SubelementsInfo, then maps that main
            // element to its Revit id through the link.
            SteelAttDocument att = SteelModelManager.Instance.GetAttachments(doc);
            if (att == null || att.RevitLink == null)
                return ElementId.InvalidElementId;
            Guid main = att.SubelementsInfo.GetMainElement(uid);
            if (main == Guid.Empty)
                return ElementId.InvalidElementId;
            return att.RevitLink.GetRevitId(main);
        }

        /// <summary>
        /// The code-check status of the steel joint behind a Revit connection; -1 without a joint.
        /// </summary>
        internal static int GetASCodeCheckStatus(Document doc, ElementId connectionId)
        {
            // Stays -1 when there are no attachments, no link, or when the handle does not resolve
            // to a UserAutoConstructionObject.
            int status = -1;
            SteelAttDocument att = SteelModelManager.Instance.GetAttachments(doc);
            if (att != null && att.RevitLink != null)
            {
                using (new FabricationReadOnlyTransaction(doc))
                {
                    UserAutoConstructionObject joint =
                        FilerObject.GetFilerObjectByHandle(att.RevitLink.GetExtHandle(connectionId)) as UserAutoConstructionObject;
                    if (joint != null)
                        status = (int)joint.CheckStatus;
                }
            }
            return status;
        }

        internal static bool IsAnyTaskInProgress(Document doc, bool bIncludeRevitChanges)
        {
            SteelAttDocument att = SteelModelManager.Instance.GetAttachments(doc);
            if (att == null)
                return false;
            // Pending Revit changes count only when bIncludeRevitChanges is set and no task is
            // queued.
            bool inProgress = att.Tasks != null && att.Tasks.Any();
            if (!inProgress && bIncludeRevitChanges && att.RevitChanges != null)
                inProgress = att.RevitChanges.Any();
            return inProgress;
        }

        /// <summary>
        /// Beam changes reach the steel model through the delayed tasks only when the add-in runs
        /// them (the settings' delayed-calculation switch).
        /// </summary>
        internal static bool IsAsyncChangesPropagationEnabled
        {
            get { return SteelDwgSettingsManager.Instance.UsingOutOfProcessMechanismForDelayedCalculation; }
        }

        /// <summary>
        /// Stores the parameters of the connection's steel joint in its Revit type.
        /// </summary>
        internal static void SaveParametersToType(Document doc, StructuralConnectionHandler connection)
        {
            SteelAttDocument att = SteelModelManager.Instance.GetAttachments(doc);
            // Returns without writing anything when there are no attachments, no link, no
            // connection type, or the joint does not produce a filer.
            StructuralConnectionHandlerType type = doc.GetElement(connection.GetTypeId()) as StructuralConnectionHandlerType;
            if (att == null || att.RevitLink == null || type == null)
                return;
            using (new FabricationReadOnlyTransaction(doc))
            {
                UserAutoConstructionObject joint =
                    FilerObject.GetFilerObjectByHandle(att.RevitLink.GetExtHandle(connection.Id)) as UserAutoConstructionObject;
                IFiler filer = joint != null ? joint.Save() : null;
                if (filer == null)
                    return;
                MemoryStream ms = new MemoryStream();
                // Serialized with the filer layout above, size prefix included.
                SaveTo(filer, ms);
                byte[] bytes = ms.ToArray();
                // The bytes are copied to unmanaged memory for the call and freed when the using
                // block ends, after SetDetailedParameters has returned.
                using (MarshalBufferManager buffer = new MarshalBufferManager(bytes))
                {
                    type.SetDetailedParameters(buffer.Buffer, buffer.BufferSize);
                }
            }
        }

        /// <summary>
        /// The connection type of the named palette entry, created in the document when missing.
        /// </summary>
        internal static StructuralConnectionHandlerType LoadConnType(Document doc, string name)
        {
            // A name that is not in the palette's connection types yields null.
            PaletteItem item;
            if (!ConnectionTypesContainer.Instance.StructuralConnectionTypes.TryGetValue(name, out item))
                return null;
            // Finds an existing type by ConnectionGuid; a new one is created only when none
            // matches, and since creating an element changes the document, the caller needs an
            // open transaction.
            StructuralConnectionHandlerType type = new FilteredElementCollector(doc)
                .OfClass(typeof(StructuralConnectionHandlerType))
                .Cast<StructuralConnectionHandlerType>()
                .FirstOrDefault(t => t.ConnectionGuid.Equals(item.TypeId));
            if (type == null)
                type = StructuralConnectionHandlerType.Create(doc, item.Description, item.TypeId, item.Description, new ElementId(item.GetRvtCategory()));
            return type;
        }

        /// <summary>The Revit element of the main element the steel object with that handle is a subelement of; null when it is none's.</summary>
        internal static ElementId GetRvtSubelementFromASObjHandle(Document doc, string handle)
        {
            SteelAttDocument att = SteelModelManager.Instance.GetAttachments(doc);
            if (att == null || att.RevitLink == null)
                return null;
            // The handle is turned into a steel uid first and then into the parent's Revit id;
            // InvalidElementId is turned into null for the caller.
            ElementId parent = GetParentForSubelement(doc, att.RevitLink.GetExtUniqueId(handle));
            return parent == ElementId.InvalidElementId ? null : parent;
        }

        internal static IEnumerable<Solid> GetSolidsFromGeometryElem(GeometryElement geometryElement)
        {
            List<Solid> solids = new List<Solid>();
            if (geometryElement == null)
                return solids;
            foreach (GeometryObject obj in geometryElement)
            {
                // Solids with zero volume are skipped.
                Solid solid = obj as Solid;
                if (solid != null && solid.Volume > 0)
                    solids.Add(solid);
                GeometryInstance instance = obj as GeometryInstance;
                // Geometry instances are searched recursively through GetInstanceGeometry, which
                // gives their solids in the coordinates of the outer geometry.
                if (instance != null)
                    solids.AddRange(GetSolidsFromGeometryElem(instance.GetInstanceGeometry()));
            }
            return solids;
        }

        /// <summary>
        /// Runs the action inside a Revit transaction of that name: committed when the action
        /// reports success, rolled back otherwise (then onRolledBack runs).
        /// </summary>
        internal static bool StartAndCommit(Document doc, string transactionName, Func<bool> action, Action onRolledBack = null)
        {
            using (Autodesk.Revit.DB.Transaction trans = new Autodesk.Revit.DB.Transaction(doc, transactionName))
            {
                trans.Start();
                // The action runs inside the started transaction; its result alone decides between
                // Commit and RollBack.
                bool ok = action();
                if (ok)
                    trans.Commit();
                else
                {
                    trans.RollBack();
                    // Runs only after the rollback has finished, and never after a commit.
                    onRolledBack?.Invoke();
                }
                return ok;
            }
        }

        #endregion

        internal static IEnumerable<T> GetAttributeOf<T>(MemberInfo member) where T : Attribute
        {
            // Looks only at attributes declared on the member itself, since inherit is false.
            return member.GetCustomAttributes(typeof(T), false).Cast<T>();
        }

        internal static T To<T>(object value) where T : class
        {
            // Returns null when value is null or is not a T.
            return value as T;
        }
    }
}
