/*
 * Maps a class name and a handle string to a wrapped model object in the current document.
 * getEntity first checks the name against a fixed list of representation class names through
 * ClassSuported. It then opens the current document and its database, and locks the document while
 * the handle is resolved to an ObjectId and wrapped through FilerObject.GetFilerObject. It unlocks
 * the document afterwards. If any check along the way fails, the result stays null.
 */
using System;
using System.Runtime.ExceptionServices;
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.DocumentManagement;
using Autodesk.AdvanceSteel.Geometry;
using Autodesk.AdvanceSteel.Modelling;
using Autodesk.AdvanceSteel.CADLink.Database;

namespace Autodesk.AdvanceSteel.Application
{
	/// <summary>
	/// of class Autodesk.AdvanceSteel.Application.Resolver .
	/// </summary>
	public class Resolver
	{
		/// <summary>
		/// Names that getEntity accepts. The match is exact and case-sensitive, so a name not
		/// listed here, e.g. "astbeamrepr", makes getEntity return null without opening the
		/// document.
		/// </summary>
		private static String[] m_strSupportedClasses = {
"AstModelViewObjectRepr",
"AstWorkingPlaneRepr",
"AstBeamRepr",
"AstPlateRepr",
"AstPlateRepr",
"AstWallRepr",
"AstSlabRepr",
"AstFootingIsolatedRepr",
"AstPlateFeatVertChamferRepr",
"AstPlateFeatVertFilletRepr",
"AstPlateFeatContourRepr",
"AstPlateContourNotchRepr",
"AstPlateFeatShorteningRepr",
"AstPlateFeatWeldBevelRepr",
"AstPlateFeatWeldFilletRepr",
"AstDetViewBoxRepr",
"AstTempCSRepr",
"AstTempBodyRepr",
"AstTempEntitiesRepr",
"AstBeamShorteningRepr",
"AstBeamContourNotchRepr",
"AstBeamNotchRepr",
"AstBentBeamRepr",
"AstDetRepr",
"AstBeamMultiContourNotchRepr",
"AstConcreteBeamRepr",
"AstConcreteBentBeamRepr",
"AstTimberBeamRepr",
"AstScrewBoltPatternRepr",
"AstCircleScrewBoltPatternRepr",
"AstCountAbleScrewBoltPatternRepr",
"AstFinitRectScrewBoltPatternRepr",
"AstInfinitRectScrewBoltPatternRepr",
"AstInfinitMidScrewBoltPatternRepr",
"AstAnchorPatternRepr",
"AstHeightKoteRepr",
"AstStructuralRepr",
"AstStructuralSingleSimpleFrameRepr",
"AstStructuralSingleSlopeFrameRepr",
"AstStructuralSingle3GFrameSymmRepr",
"AstStructuralMultipleRepr",
"AstStructuralBoxRepr",
"AstPassConObjRepr",
"AstDialogConObjRepr",
"AstUserDialogConObjRepr",
"AstRuleConObjRepr",
"AstWeldPatternRepr",
"AstMainPartRepr",
"AstAnlagenteilRepr",
"AstMarkFinderRepr",
"AstBeamClipCrossSectionRepr",
"AstConnHoleFeatRepr",
"AstConnHolePlateRepr",
"AstConnHoleBeamRepr",
"AstPickableCutRepr",
"AstGridRepr",
"AstCameraRepr",
"AstDimensionRepr",
"AstDimLineRepr",
"AstDimArcRepr",
"AstDimDiaRepr",
"AstDimSlopeRepr",
"AstDimensionArcChainRepr",
"AstDetailAnnotationRepr",
"AstDetailTextRepr",
"AstBomDetailTextRepr",
"AstBomTemplateTextRepr",
"AstDetailTableRepr",
"AstDetailWeldSymbolRepr",
"AstDetailHeightSymbolRepr",
"AstDetailBlockRepr",
"AstDetailCameraSymbolRepr",
"AstConnectorRepr",
"AstSpecialPartWithBlockRepr",
"AstDetailBomWithBlockRepr",
"AstDetailRevisionTableRepr",
"AstDetailFastDataRepr",
"AstPlateFoldRelationRepr",
"AstAtomicDetViewRepr",
"AstUserDefinedCSRepr",
"AstUserDefinedVectorRepr",
"AstUserDefinedPointRepr",
"AstModelViewBoxRepr",
"AstNodeRepr",
"AstDetailRunningDimRepr",
"AstContourConObjRepr",
"AstExternalStructuralRepr",
"AstDetBoltRepr",
"AstDetHoleRepr",
"AstDetWeldRepr",
"AstCompassRepr",
"AstDetailCompassRepr",
"AstDetSlabRepr",
"AstGratingRepr",
"AstDetCameraRepr",
"AstDetAnchorRepr",
"AstUserDefinedTemplateConnectionRepr",
"AstUserDefinedTemplateConnectionInstanceRepr"
		};


		/// <summary>
		/// Linear scan using string equality, which is ordinal and case-sensitive. It returns true
		/// on the first match, and false for null or for any name not in the list.
		/// </summary>
		private Boolean ClassSuported(String strClsName)
		{
			for (Int32 i = 0; i < m_strSupportedClasses.Length; i++)
			{
				if (m_strSupportedClasses[i] == strClsName)
				{
					return true;
				}
			}

			return false;
		}

	    /// <summary>
	    /// Returns the FilerObject wrapper for strhandle, typed as object. It returns null when the
	    /// class name is unsupported, there is no current document or database, or the handle gives
	    /// no id. strName only gates the lookup; the object found is not checked against it.
	    /// </summary>
	    public virtual object getEntity(String strName, String strhandle)
	    {
			object obj = null;

		 if (ClassSuported(strName))
		 {
				using (Document dwg = DocumentManager.GetCurrentDocument())
				{
					if (dwg != null)
					{
						using (OpenDatabase db = dwg.CurrentDatabase)
						{
							if (db != null)
							{
								// The lock is taken only after both the document and the database
								// are confirmed, and it is paired with the unlock below around
								// resolving and wrapping the handle.
								DocumentManager.LockCurrentDocument();

								using (ObjectId id = db.getFilerObjectIdFromHandle(strhandle))
								{
									if (id != null)
									{
										obj = FilerObject.GetFilerObject(id);
									}
								}
								// By this point the ObjectId's using block has disposed the id.
								// The database and document are disposed after this unlock.
								DocumentManager.UnlockCurrentDocument();
							}
						}
					}
				}
			}

		// Still null unless every check above passed.
		return obj;

	   } // getEntity()

    } // Resolver

} // Autodesk.AdvanceSteel.Application
