using System;
using System.Collections.Generic;

namespace Autodesk.Revit.DB.Steel
{
   
    /// <summary>
    /// Explicit values start at 1, so 0 is not a valid flavour.
    /// </summary>
    public enum SteelModelFlavour
    {
        /// <summary>
        ///The most recent version of the model.
        /// </summary>
        Latest = 1,
        
         /// <summary>
        /// The steel toolkit version of the model. Earlier models can be read in
          /// by older steel toolkits.
        /// </summary>
        LastSTC = 2,
        // The full model the steel add-in saves with the document and loads at open: the latest.
        DWGSCI3D = Latest,
        UpToDateLocalModelData = 4,
        UpToDateSharableModelData = Latest,
        Work = 6
    };

    /// <summary>
    /// Values are explicit and not grouped in order (bolt coating and anchor length come after
    /// shear studs); append new members with fresh numbers instead of renumbering.
    /// </summary>
    public enum SteelElementParamType
    {
        ParamBoltStandard = 0,
        ParamBoltGrade = 1,
        ParamBoltAssembly = 2,
        ParamBoltDiameter = 3,
        ParamCoating = 4,        
        ParamMaterial = 5,

        ParamAnchorStandard = 6,
        ParamAnchorGrade = 7,
        ParamAnchorAssembly = 8,
        ParamAnchorDiameter = 9,

        ParamShearStudStandard = 10,
        ParamShearStudGrade = 11,
        ParamShearStudDiameter = 12,

        ParamBoltCoating = 13,      
        ParamAnchorLength = 14,

        ParamMainWeldType = 15,
        ParamWeldLocation = 16,
        ParamMainWeldSurfaceType = 17,
        ParamMainWeldPrep = 18,
        ParamDoubleWeldType = 19,
        ParamDoubleWeldSurfaceType = 20,
        ParamDoubleWeldPrep = 21,

        ParamHoleType = 22,
        ParamHoleAngle = 23,

        ParamWeldTextModule = 24,
        ParamCutType = 25,
        ParamZClipType = 26,

        ParamBoltLocation = 27,
        ParamBoltModelRole = 28,
        ParamBeamModelRole = 29,
        ParamAnchorOrientation = 30,
        ParamAnchorModelRole = 31,
        ParamShearStudModelRole = 32,
        ParamPlateModelRole = 33
    };

    // Steel materials, geometriy types and so on
    public interface ISteelModelLibrary
    {
        /// <summary>
        /// arr lists the element Guids whose context narrows the available keys for this parameter
        /// type.
        /// </summary>
        IList<string> GetKeys(SteelElementParamType paramType, Document doc, IList<Guid> arr);

        IList<Int32> GetIntKeys(SteelElementParamType paramType, Document doc, IList<Guid> arr);

        /// <summary>
        /// Overloads cover both key kinds: integer keys from GetIntKeys and string keys from
        /// GetKeys.
        /// </summary>
        string GetParamDescription(SteelElementParamType paramType, int key);

        string GetParamDescription(SteelElementParamType paramType, string key);
    }
}
