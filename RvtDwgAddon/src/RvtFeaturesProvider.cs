/*
 * Reads the features Revit applied to a structural framing family instance (opening cuts, start
 * and end shortenings, coping) and replays them on an Advance Steel beam. The constructor gathers
 * all three into properties at once. TransferFeaturesToSteelElement then turns each opening
 * contour into a multi-contour notch, each nonzero shortening into a BeamShortening feature, and
 * each coping element into a pair appended to the caller's list, posting a Revit warning for the
 * replaced features. Geometry helpers extract solids and find elements whose bounding boxes meet
 * the instance's original solids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RvtDwgAddon;
using RvtDwgAddon.Utils;


using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Steel;
using Autodesk.AdvanceSteel.Modelling;
using Autodesk.AdvanceSteel.ConstructionTypes;
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.Geometry;


namespace RvtDwgAddon
{
	class RvtFeaturesProvider
	{
		/// <summary>
		/// One sorted, end-to-end curve loop per Opening element depending on the beam; left empty
		/// when the beam's geometry is unmodified.
		/// </summary>
		CurveArrArray OpeningsContours { get; set; }
		/// <summary>
		/// Kept in Revit internal length units with the parameter's sign flipped; zero means no
		/// shortening is transferred.
		/// </summary>
		double StartShortening { get; set; }
		double EndShortening { get; set; }
		HashSet<ElementId> ElemsToCope { get; set; }

		internal RvtFeaturesProvider(FamilyInstance rvtBeam)
		{
			//STRUCTURAL ELEMENT DERIVED FEATURES CONSOLIDATION

			///OPENINGS
			GetOpeningsContours(rvtBeam);

			///EXTENSIONS/SHORTENINGS
			GetShortenings(rvtBeam);

			///COPING ELEMENTS
			GetElementsToCope(rvtBeam);
		}

		#region GetIntersectingElementsForFamilyInstance
		/// <summary>
		/// With getOriginal set and modified geometry, the uncut family geometry is read with
		/// references turned off; otherwise the current geometry is read. Either way it is moved by
		/// the total transform into model coordinates before solids are extracted.
		/// </summary>
		void GetOriginalOrCurrentSolids(FamilyInstance famInstance, out IEnumerable<Solid> solids, bool getOriginal = false)
		{
			solids = new List<Solid>();

			if (famInstance == null)
				return;

			Options gOptions = new Options();
			gOptions.ComputeReferences = true;
			gOptions.DetailLevel = ViewDetailLevel.Fine;
			gOptions.IncludeNonVisibleObjects = true;

			GeometryElement gElement = null;
			if (famInstance.HasModifiedGeometry() && getOriginal)
			{
				gOptions.ComputeReferences = false;
				gElement = famInstance.GetOriginalGeometry(gOptions);
				gElement = gElement.GetTransformed(famInstance.GetTotalTransform());
				solids = SteelModelUtilities.GetSolidsFromGeometryElem(gElement);
			}
			else
			{
				gElement = famInstance.get_Geometry(gOptions);
				gElement = gElement.GetTransformed(famInstance.GetTotalTransform());
				solids = SteelModelUtilities.GetSolidsFromGeometryElem(gElement);
			}
		}

		IEnumerable<Element> GetIntersectingElementsForFamilyInstance<TResult>(FamilyInstance famInstance) where TResult : Element
		{
			IEnumerable<Element> intersectingElements = new List<Element>();

			if (famInstance == null)
				return intersectingElements;

			//we need info on intersections only if geometry was modified
			if (!famInstance.HasModifiedGeometry())
				return intersectingElements;

			IEnumerable<Solid> inputSolids;
			// Boxes come from the original solids, so they cover the full uncut extent of the
			// instance.
			GetOriginalOrCurrentSolids(famInstance, out inputSolids, true);

			foreach (Solid solid in inputSolids)
			{
				BoundingBoxXYZ bbXYZ = solid.GetBoundingBox();
				// The box's Min and Max are local to its Transform, so both are mapped to model
				// coordinates before forming the search outline.
				var outline = new Outline(bbXYZ.Transform.OfPoint(bbXYZ.Min), bbXYZ.Transform.OfPoint(bbXYZ.Max));

				if (!outline.IsEmpty)
				{
					BoundingBoxIntersectsFilter bbFilter = new BoundingBoxIntersectsFilter(outline);

					IEnumerable<TResult> intersectingElementsFromBB =
						new FilteredElementCollector(famInstance.Document)
										.WherePasses(bbFilter)
										.OfType<TResult>()
										.Where(element => element.Id != famInstance.Id)
										.ToList();

					if (intersectingElementsFromBB != null &&
						 intersectingElementsFromBB.Any())
					{
						//stacking to one collection
						intersectingElements = intersectingElements.Union(intersectingElementsFromBB);
					}
				}
			}

			return intersectingElements;
		}
		#endregion

		#region GetOpeningsContours
		void GetOpeningsContours(FamilyInstance famInstance)
		{
			OpeningsContours = new CurveArrArray();

			if (famInstance == null || !famInstance.HasModifiedGeometry())
				return;

			// Only Opening elements dependent on the beam are collected; each boundary is
			// reordered into a connected chain before being stored.
			var dependents = famInstance.GetDependentElements(new ElementClassFilter(typeof(Opening)));
			if (dependents != null && dependents.Count > 0)
			{
				foreach (var depId in dependents)
				{
					var depEl = famInstance.Document.GetElement(depId) as Opening;
					if (depEl != null)
					{
						CurveArray depElContour = depEl.BoundaryCurves;
						if (depElContour != null && !depElContour.IsEmpty)
						{
							OpeningsContours.Append((SortCurves(depElContour.ToList())).ToCurveArray());
						}
					}
				}
			}
		}

		/// <summary>
		/// Chains curves end to start from the first one, reversing any curve whose end rather than
		/// start meets the chain end. Example: A p0→p1, B p2→p1, C p2→p0 gives A, B reversed
		/// (p1→p2), C. It makes count-1 passes and removes matches from the passed list, so a curve
		/// meeting no chain end is left out of the result and stays in that list.
		/// </summary>
		public static List<Curve> SortCurves(List<Curve> curves)
		{
			List<Curve> retVal = new List<Curve>();
			if (curves.Count == 0)
				return retVal;

			int last = curves.Count - 1;
			retVal.Add(curves.First());
			curves.RemoveAt(0);

			for (int i = 0; i < last; i++)
			{
				var curLast = retVal.Last();

				for (int j = 0; j < curves.Count; j++)
				{
					var cur = curves[j];
					var currLastP1 = curLast.GetEndPoint(1);
					var curP0 = cur.GetEndPoint(0);
					var curP1 = cur.GetEndPoint(1);
					if (currLastP1.IsAlmostEqualTo(curP0))
					{
						retVal.Add(cur);
						curves.RemoveAt(j);
						break;
					}
					else if (currLastP1.IsAlmostEqualTo(curP1))
					{
						retVal.Add(cur.CreateReversed());
						curves.RemoveAt(j);
						break;
					}
				}
			}

			return retVal;
		}
		#endregion

		void GetShortenings(FamilyInstance famInstance)
		{
			StartShortening = 0;
			EndShortening = 0;

			if (famInstance == null)
				return;

			Parameter shorteningParam = famInstance.get_Parameter(BuiltInParameter.STRUCTURAL_START_SHORTENING);
			if (shorteningParam != null)
			{
				// The parameter value is negated before storing; a value of 0.5 is stored as -0.5.
				StartShortening = shorteningParam.AsDouble() * -1.0;
			}

			shorteningParam = famInstance.get_Parameter(BuiltInParameter.STRUCTURAL_END_SHORTENING);
			if (shorteningParam != null)
			{
				EndShortening = shorteningParam.AsDouble() * -1.0;
			}
		}

		void GetElementsToCope(FamilyInstance famInstance)
		{
			ElemsToCope = new HashSet<ElementId>();

			if (famInstance == null)
				return;

			// The HashSet drops any duplicate ids returned by GetCopingIds.
			ElemsToCope = famInstance.GetCopingIds().ToHashSet();
		}


		internal void TransferFeaturesToSteelElement(FamilyInstance rvtBeam, Beam asBeam, ref List<Tuple<ElementId, ElementId>> elemsToCopeConn)
		{
			if (rvtBeam == null)
				return;

			///OPENINGS
			var elemInfo = new SteelInputMemberInfo(rvtBeam.Id, asBeam.GetUniqueId());

			// Each contour becomes its own notch, linked through elemInfo to both the Revit beam
			// id and the steel beam's unique id.
			var doc = rvtBeam.Document;
			foreach (CurveArray contour in OpeningsContours)
			{
				SteelModelCallback.CreateBeamMultiContourNotch(doc, contour, elemInfo);
			}
			// The opening warning is posted once per beam, however many contours became notches.
			if (OpeningsContours != null && OpeningsContours.Size > 0)
			{
				RvtExtWarnings.PostWarning(doc, rvtBeam.Id, RvtExtWarnings.ReplaceOpeningWithSteelContourCut);
			}

			///SHORTENINGS
			if (StartShortening != 0)
			{
				// 304.8 converts Revit's internal feet to millimetres; a stored -0.5 ft becomes a
				// -152.4 mm shortening at the start end.
				BeamShortening start = new BeamShortening(Beam.eEnd.kStart, StartShortening * 304.8);
				asBeam.AddFeature(start);
				RvtExtWarnings.PostWarning(doc, rvtBeam.Id, RvtExtWarnings.ReplaceExtensionWithShorteningModifier);
			}

			if (EndShortening != 0)
			{
				BeamShortening end = new BeamShortening(Beam.eEnd.kEnd, EndShortening * 304.8);
				asBeam.AddFeature(end);
				RvtExtWarnings.PostWarning(doc, rvtBeam.Id, RvtExtWarnings.ReplaceExtensionWithShorteningModifier);
			}

			///COPING ELEMENTS
			foreach (var lowerMemberId in ElemsToCope)
			{
				// Each pair is (coping element id, this beam id) and is added to the caller's
				// list; a warning is posted for every pair.
				var elemPair = new Tuple<ElementId, ElementId>(lowerMemberId, rvtBeam.Id);
				elemsToCopeConn.Add(elemPair);
				RvtExtWarnings.PostWarning(doc, rvtBeam.Id, RvtExtWarnings.ReplaceCopeWithSteelParamCut);
			}
		}
	}
}//ns: RvtDwgAddon
