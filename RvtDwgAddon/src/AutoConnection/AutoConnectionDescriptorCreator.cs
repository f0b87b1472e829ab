/*
 * Builds an auto-connection descriptor from a structural object's data, choosing a builder by
 * object type. Null inputs and unlisted types give null. Steel beams get start, end and body zones
 * sized by one profile value. Concrete beams and continuous footings get only a body zone.
 * Isolated footings and planar objects get an outline polyline plus a potential-connection volume
 * grown by a gap of 100 plus four times the height or thickness.
 */
using Autodesk.AdvanceSteel.AutoConnection;
using Autodesk.AdvanceSteel.Geometry;
using Autodesk.AdvanceSteel.Profiles;
using Autodesk.Revit.DB;
using RvtDwgAddon.FamilyProfile;
using System;
using System.Linq;

namespace RvtDwgAddon.AutoConnection
{
  class AutoConnectionDescriptorCreator
  {
    internal static AutoConnectionDescriptor Create(Document doc, ObjectData data)
    {
      if (doc == null || data == null)
        return null;

      AutoConnectionDescriptor desc = null;
      // Types not listed here leave desc null.
      switch (data.ObjectType)
      {
        case ObjectData.StructuralObjectType.Beam:
          desc = CreateBeamDescriptor(doc, (BeamData)data);
          break;
        case ObjectData.StructuralObjectType.ConcreteBeam:
        // Continuous footings take the concrete path and must carry BeamData.
        case ObjectData.StructuralObjectType.FootingContinuous:
          desc = CreateConcreteDescriptor(doc, (BeamData)data);
          break;
        case ObjectData.StructuralObjectType.FootingIsolated:
          desc = CreateFootingDescriptor((FootingIsolatedData)data);
          break;
        case ObjectData.StructuralObjectType.Slab:
        case ObjectData.StructuralObjectType.Wall:
        case ObjectData.StructuralObjectType.Plate:
          desc = CreatePlanarObjectDescriptor((PlanarObjectData)data);
          break;
      }
      return desc;
    }

    static AutoConnectionDescriptor CreateBeamDescriptor(Document doc, BeamData data)
    {
      var desc = new BeamAutoConnectionDescriptor();

      // Called on the passed data before any geometry is derived from it.
      data.RemoveCutBacks();

      var profType = data.ProfType;
      // Without a profile, an empty beam descriptor with no zones is returned rather than null.
      if (profType == null)
        return desc;

      Point3d pnt1, pnt2;
      profType.GetGeomExtents(out pnt1, out pnt2);
      // Angle to X of the vector from the extents' center to pnt2, folded into 0..π/2. Example:
      // extents (0,0)-(100,200) give center (50,100) and vecEnd (50,100), so the angle is atan(2)
      // ≈ 1.107; an angle of 2.0 would become π-2 ≈ 1.14.
      var vecDir = pnt1 - pnt2;
      vecDir = vecDir * 0.5;
      Point3d center = pnt1 + vecDir;
      Vector3d vecEnd = (pnt2 - center);
      double angle = Vector3d.kXAxis.GetAngleTo(vecEnd);
      if (angle > Math.PI / 2)
        angle = Math.PI - angle;

      string sectionClass;
      string sectionName;
      profType.GetSectionClass(out sectionClass, out sectionName);

      // The profile's kRight value is the margin and Limits for all three zones.
      double flangeThickness = profType.GetGeometricalData(ProfileType.eCommonData.kRight);

      var beamHelp = new BeamHelper(profType, data);

      // The start and end zones grow from a single point, giving boxes around each physical end;
      // the body box spans both ends.
      var startEnd1 = new Extents();
      startEnd1.Extend(beamHelp.PhysStartPoint);
      startEnd1.Inflate(flangeThickness);
      var start1 = new ConnectionZoneNode(desc);
      start1.Limits = flangeThickness;
      start1.Key = ConnectionZone.ZoneId.kBeamStartConnection;
      start1.GeomExtents = startEnd1;

      var startEnd2 = new Extents();
      startEnd2.Extend(beamHelp.PhysEndPoint);
      startEnd2.Inflate(flangeThickness);
      var end1 = new ConnectionZoneNode(desc);
      end1.Limits = flangeThickness;
      end1.Key = ConnectionZone.ZoneId.kBeamEndConnection;
      end1.GeomExtents = startEnd2;

      var startEndMid = new Extents();
      startEndMid.Extend(beamHelp.PhysStartPoint);
      startEndMid.Extend(beamHelp.PhysEndPoint);
      startEndMid.Inflate(flangeThickness);
      var body = new ConnectionZoneVolume(desc);
      body.Limits = flangeThickness;
      body.Key = ConnectionZone.ZoneId.kMidConnection;
      body.GeomExtents = startEndMid;

      desc.ObjectType = Autodesk.AdvanceSteel.CADAccess.FilerObject.eObjectType.kBeam;
      // IsColumn is the only input that decides between the two roles.
      desc.ModelRole = data.IsColumn ? "Column" : "Rafter";
      desc.SectionName = data.FullSectionName;
      desc.SectionClass = sectionClass;
      desc.DSTVType = profType.GetDSTVValues().DSTVType;
      desc.AngleForWebTest = angle;
      desc.CS = beamHelp.PhysCSMid;
      desc.SetLine(new LineSeg3d(beamHelp.PhysStartPoint, beamHelp.PhysEndPoint));
      desc.SetAllZones(start1, end1, body);

      return desc;
    }

    static AutoConnectionDescriptor CreateConcreteDescriptor(Document doc, BeamData data)
    {
      var desc = new ConcreteBeamAutoConnectionDescriptor();

      data.RemoveCutBacks();

      var profType = data.ProfType;
      if (profType == null)
        return desc;


      double flangeThickness = profType.GetGeometricalData(ProfileType.eCommonData.kRight);

      var beamHelp = new BeamHelper(profType, data);

      var startEndMid = new Extents();
      startEndMid.Extend(beamHelp.PhysStartPoint);
      startEndMid.Extend(beamHelp.PhysEndPoint);
      startEndMid.Inflate(flangeThickness);
      var body = new ConnectionZoneVolume(desc);
      body.Limits = flangeThickness;
      body.Key = ConnectionZone.ZoneId.kMidConnection;
      body.GeomExtents = startEndMid;

      desc.ObjectType = Autodesk.AdvanceSteel.CADAccess.FilerObject.eObjectType.kConcreteBeam;
      desc.ModelRole = "Foundation";
      desc.CS = beamHelp.PhysCSMid;
      desc.SetLine(new LineSeg3d(beamHelp.PhysStartPoint, beamHelp.PhysEndPoint));
      desc.SetBodyZone(body);

      return desc;
    }

    static AutoConnectionDescriptor CreateFootingDescriptor(FootingIsolatedData data)
    {
      var desc = new SurfaceElemAutoConnectionDescriptor();
      // Example: Height 500 gives a gap of 2100.
      double gap = 100 + 4 * data.Height;
      var startEndMid = new Extents();
      // Eight corners of a box centered on the local origin in XY, spanning z 0 to Height. After
      // translation, data.Origin is the center of the bottom face.
      startEndMid.Extend(new Point3d(-data.Length / 2, data.Width / 2, 0));
      startEndMid.Extend(new Point3d(data.Length / 2, data.Width / 2, 0));
      startEndMid.Extend(new Point3d(data.Length / 2, -data.Width / 2, 0));
      startEndMid.Extend(new Point3d(-data.Length / 2, -data.Width / 2, 0));
      startEndMid.Extend(new Point3d(-data.Length / 2, data.Width / 2, data.Height));
      startEndMid.Extend(new Point3d(data.Length / 2, data.Width / 2, data.Height));
      startEndMid.Extend(new Point3d(data.Length / 2, -data.Width / 2, data.Height));
      startEndMid.Extend(new Point3d(-data.Length / 2, -data.Width / 2, data.Height));

      var mat = new Matrix3d();
      mat.SetToTranslation(data.Origin - Point3d.kOrigin);
      startEndMid.TransformBy(mat);

      var surf = new Polyline3d();
      // A rectangle at mid-height, moved by the same translation as the box.
      surf.Append(new Point3d(-data.Length / 2, data.Width / 2, data.Height / 2));
      surf.Append(new Point3d(data.Length / 2, data.Width / 2, data.Height / 2));
      surf.Append(new Point3d(data.Length / 2, -data.Width / 2, data.Height / 2));
      surf.Append(new Point3d(-data.Length / 2, -data.Width / 2, data.Height / 2));
      surf.Reinitialize();
      surf.TransformBy(mat);

      desc.ObjectType = Autodesk.AdvanceSteel.CADAccess.FilerObject.eObjectType.kSurfaceElem;
      desc.ModelRole = "Foundation";
      desc.SetPolyline(surf);
      // Inflated after the polyline is set, so only the zone volume grows by the gap.
      startEndMid.Inflate(gap);

      var body = new ConnectionZoneVolume(desc);
      body.Limits = gap;
      body.Key = ConnectionZone.ZoneId.kPotentialConnection;
      body.GeomExtents = startEndMid;

      desc.SetBodyZone(body);

      return desc;
    }

    private static AutoConnectionDescriptor CreatePlanarObjectDescriptor(PlanarObjectData data)
    {
      SurfaceElemAutoConnectionDescriptor desc = new SurfaceElemAutoConnectionDescriptor();
      Autodesk.AdvanceSteel.Geometry.Point3d minCorner;
      Autodesk.AdvanceSteel.Geometry.Point3d maxCorner;
      data.Contour.GetExtents(out minCorner, out maxCorner);

      // Example: Thickness 200 gives a gap of 900 around the contour's extents.
      double gap = 100 + 4 * data.Thickness;
      var extent = new Extents();
      extent.Extend(minCorner);
      extent.Extend(maxCorner);
      extent.Inflate(gap);

      // Plates get their own type and role; Slab and Wall differ only in type and both get the
      // role "Foundation".
      if (data.ObjectType == ObjectData.StructuralObjectType.Plate)
      {
        desc.ObjectType = Autodesk.AdvanceSteel.CADAccess.FilerObject.eObjectType.kPlate;
        desc.ModelRole = "Plate";
      }
      else
      {
        desc.ObjectType = data.ObjectType == ObjectData.StructuralObjectType.Slab ?
          Autodesk.AdvanceSteel.CADAccess.FilerObject.eObjectType.kSlab : 
          Autodesk.AdvanceSteel.CADAccess.FilerObject.eObjectType.kWall;
        desc.ModelRole = "Foundation";
      }

      desc.SetPolyline(new Polyline3d(data.Contour));

      var body = new ConnectionZoneVolume(desc);
      body.Limits = gap;
      body.Key = ConnectionZone.ZoneId.kPotentialConnection;
      body.GeomExtents = extent;
      desc.SetBodyZone(body);

      return desc;
    }


  }

}
