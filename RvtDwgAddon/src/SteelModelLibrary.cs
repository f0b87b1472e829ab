using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Steel;
using WeldType = Autodesk.AdvanceSteel.Modelling.WeldPattern.eWeldType;
using HoleType = Autodesk.AdvanceSteel.Contours.Hole.eHoleType;

namespace RvtDwgAddon
{
    /// <summary>
    /// The library the add-in registers with the host at start-up: the keys a steel parameter may
    /// take (the host lists them in its property palette) and their descriptions, plus the hole
    /// angle keys.
    /// </summary>
    internal class SteelModelLibrary : ISteelModelLibrary
    {
        private static SteelModelLibrary _instance;

        internal static SteelModelLibrary Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new SteelModelLibrary();
                return _instance;
            }
        }

        /// <summary>
        /// Hole angle keys: the usual angles (radians); any other angle has key CustomHoleAngleKey.
        /// </summary>
        private static readonly double[] HoleAngles = { 0.0, Math.PI / 6, Math.PI / 4, Math.PI / 3, Math.PI / 2 };
        private const int CustomHoleAngleKey = 5;

        private SteelModelLibrary()
        {
        }

        public IList<string> GetKeys(SteelElementParamType paramType, Document doc, IList<Guid> arr)
        {
            return new List<string>();
        }

        public IList<int> GetIntKeys(SteelElementParamType paramType, Document doc, IList<Guid> arr)
        {
            switch (paramType)
            {
                case SteelElementParamType.ParamMainWeldType:
                case SteelElementParamType.ParamDoubleWeldType:
                    return Enum.GetValues(typeof(WeldType)).Cast<int>().ToList();
                case SteelElementParamType.ParamHoleType:
                    return Enum.GetValues(typeof(HoleType)).Cast<int>().ToList();
                case SteelElementParamType.ParamHoleAngle:
                    return Enumerable.Range(0, CustomHoleAngleKey + 1).ToList();
                default:
                    return new List<int>();
            }
        }

        public string GetParamDescription(SteelElementParamType paramType, int key)
        {
            switch (paramType)
            {
                case SteelElementParamType.ParamMainWeldType:
                case SteelElementParamType.ParamDoubleWeldType:
                    return Enum.GetName(typeof(WeldType), key) ?? key.ToString();
                case SteelElementParamType.ParamHoleType:
                    return Enum.GetName(typeof(HoleType), key) ?? key.ToString();
                case SteelElementParamType.ParamHoleAngle:
                    double angle = 0;
                    return GetHoleAngleValueFromKey(key, ref angle)
                        ? string.Format("{0:0.##}°", angle * 180.0 / Math.PI)
                        : "Custom";
                default:
                    return key.ToString();
            }
        }

        public string GetParamDescription(SteelElementParamType paramType, string key)
        {
            return key;
        }

        /// <summary>
        /// A lower (second) weld can be set only under a main weld.
        /// </summary>
        internal bool IsLowerWeldingChangeable(WeldType wType)
        {
            return wType != WeldType.kNone;
        }

        /// <summary>A value set from the palette and not yet applied: the add-in's changes keep it, the library needs none.</summary>
        internal void UpdateUiTrickParamValues(Document doc, Guid uid, BuiltInParameter param, ParameterValue value)
        {
        }

        /// <summary>
        /// The key of a hole angle (radians); false and CustomHoleAngleKey when it is no usual angle.
        /// </summary>
        internal bool GetKeyForHoleAngle(double angle, out int key)
        {
            for (key = 0; key < HoleAngles.Length; ++key)
            {
                if (Math.Abs(HoleAngles[key] - angle) < 1e-6)
                    return true;
            }
            key = CustomHoleAngleKey;
            return false;
        }

        /// <summary>
        /// The angle (radians) of a usual key; for the custom key the angle is left as it is.
        /// </summary>
        internal bool GetHoleAngleValueFromKey(int key, ref double angle)
        {
            if (key < 0 || key >= HoleAngles.Length)
                return false;
            angle = HoleAngles[key];
            return true;
        }
    }
}
