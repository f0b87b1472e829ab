/*
 * Reads properties of steel-model objects and wraps each one in a ParameterValue keyed by a
 * parameter ID. The first construction scans this class's public methods by reflection. Each
 * method marked with a ParameterAttribute is stored in a static dictionary under the attribute's
 * Id cast to int, and all instances share that dictionary. GetValue resolves an ElementId to its
 * getter, invokes it on a fresh instance bound to the document, and returns the result, or null on
 * bad input or any exception. Each getter tests the object's runtime type, reads one property,
 * scales or converts it, and returns null for types it does not handle.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Linq;
using Autodesk.Revit.DB;
using RvtASGeomConversions;
using RvtDwgAddon.Utils;
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.ConstructionTypes;
using Autodesk.AdvanceSteel.Modelling;
using Autodesk.AdvanceSteel.Connection;
using static Autodesk.AdvanceSteel.Modeler.BodyContext;
using Autodesk.AdvanceSteel.Contours;
using System;
using Connector = Autodesk.AdvanceSteel.Modelling.Connector;
using Plate = Autodesk.AdvanceSteel.Modelling.Plate;

namespace RvtDwgAddon
{
    class SteelParameterGetter
    {
        // a dictionary containing mapping between parameter ID and method
        // invoked to obtain value stored in filer object
        static Dictionary<int, MethodInfo> _methods;
        /// <summary>
        /// Length display settings of the document passed to the constructor. It stays null when no
        /// document is given, and GetAnchorLength then falls back to its unformatted branch.
        /// </summary>
        Units _docUnits;
        /// <summary>
        /// Document passed to SteelModelManager.GetMaterialDensity by the weight getters. It may be
        /// null when the instance was built without a document.
        /// </summary>
        Document _doc;

        public SteelParameterGetter(Document doc)
        {
            // Lazy one-time setup. Only the null check guards it, so every later instance reuses
            // the map built by the first constructor call.
            if (_methods == null)
            {
                SetupMethodsDictionary();
            }
            _doc = doc;
            // A null document is accepted, because SetupMethodsDictionary itself constructs an
            // instance with null. In that case _docUnits is left null.
            if (_doc != null)
            {
                _docUnits = doc.GetUnits();
            }
        }

        /// <summary>
        /// Builds the ID-to-getter map from ParameterAttribute markers. Adding a parameter
        /// therefore only needs a public method with the attribute and a single FilerObject
        /// argument, since GetValue invokes every entry with exactly one such argument.
        /// </summary>
        static void SetupMethodsDictionary()
        {
            // The dictionary is assigned before the constructor call below runs. That constructor
            // therefore sees a non-null map and does not re-enter this method.
            _methods = new Dictionary<int, MethodInfo>();

            SteelParameterGetter instance = new SteelParameterGetter(null);

            // GetMethods with no binding flags returns public instance and static methods,
            // inherited ones included. Private methods and methods without the attribute never
            // enter the map.
            MethodInfo[] methodInfos = typeof(SteelParameterGetter).GetMethods();
            if (methodInfos != null)
            {
                foreach (var methodInfo in methodInfos)
                {
                    // GetAttributeOf is asked for ParameterAttribute on each method. A null or
                    // empty result means the method is skipped.
                    var pAttrs = SteelModelUtilities.GetAttributeOf<ParameterAttribute>(methodInfo);
                    if (pAttrs != null && pAttrs.Any())
                    {
                        // Only the first attribute's Id is used. The indexer overwrites instead of
                        // throwing, so if two methods carry the same Id, the one reached later in
                        // the GetMethods order is the one kept.
                        int parId = (int)pAttrs.First().Id;
                        _methods[parId] = methodInfo;
                    }
                }
            }
        }

        /// <summary>
        /// Entry point for callers. It resolves paramId.IntegerValue to a getter and runs that
        /// getter against filerObject. The result is null for a null object, a null or invalid Id,
        /// an Id with no mapped getter, an object type the getter does not handle, or any exception
        /// along the way.
        /// </summary>
        public static ParameterValue GetValue(FilerObject filerObject, ElementId paramId, Document doc)
        {
            // These guards return before any instance is created. A bad ElementId therefore never
            // reaches the dictionary lookup.
            if (filerObject == null ||
                paramId == null || paramId == ElementId.InvalidElementId)
            {
                return null;
            }
            try
            {
                // A new instance is built per call so that the getters see this call's document
                // and its units. Once this constructor returns, the shared map is guaranteed to be
                // built.
                SteelParameterGetter pg = new SteelParameterGetter(doc);
                // The dictionary indexer throws KeyNotFoundException for an unmapped Id. The catch
                // below turns that into an assertion failure and a null return rather than an
                // exception for the caller.
                MethodInfo mi = _methods[paramId.IntegerValue];
                if (mi != null)
                {
                    // Invoke passes filerObject as the only argument. The getter's own type checks
                    // then decide whether a value or null comes back before the result goes
                    // through SteelModelUtilities.To.
                    return SteelModelUtilities.To<ParameterValue>(mi.Invoke(pg, new object[] { filerObject }));
                }
            }
            catch (Exception e)
            {
                // An exception raised inside a getter reaches this catch wrapped in
                // TargetInvocationException by reflection. The asserted text is therefore the
                // wrapper's message, not the inner exception's.
                SCAssert.Assert(false, e.Message);
            }
            // Reached after an assertion, or when the stored MethodInfo is null.
            return null;
        }

        //------------------------------------------------------------------------
        #region GetValue Methods
        [Parameter((BuiltInParameter)(-1155003))]
        public ParameterValue GetPlateThickness(FilerObject fo)
        {
            // Any object that is not a Plate, null included, yields null, which GetValue passes
            // straight back. Thickness is scaled with GeometryConversion.ScaleToFeet before
            // wrapping, like most lengths read in this region.
            if (fo == null || !(fo is Plate))
            {
                return null;
            }
            return new DoubleParameterValue(GeometryConversion.ScaleToFeet((fo as Plate).Thickness));
        }

        [Parameter((BuiltInParameter)(-1155136))]
        public ParameterValue GetPlateType(FilerObject fo)
        {
            if (fo == null || !(fo is Plate))
                return null;

            int outPopCount;
            // GetName also reports a count through its out parameter. That count is discarded
            // here, and only the name string is stored.
            string name = (fo as Plate).GetName(out outPopCount);
            return new StringParameterValue(name);
        }

        [Parameter((BuiltInParameter)(-1155137))]
        public ParameterValue GetPlateLength(FilerObject fo)
        {
            if (fo == null || !(fo is Plate))
                return null;

            // Length and Width, read below, use the same linear scaling as Thickness.
            return new DoubleParameterValue(GeometryConversion.ScaleToFeet((fo as Plate).Length));
        }

        [Parameter((BuiltInParameter)(-1155138))]
        public ParameterValue GetPlateWidth(FilerObject fo)
        {
            if (fo == null || !(fo is Plate))
                return null;

            return new DoubleParameterValue(GeometryConversion.ScaleToFeet((fo as Plate).Width));
        }

        [Parameter((BuiltInParameter)(-1155139))]
        public ParameterValue GetPlateArea(FilerObject fo)
        {
            if (fo == null || !(fo is Plate))
                return null;

            // Area goes through ScaleToFeetsSquared rather than the linear scaler. The next
            // getter's volume goes through ScaleToCubicFeet, so each quantity uses the scaler
            // matching its dimension.
            return new DoubleParameterValue(GeometryConversion.ScaleToFeetsSquared((fo as Plate).GetArea()));
        }

        [Parameter((BuiltInParameter)(-1155140))]
        public ParameterValue GetPlateVolume(FilerObject fo)
        {
            if (fo == null || !(fo is Plate))
                return null;

            return new DoubleParameterValue(GeometryConversion.ScaleToCubicFeet((fo as Plate).Volume));
        }

        [Parameter((BuiltInParameter)(-1155141))]
        public ParameterValue GetPlateWeight(FilerObject fo)
        {
            if (fo == null || !(fo is Plate))
                return null;

            Plate al = fo as Plate;
            // The density from GetMaterialDensity is read back as kg/m³ and multiplied by 1e-9,
            // because one cubic metre holds 1e9 cubic millimetres. For example, 7850 kg/m³ becomes
            // 7.85e-6 kg/mm³. GetStandardWeight receives that density with first argument 1, and
            // its result is stored as kilograms converted to internal units.
            double standardWeight = al.GetStandardWeight(1, UnitUtils.ConvertFromInternalUnits(SteelModelManager.GetMaterialDensity(al, _doc), DisplayUnitType.DUT_KILOGRAMS_PER_CUBIC_METER) * 1e-9);
            ParameterValue pv =
                new DoubleParameterValue(UnitUtils.ConvertToInternalUnits(standardWeight, DisplayUnitType.DUT_KILOGRAMS_MASS));
            return pv;
        }

        [Parameter((BuiltInParameter)(-1155142))]
        public ParameterValue GetPlateExactWeight(FilerObject fo)
        {
            if (fo == null || !(fo is Plate))
                return null;

            Plate al = fo as Plate;
            // Same computation as GetPlateWeight except for GetStandardWeight's first argument,
            // which is 2. Any change to the density conversion should be made in all four weight
            // getters.
            double standardWeight = al.GetStandardWeight(2, UnitUtils.ConvertFromInternalUnits(SteelModelManager.GetMaterialDensity(al, _doc), DisplayUnitType.DUT_KILOGRAMS_PER_CUBIC_METER) * 1e-9);
            ParameterValue pv =
                new DoubleParameterValue(UnitUtils.ConvertToInternalUnits(standardWeight, DisplayUnitType.DUT_KILOGRAMS_MASS));
            return pv;
        }

        /// <summary>
        /// Beam counterpart of GetPlateWeight. It uses the same 1e-9 density scaling, the same
        /// kilogram conversion and first argument 1.
        /// </summary>
        [Parameter((BuiltInParameter)(-1155124))]
        public ParameterValue GetElemWeight(FilerObject fo)
        {
            if (fo == null || !(fo is Beam))
                return null;

            Beam al = fo as Beam;
            double standardWeight = al.GetStandardWeight(1, UnitUtils.ConvertFromInternalUnits(SteelModelManager.GetMaterialDensity(al, _doc), DisplayUnitType.DUT_KILOGRAMS_PER_CUBIC_METER) * 1e-9);
            ParameterValue pv =
                new DoubleParameterValue(UnitUtils.ConvertToInternalUnits(standardWeight, DisplayUnitType.DUT_KILOGRAMS_MASS));
            return pv;
        }

        /// <summary>
        /// Beam counterpart of GetPlateExactWeight, with first argument 2 and otherwise identical
        /// steps.
        /// </summary>
        [Parameter((BuiltInParameter)(-1155127))]
        public ParameterValue GetElemExactWeight(FilerObject fo)
        {
            if (fo == null || !(fo is Beam))
                return null;

            Beam al = fo as Beam;
            double standardWeight = al.GetStandardWeight(2, UnitUtils.ConvertFromInternalUnits(SteelModelManager.GetMaterialDensity(al, _doc), DisplayUnitType.DUT_KILOGRAMS_PER_CUBIC_METER) * 1e-9);
            ParameterValue pv =
                new DoubleParameterValue(UnitUtils.ConvertToInternalUnits(standardWeight, DisplayUnitType.DUT_KILOGRAMS_MASS));
            return pv;
        }

        [Parameter((BuiltInParameter)(-1155143))]
        public ParameterValue GetPlatePaintArea(FilerObject fo)
        {
            if (fo == null || !(fo is Plate))
                return null;

            Plate plate = fo as Plate;
            // The paint area uses the squared scaling, as the plate area does.
            ParameterValue pv =
                new DoubleParameterValue(GeometryConversion.ScaleToFeetsSquared(plate.GetPaintArea()));
            return pv;
        }

        [Parameter((BuiltInParameter)(-1155144))]
        public ParameterValue GetPlateJustification(FilerObject fo)
        {
            if (fo == null || !(fo is Plate))
                return null;

            Plate plate = fo as Plate;
            // Portioning is cast to double, so the enum's numeric value is stored and not its
            // name.
            ParameterValue pv =
                new DoubleParameterValue((double)plate.Portioning);
            return pv;
        }

        [Parameter((BuiltInParameter)(-1155009))]
        public ParameterValue GetCoating(FilerObject fo)
        {
            // The only check is for AtomicElement, so any object of that type resolves here. Its
            // Coating string is passed through unchanged.
            if (fo == null || !(fo is AtomicElement))
                return null;

            return new StringParameterValue((fo as AtomicElement).Coating);
        }

        [Parameter((BuiltInParameter)(-1155018))]
        public ParameterValue GetBoltCoating(FilerObject fo)
        {
            if (fo == null)
                return null;

            // Connector and ScrewBoltPattern both expose Coating. Any other type returns null
            // before the final line, so the empty default is always replaced when a value is
            // returned.
            string coating = string.Empty;
            if (fo is Connector)
            {
                coating = (fo as Connector).Coating;
            }
            else if (fo is ScrewBoltPattern)
            {
                coating = (fo as ScrewBoltPattern).Coating;
            }
            else
            {
                return null;
            }

            // An empty Coating on the object still produces a StringParameterValue, not null.
            return new StringParameterValue(coating);
        }

        [Parameter((BuiltInParameter)(-1001384))]
        public ParameterValue GetFrameCutLength(FilerObject fo)
        {
            if (fo == null || !(fo is Beam))
                return null;

            // GetLength is asked for the kCutRef body context, and the result is scaled like the
            // other lengths.
            double length = (fo as Beam).GetLength(eBodyContext.kCutRef);

            ParameterValue pv =
                new DoubleParameterValue(GeometryConversion.ScaleToFeet(length));
            return pv;
        }

        /// <summary>
        /// Same body as GetFrameCutLength, registered under a different parameter ID. Both IDs
        /// report the same kCutRef length of a Beam.
        /// </summary>
        [Parameter((BuiltInParameter)(-1155128))]
        public ParameterValue GetColumnCutLength(FilerObject fo)
        {
            if (fo == null || !(fo is Beam))
                return null;

            double length = (fo as Beam).GetLength(eBodyContext.kCutRef);

            ParameterValue pv =
                new DoubleParameterValue(GeometryConversion.ScaleToFeet(length));
            return pv;
        }

        [Parameter((BuiltInParameter)(-1155125))]
        public ParameterValue GetFramePaintArea(FilerObject fo)
        {
            if (fo == null || !(fo is Beam))
                return null;

            // The local holds the paint area from GetPaintArea, which is why the squared scaler
            // follows.
            double length = (fo as Beam).GetPaintArea();

            ParameterValue pv =
                new DoubleParameterValue(GeometryConversion.ScaleToFeetsSquared(length));
            return pv;
        }

        [Parameter((BuiltInParameter)(-1012806))]
        public ParameterValue GetVolumeComputed(FilerObject fo)
        {
            if (fo == null || !(fo is Beam))
                return null;

            // Reads the same Beam.Volume that GetProfileVolume reports under another ID.
            double vol = (fo as Beam).Volume; ;

            // The volume is scaled with the cubic scaler.
            return new DoubleParameterValue(GeometryConversion.ScaleToCubicFeet(vol));
        }

        [Parameter((BuiltInParameter)(-1155092))]
        public ParameterValue GetIsConnectionOverrideType(FilerObject fo)
        {
            // Returns 1 for every input, null included, without inspecting fo. Any mapped object
            // therefore gets this value.
            return new IntegerParameterValue(1);
        }

        [Parameter((BuiltInParameter)(-1155146))]
        public ParameterValue GetProfileType(FilerObject fo)
        {
            if (fo == null || !(fo is Beam))
                return null;

            int outPopCount;
            // Beam version of GetPlateType. The out count from GetName is ignored.
            string name = (fo as Beam).GetName(out outPopCount);
            return new StringParameterValue(name);
        }

        [Parameter((BuiltInParameter)(-1155147))]
        public ParameterValue GetProfileLength(FilerObject fo)
        {
            if (fo == null || !(fo is Beam))
                return null;

            // SysLength is reported here, not the kCutRef length that the cut-length getters
            // return.
            return new DoubleParameterValue(GeometryConversion.ScaleToFeet((fo as Beam).SysLength));
        }

        [Parameter((BuiltInParameter)(-1155148))]
        public ParameterValue GetProfileVolume(FilerObject fo)
        {
            if (fo == null || !(fo is Beam))
                return null;

            return new DoubleParameterValue(GeometryConversion.ScaleToCubicFeet((fo as Beam).Volume));
        }

        [Parameter((BuiltInParameter)(-1155005))]
        public ParameterValue GetBoltStandard(FilerObject fo)
        {
            if (fo == null || !(fo is ScrewBoltPattern))
                return null;

            // The bolt getters below accept any ScrewBoltPattern. Strings such as Standard and
            // Grade are returned exactly as stored.
            return new StringParameterValue((fo as ScrewBoltPattern).Standard);
        }

        [Parameter((BuiltInParameter)(-1155006))]
        public ParameterValue GetBoltGrade(FilerObject fo)
        {
            if (fo == null || !(fo is ScrewBoltPattern))
                return null;

            return new StringParameterValue((fo as ScrewBoltPattern).Grade);
        }

        [Parameter((BuiltInParameter)(-1155008))]
        public ParameterValue GetBoltDiameter(FilerObject fo)
        {
            if (fo == null || !(fo is ScrewBoltPattern))
                return null;

            // InvariantCulture fixes the decimal separator. For example, 16.5 gives "16.5" even
            // under a locale that writes a comma. The diameter is stored as text and is not scaled
            // like the lengths.
            ParameterValue pv = new StringParameterValue(Convert.ToString((fo as ScrewBoltPattern).ScrewDiameter,
                System.Globalization.CultureInfo.InvariantCulture));
            return pv;
        }

        [Parameter((BuiltInParameter)(-1155007))]
        public ParameterValue GetBoltAssembly(FilerObject fo)
        {
            if (fo == null || !(fo is ScrewBoltPattern))
                return null;

            return new StringParameterValue((fo as ScrewBoltPattern).BoltAssembly);
        }

        /// <summary>
        /// From here on, some IDs come from STEEL named constants cast to BuiltInParameter instead
        /// of numeric literals. Both forms key the same map through the attribute's Id.
        /// </summary>
        [Parameter((BuiltInParameter)STEEL.SCREW_PAT_PLATE_LENGTH)]
        public ParameterValue GetBoltLength(FilerObject fo)
        {
            if (fo == null || !(fo is ScrewBoltPattern))
                return null;

            // ScrewLength is scaled like the other lengths. The anchor variant below formats it as
            // text instead.
            return new DoubleParameterValue(GeometryConversion.ScaleToFeet((fo as ScrewBoltPattern).ScrewLength));
        }

        [Parameter((BuiltInParameter)STEEL.SCREW_PAT_PLATE_CLAMP)]
        public ParameterValue GetBoltGripLength(FilerObject fo)
        {
            if (fo == null || !(fo is ScrewBoltPattern))
                return null;

            // BindingLength is reported as the grip length. BindingLengthAddition, in the next
            // getter, is reported as its increase, and both are scaled linearly.
            return new DoubleParameterValue(GeometryConversion.ScaleToFeet((fo as ScrewBoltPattern).BindingLength));
        }

        [Parameter((BuiltInParameter)STEEL.SCREW_PAT_PLATE_CLAMP_ADDITION)]
        public ParameterValue GetBoltGripLengthIncrease(FilerObject fo)
        {
            if (fo == null || !(fo is ScrewBoltPattern))
                return null;

            return new DoubleParameterValue(GeometryConversion.ScaleToFeet((fo as ScrewBoltPattern).BindingLengthAddition));
        }

        [Parameter((BuiltInParameter)STEEL.STEEL_FLG_IS_INVERTED_PARAM)]
        public ParameterValue GetBoltInverted(FilerObject fo)
        {
            if (fo == null || !(fo is ScrewBoltPattern))
                return null;

            // The chained cast goes through BoltPattern to read IsInverted. Convert.ToInt32 maps
            // true to 1 and false to 0.
            return new IntegerParameterValue(Convert.ToInt32((fo as ScrewBoltPattern as BoltPattern).IsInverted));
        }

        [Parameter((BuiltInParameter)STEEL.BOLT_PLATE_MAX_GAP_BREAK)]
        public ParameterValue GetBoltFinishCalculationAtGap(FilerObject fo)
        {
            if (fo == null || !(fo is ScrewBoltPattern))
                return null;

            // The flag is negated before conversion. IgnoreMaxGap false gives 1 and IgnoreMaxGap
            // true gives 0.
            return new IntegerParameterValue(Convert.ToInt32(!(fo as ScrewBoltPattern).IgnoreMaxGap));
        }

        [Parameter((BuiltInParameter)STEEL.BOLT_PAT_ASSEMBLY_LOCATION)]
        public ParameterValue GetBoltLocation(FilerObject fo)
        {
            if (fo == null || !(fo is ScrewBoltPattern))
                return null;

            ScrewBoltPattern sbp = fo as ScrewBoltPattern;
            // The AssemblyLocation enum is stored as its integer value.
            return new IntegerParameterValue((int)sbp.AssemblyLocation);
        }

        [Parameter((BuiltInParameter)(-1155135))]
        public ParameterValue GetBoltTotalWeight(FilerObject fo)
        {
            if (fo == null || !(fo is ScrewBoltPattern))
                return null;

            // GetWeight is divided by 1000 before it is taken as kilograms. A result of 2500
            // becomes 2.5 kg, which is then converted to internal mass units.
            double value = UnitUtils.ConvertToInternalUnits((fo as ScrewBoltPattern).GetWeight() / 1000, DisplayUnitType.DUT_KILOGRAMS_MASS);
            return new DoubleParameterValue((value));
        }

        [Parameter((BuiltInParameter)(-1155010))]
        public ParameterValue GetAnchorStandard(FilerObject fo)
        {
            if (fo == null || !(fo is AnchorPattern))
                return null;

            // The anchor getters cast through ScrewBoltPattern to read Standard, Grade,
            // ScrewDiameter, BoltAssembly and ScrewLength from an AnchorPattern.
            return new StringParameterValue((fo as AnchorPattern as ScrewBoltPattern).Standard);
        }

        [Parameter((BuiltInParameter)(-1155011))]
        public ParameterValue GetAnchorGrade(FilerObject fo)
        {
            if (fo == null || !(fo is AnchorPattern))
                return null;

            return new StringParameterValue((fo as AnchorPattern as ScrewBoltPattern).Grade);
        }

        [Parameter((BuiltInParameter)(-1155013))]
        public ParameterValue GetAnchorDiameter(FilerObject fo)
        {
            if (fo == null || !(fo is AnchorPattern))
                return null;

            // Formatted with InvariantCulture, as in GetBoltDiameter, so the text does not depend
            // on the machine's locale.
            ParameterValue pv = new StringParameterValue(Convert.ToString((fo as AnchorPattern as ScrewBoltPattern).ScrewDiameter,
                System.Globalization.CultureInfo.InvariantCulture));      

            return pv;
        }

        [Parameter((BuiltInParameter)(-1155012))]
        public ParameterValue GetAnchorAssembly(FilerObject fo)
        {
            if (fo == null || !(fo is AnchorPattern))
                return null;

            return new StringParameterValue((fo as AnchorPattern as ScrewBoltPattern).BoltAssembly);
        }   

        [Parameter((BuiltInParameter)(-1155017))]
        public ParameterValue GetAnchorLength(FilerObject fo)
        {
            if (fo == null || !(fo is AnchorPattern))
                return null;


            // the anchor length uses a special units formatting
            StringParameterValue pv = null;
            // With document units available, ScrewLength is treated as millimetres and converted
            // to internal units. It is then formatted with the document's length display settings,
            // so the stored string follows the project's unit choice.
            if (_docUnits != null)
            {
                double value = UnitUtils.ConvertToInternalUnits((fo as AnchorPattern as ScrewBoltPattern).ScrewLength, DisplayUnitType.DUT_MILLIMETERS);
                // UnitFormatUtils.Format is given the document Units, the length unit type and the
                // internal value. The two boolean arguments are false and true.
                pv = new StringParameterValue(UnitFormatUtils.Format(_docUnits, UnitType.UT_Length, value, false, true));
            }
            else
            {
                // Without a document, for example when GetValue is called with doc null, the raw
                // ScrewLength is written. It is unconverted and uses the current culture's
                // ToString.
                pv = new StringParameterValue((fo as AnchorPattern as ScrewBoltPattern).ScrewLength.ToString());
            }

            return pv;
        }

        [Parameter((BuiltInParameter)(-1155132))]
        public ParameterValue GetAnchorTotalWeight(FilerObject fo)
        {
            if (fo == null || !(fo is AnchorPattern))
                return null;

            // Same divide-by-1000 step as the bolt weight, read directly from
            // AnchorPattern.GetWeight.
            double value = UnitUtils.ConvertToInternalUnits((fo as AnchorPattern).GetWeight() / 1000, DisplayUnitType.DUT_KILOGRAMS_MASS);
            return new DoubleParameterValue((value));
        }

        [Parameter((BuiltInParameter)(-1155130))]
        public ParameterValue GetAnchorOrientation(FilerObject fo)
        {
            if (fo == null || !(fo is AnchorPattern))
                return null;

            // OrientationType is stored as its enum integer.
            return new IntegerParameterValue((int)(fo as AnchorPattern).OrientationType);
        }

        [Parameter((BuiltInParameter)(-1155014))]
        public ParameterValue GetShearStudStandard(FilerObject fo)
        {
            if (fo == null || !(fo is Connector))
                return null;

            return new StringParameterValue((fo as Connector).Standard);
        }

        [Parameter((BuiltInParameter)(-1155015))]
        public ParameterValue GetShearStudGrade(FilerObject fo)
        {
            if (fo == null || !(fo is Connector))
                return null;

            // The grade parameter is filled from Connector.Material.
            return new StringParameterValue((fo as Connector).Material);
        }

        [Parameter((BuiltInParameter)(-1155016))]
        public ParameterValue GetShearStudDiameter(FilerObject fo)
        {
            if (fo == null || !(fo is Connector))
                return null;

            // The connector diameter is stored as invariant-culture text, matching the bolt and
            // anchor diameters.
            ParameterValue pv = new StringParameterValue(Convert.ToString((fo as Connector).Diameter,
                System.Globalization.CultureInfo.InvariantCulture));

            return pv;
        }

        [Parameter((BuiltInParameter)(-1155019))]
        public ParameterValue GetShearStudLength(FilerObject fo)
        {
            if (fo == null || !(fo is Connector))
                return null;

            // Connector.Length is scaled linearly.
            return new DoubleParameterValue(GeometryConversion.ScaleToFeet((fo as Connector).Length));
        }

        [Parameter((BuiltInParameter)(-1155134))]
        public ParameterValue GetShearStudTotalWeight(FilerObject fo)
        {
            if (fo == null || !(fo is Connector))
                return null;

            Connector st = fo as Connector;
            // Same divide-by-1000 step as the bolt and anchor weights.
            double value = UnitUtils.ConvertToInternalUnits(st.GetWeight() / 1000, DisplayUnitType.DUT_KILOGRAMS_MASS);
            return new DoubleParameterValue(value);
        }

        /// <summary>
        /// The pattern getters try types in a fixed order, and the first match wins. Bolt and
        /// anchor patterns expose counts and distances directly, while hole features and connectors
        /// go through their Arranger. Any other type returns null.
        /// </summary>
        [Parameter((BuiltInParameter)(-1155051))]
        public ParameterValue GetElemPatternNumberOnX(FilerObject fo)
        {
            if (fo == null)
                return null;

            int count = 0;
            // CountableScrewBoltPattern is tested first. An object that also matches a later type
            // takes this branch.
            if (fo is CountableScrewBoltPattern)
            {
                count = (fo as CountableScrewBoltPattern).Nx;
            }
            else if (fo is AnchorPattern)
            {
                count = (fo as AnchorPattern).Nx;
            }
            else if (fo is ConnectionHoleFeature)
            {
                // For hole features the count comes from the Arranger object, not from the feature
                // itself.
                count = (fo as ConnectionHoleFeature).Arranger.Nx;
            }
            else if (fo is Connector)
            {
                count = (fo as Connector).Arranger.Nx;
            }
            else
            {
                return null;
            }

            return new IntegerParameterValue(count);
        }

        /// <summary>
        /// Mirrors GetElemPatternNumberOnX with Ny in every branch.
        /// </summary>
        [Parameter((BuiltInParameter)(-1155052))]
        public ParameterValue GetElemPatternNumberOnY(FilerObject fo)
        {
            if (fo == null)
                return null;

            int count = 0;
            if (fo is CountableScrewBoltPattern)
            {
                count = (fo as CountableScrewBoltPattern).Ny;
            }
            else if (fo is AnchorPattern)
            {
                count = (fo as AnchorPattern).Ny;
            }
            else if (fo is ConnectionHoleFeature)
            {
                count = (fo as ConnectionHoleFeature).Arranger.Ny;
            }
            else if (fo is Connector)
            {
                count = (fo as Connector).Arranger.Ny;
            }
            else
            {
                return null;
            }

            return new IntegerParameterValue(count);
        }

        [Parameter((BuiltInParameter)(-1155053))]
        public ParameterValue GetElemPatternLength(FilerObject fo)
        {
            if (fo == null)
                return null;

            // In this and the following pattern getters the local named count holds a distance.
            // Every branch that reaches the return assigns it, so the initial 0 is never returned.
            double count = 0;
            if (fo is CountableScrewBoltPattern)
            {
                count = (fo as CountableScrewBoltPattern).Length;
            }
            else if (fo is AnchorPattern)
            {
                count = (fo as AnchorPattern).Length;
            }
            else if (fo is ConnectionHoleFeature)
            {
                count = (fo as ConnectionHoleFeature).Arranger.Length;
            }
            else if (fo is Connector)
            {
                count = (fo as Connector).Arranger.Length;
            }
            else
            {
                return null;
            }

            return new DoubleParameterValue(GeometryConversion.ScaleToFeet(count));
        }

        [Parameter((BuiltInParameter)(-1155054))]
        public ParameterValue GetElemPatternWidth(FilerObject fo)
        {
            if (fo == null)
                return null;

            double count = 0;
            if (fo is CountableScrewBoltPattern)
            {
                // Width comes from Height on bolt and anchor patterns, but from Arranger.Width on
                // hole features and connectors.
                count = (fo as CountableScrewBoltPattern).Height;
            }
            else if (fo is AnchorPattern)
            {
                count = (fo as AnchorPattern).Height;
            }
            else if (fo is ConnectionHoleFeature)
            {
                count = (fo as ConnectionHoleFeature).Arranger.Width;
            }
            else if (fo is Connector)
            {
                count = (fo as Connector).Arranger.Width;
            }
            else
            {
                return null;
            }

            return new DoubleParameterValue(GeometryConversion.ScaleToFeet(count));
        }

        [Parameter((BuiltInParameter)(-1155055))]
        public ParameterValue GetElemPatternIntermDistOnX(FilerObject fo)
        {
            if (fo == null)
                return null;

            // The spacing between elements on X is Dx on every type. Dy is read the same way in
            // the next getter.
            double count = 0;
            if (fo is CountableScrewBoltPattern)
            {
                count = (fo as CountableScrewBoltPattern).Dx;
            }
            else if (fo is AnchorPattern)
            {
                count = (fo as AnchorPattern).Dx;
            }
            else if (fo is ConnectionHoleFeature)
            {
                count = (fo as ConnectionHoleFeature).Arranger.Dx;
            }
            else if (fo is Connector)
            {
                count = (fo as Connector).Arranger.Dx;
            }
            else
            {
                return null;
            }

            return new DoubleParameterValue(GeometryConversion.ScaleToFeet(count));
        }

        [Parameter((BuiltInParameter)(-1155056))]
        public ParameterValue GetElemPatternIntermDistOnY(FilerObject fo)
        {
            if (fo == null)
                return null;

            double count = 0;
            if (fo is CountableScrewBoltPattern)
            {
                count = (fo as CountableScrewBoltPattern).Dy;
            }
            else if (fo is AnchorPattern)
            {
                count = (fo as AnchorPattern).Dy;
            }
            else if (fo is ConnectionHoleFeature)
            {
                count = (fo as ConnectionHoleFeature).Arranger.Dy;
            }
            else if (fo is Connector)
            {
                count = (fo as Connector).Arranger.Dy;
            }
            else
            {
                return null;
            }

            return new DoubleParameterValue(GeometryConversion.ScaleToFeet(count));
        }

        [Parameter((BuiltInParameter)(-1155057))]
        public ParameterValue GetElemPatternEdgeDistOnX(FilerObject fo)
        {
            if (fo == null)
                return null;

            double count = 0;
            // The finite and infinite rectangular bolt patterns are checked separately. A bolt
            // pattern of neither kind gets null unless it matches a later branch.
            if (fo is FinitRectScrewBoltPattern)
            {
                count = (fo as FinitRectScrewBoltPattern).Wx;
            }
            else if (fo is InfinitRectScrewBoltPattern)
            {
                count = (fo as InfinitRectScrewBoltPattern).Wx;
            }
            else if (fo is AnchorPattern)
            {
                count = (fo as AnchorPattern).Wx;
            }
            else if (fo is ConnectionHoleFeature)
            {
                // Hole features and connectors read Wx from their Arranger. The Y variant below
                // reads Wy the same way.
                count = (fo as ConnectionHoleFeature).Arranger.Wx;
            }
            else if (fo is Connector)
            {
                count = (fo as Connector).Arranger.Wx;
            }
            else
            {
                return null;
            }

            return new DoubleParameterValue(GeometryConversion.ScaleToFeet(count));
        }

        [Parameter((BuiltInParameter)(-1155058))]
        public ParameterValue GetElemPatternEdgeDistOnY(FilerObject fo)
        {
            if (fo == null)
                return null;

            double count = 0;
            if (fo is FinitRectScrewBoltPattern)
            {
                count = (fo as FinitRectScrewBoltPattern).Wy;
            }
            else if (fo is InfinitRectScrewBoltPattern)
            {
                count = (fo as InfinitRectScrewBoltPattern).Wy;
            }
            else if (fo is AnchorPattern)
            {
                count = (fo as AnchorPattern).Wy;
            }
            else if (fo is ConnectionHoleFeature)
            {
                count = (fo as ConnectionHoleFeature).Arranger.Wy;
            }
            else if (fo is Connector)
            {
                count = (fo as Connector).Arranger.Wy;
            }
            else
            {
                return null;
            }

            return new DoubleParameterValue(GeometryConversion.ScaleToFeet(count));
        }

        [Parameter((BuiltInParameter)(-1155059))]
        public ParameterValue GetElemPatternRadius(FilerObject fo)
        {
            if (fo == null)
                return null;

            double count = 0;
            // Among the bolt pattern types, only CircleScrewBoltPattern is checked for a radius
            // here.
            if (fo is CircleScrewBoltPattern)
            {
                count = (fo as CircleScrewBoltPattern).Radius;
            }
            else if (fo is AnchorPattern)
            {
                count = (fo as AnchorPattern).Radius;
            }
            else if (fo is ConnectionHoleFeature)
            {
                count = (fo as ConnectionHoleFeature).Arranger.Radius;
            }
            else if (fo is Connector)
            {
                count = (fo as Connector).Arranger.Radius;
            }
            else
            {
                return null;
            }

            return new DoubleParameterValue(GeometryConversion.ScaleToFeet(count));
        }

        [Parameter((BuiltInParameter)(-1155060))]
        public ParameterValue GetElemPatternNumber(FilerObject fo)
        {
            if (fo == null)
                return null;

            int count = 0;
            if (fo is BoltPattern)
            {
                // The BoltPattern check covers any BoltPattern type, not just the countable ones
                // tested in the getters above. The count comes from NumberOfScrews.
                count = (fo as BoltPattern).NumberOfScrews;
            }
            else if (fo is ConnectionHoleFeature)
            {
                // Hole features and connectors report Arranger.NumberOfElements.
                count = (fo as ConnectionHoleFeature).Arranger.NumberOfElements;
            }
            else if (fo is Connector)
            {
                count = (fo as Connector).Arranger.NumberOfElements;
            }
            else
            {
                return null;
            }

            return new IntegerParameterValue(count);
        }

        /// <summary>
        /// One ID serves two types. BeamShortening reports InsLength and PlateFeatShortening
        /// reports Distance, both scaled linearly.
        /// </summary>
        [Parameter((BuiltInParameter)STEEL.BEAMCUT_LENGTH_PARAM)]
        public ParameterValue GetShortenRefLength(FilerObject fo)
        {
            if (fo == null)
                return null;

            double count = 0;
            if (fo is BeamShortening)
            {
                count = (fo as BeamShortening).InsLength;
            }
            else if (fo is PlateFeatShortening)
            {
                count = (fo as PlateFeatShortening).Distance;
            }
            else
            {
                return null;
            }

            return new DoubleParameterValue(GeometryConversion.ScaleToFeet(count));
        }

        [Parameter((BuiltInParameter)STEEL.BEAMCUT_ANGLE_Y_PARAM)]
        public ParameterValue GetShortenAngleOnY(FilerObject fo)
        {
            if (fo == null)
                return null;

            double count = 0;
            if (fo is BeamShortening)
            {
                // Shortening angles are stored as read, with no scaling or ToRadians call, unlike
                // the hole angle getters further down.
                count = (fo as BeamShortening).AngleOnY;
            }
            else
            {
                return null;
            }

            // AngleOnY is returned here, and the next getter returns AngleOnZ the same way. Only
            // BeamShortening is handled.
            return new DoubleParameterValue(count);
        }

        [Parameter((BuiltInParameter)STEEL.BEAMCUT_ANGLE_Z_PARAM)]
        public ParameterValue GetShortenAngleOnZ(FilerObject fo)
        {
            if (fo == null)
                return null;

            double count = 0;
            if (fo is BeamShortening)
            {
                count = (fo as BeamShortening).AngleOnZ;
            }
            else
            {
                return null;
            }

            return new DoubleParameterValue(count);
        }

        [Parameter((BuiltInParameter)STEEL.BEAMCUT_PLATE_ANGLE_PARAM)]
        public ParameterValue GetShortenAngle(FilerObject fo)
        {
            if (fo == null)
                return null;

            double count = 0;
            if (fo is PlateFeatShortening)
            {
                // The plate shortening Angle is also passed through unconverted. Only
                // PlateFeatShortening is handled.
                count = (fo as PlateFeatShortening).Angle;
            }
            else
            {
                return null;
            }

            return new DoubleParameterValue(count);
        }

        [Parameter((BuiltInParameter)(-1155076))]
        public ParameterValue GetShortenDistance(FilerObject fo)
        {
            if (fo == null)
                return null;

            double count = 0;
            if (fo is PlateFeatShortening)
            {
                // SuctionDistance is a length, so unlike the angles above it is scaled.
                count = (fo as PlateFeatShortening).SuctionDistance;
            }
            else
            {
                return null;
            }

            return new DoubleParameterValue(GeometryConversion.ScaleToFeet(count));
        }

        [Parameter((BuiltInParameter)STEEL.BEAMCUT_PLATE_STRAIGHT_CUT_PARAM)]
        public ParameterValue GetShortenCutStraight(FilerObject fo)
        {
            if (fo == null)
                return null;

            bool flag = false;
            if (fo is PlateFeatShortening)
            {
                flag = (fo as PlateFeatShortening).IsCutStraight;
            }
            else
            {
                return null;
            }

            // IsCutStraight true becomes 1 and false becomes 0.
            return new IntegerParameterValue(Convert.ToInt32(flag));
        }

        [Parameter((BuiltInParameter)(-1155062))]
        public ParameterValue GetHoleType(FilerObject fo)
        {
            if (fo == null || !(fo is ConnectionHoleFeature))
                return null;

            // All hole getters follow one pattern. A ConnectionHoleFeature whose Hole is null
            // yields null, and the subtype-specific values further down also require the Hole to
            // be a SlottedHole or an ExtendedHole.
            Hole hole = (fo as ConnectionHoleFeature).Hole;
            if (hole == null)
                return null;

            // The hole's Type enum is stored as an integer.
            return new IntegerParameterValue((int)hole.Type);
        }

        [Parameter((BuiltInParameter)(-1155061))]
        public ParameterValue GetHoleDiameter(FilerObject fo)
        {
            if (fo == null || !(fo is ConnectionHoleFeature))
                return null;

            Hole hole = (fo as ConnectionHoleFeature).Hole;
            if (hole == null)
                return null;

            return new DoubleParameterValue(GeometryConversion.ScaleToFeet(hole.Diameter));
        }

        [Parameter((BuiltInParameter)STEEL.STEEL_HOLECUT_SLOTTED_LENGTH)]
        public ParameterValue GetHoleSlotLength(FilerObject fo)
        {
            if (fo == null || !(fo is ConnectionHoleFeature))
                return null;

            Hole hole = (fo as ConnectionHoleFeature).Hole;
            // The slot getters require a SlottedHole. A plain or extended hole gives null.
            if (hole == null ||
                !(hole is SlottedHole))
                return null;

            SlottedHole slot = hole as SlottedHole;

            return new DoubleParameterValue(GeometryConversion.ScaleToFeet(slot.SlotLength));
        }

        [Parameter((BuiltInParameter)STEEL.STEEL_ADVAN_HOLES_SLOT_DIRECTION_PARAM)]
        public ParameterValue GetHoleSlotDirection(FilerObject fo)
        {
            if (fo == null || !(fo is ConnectionHoleFeature))
                return null;

            Hole hole = (fo as ConnectionHoleFeature).Hole;
            if (hole == null ||
                !(hole is SlottedHole))
                return null;

            SlottedHole slot = hole as SlottedHole;

            // kAlongX maps to 1, and every other direction maps to 0.
            ParameterValue pv = new IntegerParameterValue(
                slot.SlotDirection == SlottedHole.eDirection.kAlongX ? 1 : 0);
            return pv;
        }

        [Parameter((BuiltInParameter)STEEL.STEEL_HOLECUT_SUNKDEPTH_PARAM)]
        public ParameterValue GetHoleDepth(FilerObject fo)
        {
            if (fo == null || !(fo is ConnectionHoleFeature))
                return null;

            Hole hole = (fo as ConnectionHoleFeature).Hole;
            if (hole == null ||
                !(hole is ExtendedHole))
                return null;

            ExtendedHole eh = hole as ExtendedHole;

            // Requires an ExtendedHole. SunkDepth is scaled linearly, and GetHoleDepthOfBoltHead
            // returns the same value under another ID.
            return new DoubleParameterValue(GeometryConversion.ScaleToFeet(eh.SunkDepth));
        }

        [Parameter((BuiltInParameter)(-1155072))]
        public ParameterValue GetHoleDepthOfBoltHead(FilerObject fo)
        {
            if (fo == null || !(fo is ConnectionHoleFeature))
                return null;

            Hole hole = (fo as ConnectionHoleFeature).Hole;
            if (hole == null ||
                !(hole is ExtendedHole))
                return null;

            ExtendedHole eh = hole as ExtendedHole;

            return new DoubleParameterValue(GeometryConversion.ScaleToFeet(eh.SunkDepth));
        }

        [Parameter((BuiltInParameter)STEEL.STEEL_HOLECUT_ANGLE_PARAM)]
        public ParameterValue GetHoleAlpha_E(FilerObject fo)
        {
            if (fo == null || !(fo is ConnectionHoleFeature))
                return null;

            Hole hole = (fo as ConnectionHoleFeature).Hole;
            if (hole == null ||
                !(hole is ExtendedHole))
                return null;

            ExtendedHole eh = hole as ExtendedHole;

            // Alpha_e goes through ToRadians before storing. GetHoleBackTaperThread returns the
            // same converted value under its own ID.
            return new DoubleParameterValue(GeometryConversion.ToRadians(eh.Alpha_e));
        }

        [Parameter((BuiltInParameter)(-1155070))]
        public ParameterValue GetHoleBackTaperThread(FilerObject fo)
        {
            if (fo == null || !(fo is ConnectionHoleFeature))
                return null;

            Hole hole = (fo as ConnectionHoleFeature).Hole;
            if (hole == null ||
                !(hole is ExtendedHole))
                return null;

            ExtendedHole eh = hole as ExtendedHole;

            // Alpha_e is converted to radians here, like the Alpha_e reader.
            return new DoubleParameterValue(GeometryConversion.ToRadians(eh.Alpha_e));
        }

        [Parameter((BuiltInParameter)(-1155067))]
        public ParameterValue GetHoleAngle(FilerObject fo)
        {
            if (fo == null || !(fo is ConnectionHoleFeature))
                return null;

            Hole hole = (fo as ConnectionHoleFeature).Hole;
            if (hole == null ||
                !(hole is ExtendedHole))
                return null;

            ExtendedHole eh = hole as ExtendedHole;

            int key;
            // The stored value is the key that SteelModelLibrary's GetKeyForHoleAngle writes to
            // its out parameter for Alpha_e, not the angle itself.
            SteelModelLibrary.Instance.GetKeyForHoleAngle(eh.Alpha_e, out key);
            return new IntegerParameterValue(key);
        }

        [Parameter((BuiltInParameter)STEEL.STEEL_HOLECUT_HEAD_DIAMETER_PARAM)]
        public ParameterValue GetHoleHeadDiameter(FilerObject fo)
        {
            if (fo == null || !(fo is ConnectionHoleFeature))
                return null;

            Hole hole = (fo as ConnectionHoleFeature).Hole;
            if (hole == null ||
                !(hole is ExtendedHole))
                return null;

            ExtendedHole eh = hole as ExtendedHole;

            // HeadDiameter is scaled linearly. GetHoleTappingHole reports the same value under
            // another ID.
            return new DoubleParameterValue(GeometryConversion.ScaleToFeet(eh.HeadDiameter));
        }

        [Parameter((BuiltInParameter)(-1155069))]
        public ParameterValue GetHoleTappingHole(FilerObject fo)
        {
            if (fo == null || !(fo is ConnectionHoleFeature))
                return null;

            Hole hole = (fo as ConnectionHoleFeature).Hole;
            if (hole == null ||
                !(hole is ExtendedHole))
                return null;

            ExtendedHole eh = hole as ExtendedHole;

            return new DoubleParameterValue(GeometryConversion.ScaleToFeet(eh.HeadDiameter));
        }

        [Parameter((BuiltInParameter)(-1155071))]
        public ParameterValue GetHoleTapping(FilerObject fo)
        {
            if (fo == null || !(fo is ConnectionHoleFeature))
                return null;

            Hole hole = (fo as ConnectionHoleFeature).Hole;
            if (hole == null ||
                !(hole is ExtendedHole))
                return null;

            ExtendedHole eh = hole as ExtendedHole;

            // IsTappingRight true becomes 1 and false becomes 0.
            return new IntegerParameterValue(Convert.ToInt32(eh.IsTappingRight));
        }

        /// <summary>
        /// The weld getters come in main and double pairs. Each pair makes the same WeldPattern
        /// call with eSeamPosition.kMain or kDouble, or reads a Main- or Double-prefixed property.
        /// </summary>
        [Parameter((BuiltInParameter)STEEL.WELD_SEAM1_TYPE_PARAM)]
        public ParameterValue GetWeldMainType(FilerObject fo)
        {
            if (fo == null || !(fo is WeldPattern))
                return null;

            WeldPattern weldPattern = fo as WeldPattern;

            // The weld type enum for the chosen seam position is stored as its integer value.
            ParameterValue pv =
                new IntegerParameterValue((int)weldPattern.GetWeldType(WeldPattern.eSeamPosition.kMain));
        
            return pv;
        }

        [Parameter((BuiltInParameter)STEEL.WELD_SEAM2_TYPE_PARAM)]
        public ParameterValue GetWeldDoubleType(FilerObject fo)
        {
            if (fo == null || !(fo is WeldPattern))
                return null;

            WeldPattern weldPattern = fo as WeldPattern;

            ParameterValue pv =
                new IntegerParameterValue((int)weldPattern.GetWeldType(WeldPattern.eSeamPosition.kDouble));
                
            return pv;
        }

        [Parameter((BuiltInParameter)STEEL.WELD_SEAM1_SIZE_PARAM)]
        public ParameterValue GetWeldMainThickness(FilerObject fo)
        {
            if (fo == null || !(fo is WeldPattern))
                return null;

            WeldPattern weldPattern = fo as WeldPattern;

            // Seam thickness is a length and is scaled linearly. Weld types and face shapes stay
            // as enum integers.
            ParameterValue pv =
                new DoubleParameterValue(GeometryConversion.ScaleToFeet(
                    weldPattern.GetSeamThickness(WeldPattern.eSeamPosition.kMain)));
                
            return pv;
        }

        [Parameter((BuiltInParameter)STEEL.WELD_SEAM2_SIZE_PARAM)]
        public ParameterValue GetWeldDoubleThickness(FilerObject fo)
        {
            if (fo == null || !(fo is WeldPattern))
                return null;

            WeldPattern weldPattern = fo as WeldPattern;

            ParameterValue pv =
                new DoubleParameterValue(GeometryConversion.ScaleToFeet(
                    weldPattern.GetSeamThickness(WeldPattern.eSeamPosition.kDouble)));

            return pv;
        }

        [Parameter((BuiltInParameter)STEEL.WELD_LENGTH_PARAM)]
        public ParameterValue GetWeldLength(FilerObject fo)
        {
            if (fo == null || !(fo is WeldPattern))
                return null;

            WeldPattern weldPattern = fo as WeldPattern;

            ParameterValue pv =
                new DoubleParameterValue(GeometryConversion.ScaleToFeet(weldPattern.SingleSeamLength));

            return pv;
        }

        [Parameter((BuiltInParameter)(-1155034))]
        public ParameterValue GetWeldLocation(FilerObject fo)
        {
            if (fo == null || !(fo is WeldPattern))
                return null;

            WeldPattern weldPattern = fo as WeldPattern;

            ParameterValue pv =
                new IntegerParameterValue((int)weldPattern.AssemblyLocation);
            return pv;
        }

        [Parameter((BuiltInParameter)STEEL.WELD_PITCH_PARAM)]
        public ParameterValue GetWeldPitch(FilerObject fo)
        {
            if (fo == null || !(fo is WeldPattern))
                return null;

            WeldPattern weldPattern = fo as WeldPattern;

            // The pitch is scaled as a length.
            ParameterValue pv =
                new DoubleParameterValue(GeometryConversion.ScaleToFeet(weldPattern.Pitch));
            return pv;
        }

        [Parameter((BuiltInParameter)STEEL.WELD_WELDTEXT_PARAM)]
        public ParameterValue GetWeldMainText(FilerObject fo)
        {
            if (fo == null || !(fo is WeldPattern))
                return null;

            WeldPattern weldPattern = fo as WeldPattern;

            // The weld text strings are passed through unchanged. A null or empty text still
            // produces a StringParameterValue.
            ParameterValue pv =
                new StringParameterValue(weldPattern.MainWeldText);
            return pv;
        }

        [Parameter((BuiltInParameter)STEEL.WELD_SEAM2_WELDTEXT_PARAM)]
        public ParameterValue GetWeldDoubleText(FilerObject fo)
        {
            if (fo == null || !(fo is WeldPattern))
                return null;

            WeldPattern weldPattern = fo as WeldPattern;

            ParameterValue pv =
                new StringParameterValue(weldPattern.DoubleWeldText);
            return pv;
        }

        [Parameter((BuiltInParameter)STEEL.WELD_SEAM1_FACE_SHAPE_PARAM)]
        public ParameterValue GetWeldMainSurfaceShape(FilerObject fo)
        {
            if (fo == null || !(fo is WeldPattern))
                return null;

            WeldPattern weldPattern = fo as WeldPattern;

            ParameterValue pv =
                new IntegerParameterValue((int)weldPattern.GetFaceShape(WeldPattern.eSeamPosition.kMain));
            return pv;
        }

        [Parameter((BuiltInParameter)STEEL.WELD_SEAM2_FACE_SHAPE_PARAM)]
        public ParameterValue GetWeldDoubleSurfaceShape(FilerObject fo)
        {
            if (fo == null || !(fo is WeldPattern))
                return null;

            WeldPattern weldPattern = fo as WeldPattern;

            ParameterValue pv =
                new IntegerParameterValue((int)weldPattern.GetFaceShape(WeldPattern.eSeamPosition.kDouble));
            return pv;
        }

        [Parameter((BuiltInParameter)STEEL.WELD_SEAM1_ROOT_OPENING_PARAM)]
        public ParameterValue GetWeldMainRootOpening(FilerObject fo)
        {
            if (fo == null || !(fo is WeldPattern))
                return null;

            WeldPattern weldPattern = fo as WeldPattern;

            ParameterValue pv =
                new DoubleParameterValue(GeometryConversion.ScaleToFeet(
                  weldPattern.MainRootOpening));
            return pv;
        }

        [Parameter((BuiltInParameter)STEEL.WELD_SEAM2_ROOT_OPENING_PARAM)]
        public ParameterValue GetWeldDoubleRootOpening(FilerObject fo)
        {
            if (fo == null || !(fo is WeldPattern))
                return null;

            WeldPattern weldPattern = fo as WeldPattern;

            ParameterValue pv =
                new DoubleParameterValue(GeometryConversion.ScaleToFeet(
                  weldPattern.DoubleRootOpening));
            return pv;
        }

        [Parameter((BuiltInParameter)STEEL.WELD_SEAM1_THROAT_THICKNESS_PARAM)]
        public ParameterValue GetWeldMainEffectiveThroat(FilerObject fo)
        {
            if (fo == null || !(fo is WeldPattern))
                return null;

            WeldPattern weldPattern = fo as WeldPattern;

            ParameterValue pv =
                new DoubleParameterValue(GeometryConversion.ScaleToFeet(
                weldPattern.MainEffectiveThroat));
            return pv;
        }

        [Parameter((BuiltInParameter)STEEL.WELD_SEAM2_THROAT_THICKNESS_PARAM)]
        public ParameterValue GetWeldDoubleEffectiveThroat(FilerObject fo)
        {
            if (fo == null || !(fo is WeldPattern))
                return null;

            WeldPattern weldPattern = fo as WeldPattern;

            ParameterValue pv =
                new DoubleParameterValue(GeometryConversion.ScaleToFeet(
                  weldPattern.DoubleEffectiveThroat));
            return pv;
        }

        [Parameter((BuiltInParameter)STEEL.WELD_SEAM1_GROOVE_DEPTH_PARAM)]
        public ParameterValue GetWeldMainPreDepth(FilerObject fo)
        {
            if (fo == null || !(fo is WeldPattern))
                return null;

            WeldPattern weldPattern = fo as WeldPattern;

            ParameterValue pv =
                new DoubleParameterValue(GeometryConversion.ScaleToFeet(
                weldPattern.MainPreparationDepth));
            return pv;
        }

        [Parameter((BuiltInParameter)STEEL.WELD_SEAM2_GROOVE_DEPTH_PARAM)]
        public ParameterValue GetWeldDoublePreDepth(FilerObject fo)
        {
            if (fo == null || !(fo is WeldPattern))
                return null;

            WeldPattern weldPattern = fo as WeldPattern;

            ParameterValue pv =
                new DoubleParameterValue(GeometryConversion.ScaleToFeet(
                  weldPattern.DoublePreparationDepth));
            return pv;
        }

        [Parameter((BuiltInParameter)(-1155039))]
        public ParameterValue GetWeldMainWeldPrep(FilerObject fo)
        {
            if (fo == null || !(fo is WeldPattern))
                return null;

            WeldPattern weldPattern = fo as WeldPattern;

            ParameterValue pv =
                new IntegerParameterValue((int)weldPattern.GetSeamExecuting(WeldPattern.eSeamPosition.kMain));
            
            return pv;
        }

        [Parameter((BuiltInParameter)(-1155047))]
        public ParameterValue GetWeldDoubleWeldPrep(FilerObject fo)
        {
            if (fo == null || !(fo is WeldPattern))
                return null;

            WeldPattern weldPattern = fo as WeldPattern;

            ParameterValue pv =
                new IntegerParameterValue((int)weldPattern.GetSeamExecuting(WeldPattern.eSeamPosition.kDouble));

            return pv;
        }

        [Parameter((BuiltInParameter)(-1155035))]
        public ParameterValue GetWeldContinuous(FilerObject fo)
        {
            if (fo == null || !(fo is WeldPattern))
                return null;

            WeldPattern weldPattern = fo as WeldPattern;

            // IsClosed is reported as the continuous flag: 1 when closed and 0 otherwise.
            ParameterValue pv =
                new IntegerParameterValue(Convert.ToInt32(weldPattern.IsClosed));
            return pv;
        }

        [Parameter((BuiltInParameter)STEEL.WELD_SEAM1_PREFIX_PARAM)]
        public ParameterValue GetWeldPrefix(FilerObject fo)
        {
            if (fo == null || !(fo is WeldPattern))
                return null;

            WeldPattern weldPattern = fo as WeldPattern;

            ParameterValue pv =
                new StringParameterValue(weldPattern.Prefix);
            return pv;
        }

        [Parameter((BuiltInParameter)(-1155073))]
        public ParameterValue GetWeldTextModule(FilerObject fo)
        {
            if (fo == null || !(fo is WeldPattern))
                return null;

            WeldPattern weldPattern = fo as WeldPattern;

            // AdditionalData is returned as the text module string.
            ParameterValue pv =
                new StringParameterValue(weldPattern.AdditionalData);
            return pv;
        }

        [Parameter((BuiltInParameter)STEEL.STEEL_FILLETTYPE_PARAM)]
        public ParameterValue GetPlateFilletType(FilerObject fo)
        {
            // Only PlateFeatVertFillet is handled by the fillet getters. FilletType is stored as
            // its enum integer.
            if (fo == null || !(fo is PlateFeatVertFillet))
                return null;

            PlateFeatVertFillet fillet = fo as PlateFeatVertFillet;

            ParameterValue pv =
                new IntegerParameterValue((int)fillet.FilletType);
            return pv;
        }

        [Parameter((BuiltInParameter)STEEL.STEEL_FILLET_LENGTH_PARAM)]
        public ParameterValue GetPlateFilletXDist(FilerObject fo)
        {
            if (fo == null || !(fo is PlateFeatVertFillet))
                return null;

            PlateFeatVertFillet fillet = fo as PlateFeatVertFillet;

            ParameterValue pv =
                new DoubleParameterValue(GeometryConversion.ScaleToFeet(fillet.Length1));
            return pv;
        }

        [Parameter((BuiltInParameter)STEEL.STEEL_FILLET_SECOND_LENGTH_PARAM)]
        public ParameterValue GetPlateFilletYDist(FilerObject fo)
        {
            if (fo == null || !(fo is PlateFeatVertFillet))
                return null;

            PlateFeatVertFillet fillet = fo as PlateFeatVertFillet;

            ParameterValue pv =
                new DoubleParameterValue(GeometryConversion.ScaleToFeet(fillet.Length2));
            return pv;
        }

        [Parameter((BuiltInParameter)STEEL.NOTCH_RADIUS_PARAM)]
        public ParameterValue GetRadius(FilerObject fo)
        {
            // Unlike most getters, this one has no final else. A non-null object matching none of
            // the five checked types leaves pv null, and that null is returned.
            if (fo == null)
                return null;

            ParameterValue pv = null;
            if (fo is PlateFeatVertFillet)
            {
                PlateFeatVertFillet fillet = fo as PlateFeatVertFillet;
                pv =
                    new DoubleParameterValue(GeometryConversion.ScaleToFeet(fillet.Radius));
            }
            else if (fo is BeamNotch)
            {
                BeamNotch notch = fo as BeamNotch;
                // For BeamNotch the radius comes from CornerRadius.
                pv =
                   new DoubleParameterValue(GeometryConversion.ScaleToFeet(notch.CornerRadius));
            }
            else if (fo is PlateFeatContour)
            {
                // The contour types use direct casts after their is-checks and read Radius.
                pv =
                   new DoubleParameterValue(GeometryConversion.ScaleToFeet(((PlateFeatContour)fo).Radius));
            }
            else if (fo is PlateContourNotch)
            {
                pv =
                  new DoubleParameterValue(GeometryConversion.ScaleToFeet(((PlateContourNotch)fo).Radius));

            }
            else if (fo is BeamMultiContourNotch)
            {
                pv =
                  new DoubleParameterValue(GeometryConversion.ScaleToFeet(((BeamMultiContourNotch)fo).Radius));
            }
            return pv;
        }

        [Parameter((BuiltInParameter)STEEL.BEAM_NOTCH_REF_LENGTH_PARAM)]
        public ParameterValue GetCopeRefLength(FilerObject fo)
        {
            if (fo == null || !(fo is BeamNotch))
                return null;

            BeamNotch notch = fo as BeamNotch;

            ParameterValue pv =
                new DoubleParameterValue(GeometryConversion.ScaleToFeet(notch.ReferenceLength));
            return pv;
        }

        [Parameter((BuiltInParameter)STEEL.BEAM_NOTCH_REF_DEPTH_PARAM)]
        public ParameterValue GetCopeRefDepth(FilerObject fo)
        {
            if (fo == null || !(fo is BeamNotch))
                return null;

            BeamNotch notch = fo as BeamNotch;

            ParameterValue pv =
                new DoubleParameterValue(GeometryConversion.ScaleToFeet(notch.ReferenceDepth));
            return pv;
        }

        [Parameter((BuiltInParameter)STEEL.BEAM_NOTCH_SPACE_X_PARAM)]
        public ParameterValue GetCopeXAngle(FilerObject fo)
        {
            if (fo == null || !(fo is BeamNotchEx))
                return null;

            BeamNotchEx notch = fo as BeamNotchEx;

            // The BeamNotchEx angles are stored as read, without scaling or radian conversion.
            ParameterValue pv =
                new DoubleParameterValue(notch.XAngle);
            return pv;
        }

        [Parameter((BuiltInParameter)STEEL.BEAM_NOTCH_SPACE_ROT_PARAM)]
        public ParameterValue GetCopeXRotation(FilerObject fo)
        {
            if (fo == null || !(fo is BeamNotchEx))
                return null;

            BeamNotchEx notch = fo as BeamNotchEx;

            // kCCW maps to 1, and any other rotation maps to 0.
            ParameterValue pv =
                new IntegerParameterValue(notch.XRotation == BeamNotchEx.eXRotation.kCCW ? 1 : 0);
            return pv;
        }

        [Parameter((BuiltInParameter)STEEL.BEAM_NOTCH_SPACE_Z_PARAM)]
        public ParameterValue GetCopeZAngle(FilerObject fo)
        {
            if (fo == null || !(fo is BeamNotchEx))
                return null;

            BeamNotchEx notch = fo as BeamNotchEx;

            ParameterValue pv =
                new DoubleParameterValue(notch.ZAngle);
            return pv;
        }

        [Parameter((BuiltInParameter)STEEL.BEAM_NOTCH_SPACE_AXIS_PARAM)]
        public ParameterValue GetCopeAxisAngle(FilerObject fo)
        {
            if (fo == null || !(fo is BeamNotchEx))
                return null;

            BeamNotchEx notch = fo as BeamNotchEx;

            ParameterValue pv =
                new DoubleParameterValue(notch.AxisAngle);
            return pv;
        }

        [Parameter((BuiltInParameter)(-1155029))]
        public ParameterValue GetIsBoringOut(FilerObject fo)
        {
            if (fo == null)
                return null;

            ParameterValue pv = null;
            // BeamNotch derives the flag by comparing CornerType with kBoringOut. The contour
            // types pass their BoringOut value straight to IntegerParameterValue. Any other type
            // leaves pv null.
            if (fo is BeamNotch)
            {
                BeamNotch notch = fo as BeamNotch;
                pv =
                    new IntegerParameterValue(notch.CornerType == BeamNotch.eBeamNotchCornerType.kBoringOut ? 1 : 0);
            }
            else if (fo is PlateFeatContour)
            {
                pv =
                    new IntegerParameterValue(((PlateFeatContour)fo).BoringOut);
            }
            else if (fo is PlateContourNotch)
            {
                pv =
                    new IntegerParameterValue(((PlateContourNotch)fo).BoringOut);
            }
            else if (fo is BeamMultiContourNotch)
            {
                pv =
                    new IntegerParameterValue(((BeamMultiContourNotch)fo).BoringOut);
            }

            return pv;
        }

        [Parameter((BuiltInParameter)STEEL.PLATE_FEATCONTOUR_GAP_PARAM)]
        public ParameterValue GetContourGapWidth(FilerObject fo)
        {
            if (fo == null)
                return null;

            ParameterValue pv = null;
            // The gap is scaled linearly for the three contour types. Every other type returns
            // null.
            if (fo is PlateFeatContour)
            {
                pv =
                    new DoubleParameterValue(GeometryConversion.ScaleToFeet(((PlateFeatContour)fo).Gap));
            }
            else if (fo is PlateContourNotch)
            {
                pv =
                    new DoubleParameterValue(GeometryConversion.ScaleToFeet(((PlateContourNotch)fo).Gap));
            }
            else if (fo is BeamMultiContourNotch)
            {
                pv =
                    new DoubleParameterValue(GeometryConversion.ScaleToFeet(((BeamMultiContourNotch)fo).Gap));
            }

            return pv;
        }

        [Parameter((BuiltInParameter)(-1155026))]
        public ParameterValue GetContourSideDist1(FilerObject fo)
        {
            if (fo == null)
                return null;

            ParameterValue pv = null;
            // GetUpperClip feeds side distance 1, and GetLowerClip in the next getter feeds side
            // distance 2. Only the two contour notch types are handled.
            if (fo is PlateContourNotch)
            {
                pv =
                    new DoubleParameterValue(
                        GeometryConversion.ScaleToFeet(((PlateContourNotch)fo).GetUpperClip()));
            }
            else if (fo is BeamMultiContourNotch)
            {
                pv =
                  new DoubleParameterValue(
                      GeometryConversion.ScaleToFeet(((BeamMultiContourNotch)fo).GetUpperClip()));
            }

            return pv;
        }

        [Parameter((BuiltInParameter)(-1155027))]
        public ParameterValue GetContourSideDist2(FilerObject fo)
        {
            if (fo == null)
                return null;

            ParameterValue pv = null;
            if (fo is PlateContourNotch)
            {
                pv =
                    new DoubleParameterValue(
                        GeometryConversion.ScaleToFeet(((PlateContourNotch)fo).GetLowerClip()));
            }
            else if (fo is BeamMultiContourNotch)
            {
                pv =
                  new DoubleParameterValue(
                      GeometryConversion.ScaleToFeet(((BeamMultiContourNotch)fo).GetLowerClip()));
            }

            return pv;
        }

        [Parameter((BuiltInParameter)(-1155087))]
        public ParameterValue GeZClipType(FilerObject fo)
        {
            if (fo == null)
                return null;

            ParameterValue pv = null;
            // ClipType is stored as its enum integer for either notch type. Any other type gives
            // null.
            if (fo is PlateContourNotch)
            {
                pv =
                    new IntegerParameterValue((int)((PlateContourNotch)fo).ClipType);
            }
            else if (fo is BeamMultiContourNotch)
            {
                pv =
                 new IntegerParameterValue((int)((BeamMultiContourNotch)fo).ClipType);
            }

            return pv;
        } 
        #endregion GetValue Methods
    }
}
