/*
 * Finds where a beam's physical start and end points lie, and a coordinate system at their
 * midpoint. Matrices are chained from profile space (reference-axis offset, Y/Z offsets, an axis
 * permutation) into a frame at each end, built from the beam axis and normal. The constructor does
 * all the point work; PhysCSMid recomputes the mid frame from the stored points.
 */
using System;
using Autodesk.AdvanceSteel.Geometry;
using Autodesk.AdvanceSteel.Profiles;
using RvtDwgAddon.FamilyProfile;

namespace RvtDwgAddon.AutoConnection
{
  class BeamHelper
  {
    BeamData _data;
    ProfileType _profType;

    Point3d _startPoint;
    Point3d _endPoint;

    internal BeamHelper(ProfileType profType, BeamData beamData)
    {
      _data = beamData;
      _profType = profType;

      Matrix3d mProfile2Local = GetMatProf2Local();

      // X points from the end toward the start, and Y is Z × X, flipped for mirrored beams.
      var xAxis = _data.StartPoint.Subtract(_data.EndPoint).Normalize();
      var zAxis = _data.Normal.Normalize();
      var yAxis = zAxis.CrossProduct(xAxis);
      if (_data.IsMirrored)
        yAxis *= -1;

      var matLocal2CSStart = new Matrix3d();
      matLocal2CSStart.SetCoordSystem(_data.StartPoint, xAxis, yAxis, zAxis);
      matLocal2CSStart *= mProfile2Local;

      var matLocal2CSEnd = new Matrix3d();
      matLocal2CSEnd.SetCoordSystem(_data.EndPoint, xAxis, yAxis, zAxis);
      matLocal2CSEnd *= mProfile2Local;
      
      // A default point is sent through each end's full matrix, so each physical point is that
      // point's image in the beam's frame.
      _startPoint = new Point3d();
      _endPoint = new Point3d();
      _startPoint.TransformBy(matLocal2CSStart);
      _endPoint.TransformBy(matLocal2CSEnd);
    }

    internal Point3d PhysStartPoint { get { return _startPoint; } }
    internal Point3d PhysEndPoint { get { return _endPoint; } }
    

    // The mid between PhysStartPoint and PhysEndPoint
    internal Matrix3d PhysCSMid
    {
      // Maps profile space to the mid frame, with the axis permutation undone on the right.
      get { return this.GetMatProf2WCSMidCS() * this.GetMatSysAsXY2Sys().GetInverse(); }
    }



    // The matrix that transforms the positioning coords to a local coordinate system (relative to first point)
    Autodesk.AdvanceSteel.Geometry.Matrix3d GetMatProf2Local()
    {
      return GetMatSysAsXY2Sys() * GetMatSys2Phys2d();
    }

    // Transforms Sys coordinates into physical 2d coordinates
    Autodesk.AdvanceSteel.Geometry.Matrix3d GetMatSys2Phys2d()
    {
      Autodesk.AdvanceSteel.Geometry.Vector3d offsetVect = new Autodesk.AdvanceSteel.Geometry.Vector3d(_data.OffsetOnY, _data.OffsetOnZ, 0);

      // mirror offset on Y
      if (_data.IsMirrored)
        offsetVect.x *= -1;

      return Autodesk.AdvanceSteel.Geometry.Matrix3d.GetTranslation(offsetVect) * GetMatRef2Rod() * GetMatPhys2Ref();
    }

    Autodesk.AdvanceSteel.Geometry.Matrix3d GetMatPhys2Ref()
    {
      Autodesk.AdvanceSteel.Geometry.Vector3d vect;
      _profType.GetRefOffset((ProfileType.eRefAxis)_data.RefAxis, out vect);

      // The negated reference-axis offset moves the chosen reference point to the origin.
      return Autodesk.AdvanceSteel.Geometry.Matrix3d.GetTranslation(new Autodesk.AdvanceSteel.Geometry.Vector3d(-vect.x, -vect.y, 0));
    }

    Autodesk.AdvanceSteel.Geometry.Matrix3d GetMatRef2Rod()
    {
      // Rotation by 0 about Z, so this step changes nothing.
      return Autodesk.AdvanceSteel.Geometry.Matrix3d.GetRotation(0, Autodesk.AdvanceSteel.Geometry.Vector3d.kZAxis);
    }

    Autodesk.AdvanceSteel.Geometry.Matrix3d GetMatSysAsXY2Sys()
    {
      var mat = new Autodesk.AdvanceSteel.Geometry.Matrix3d();
      var matVals = mat.Values;

      // Zeroes the diagonal and puts ones at [0][2], [1][0] and [2][1], making the first three
      // rows a cyclic permutation of the axes.
      matVals[0][2] = 1;  matVals[0][0] = 0; 
      matVals[1][0] = 1;  matVals[1][1] = 0; 
      matVals[2][1] = 1;  matVals[2][2] = 0; 

      mat.Values = matVals;

      return mat;
    }


    Autodesk.AdvanceSteel.Geometry.Matrix3d GetMatProf2WCSMidCS()
    {
      return GetSysCSMid() * GetMatProf2Local();
    }

    Autodesk.AdvanceSteel.Geometry.Matrix3d GetSysCSMid()
    {
      Vector3d vecX = (_startPoint - _endPoint).Normalize();
      Vector3d vecY = new Vector3d();
      Vector3d vecZ = _data.Normal;
      if (!(-0.00000001 < vecX.GetLength() && vecX.GetLength() < -0.00000001))
      {
        vecY = vecZ.CrossProduct(vecX).Normalize();
      }
      else
      {
        vecX = Vector3d.kXAxis;
        vecY = Vector3d.kYAxis;
        vecZ = Vector3d.kZAxis;
      }

      // Z is rebuilt as X × Y, so the frame is orthogonal even when Normal is not perpendicular to
      // the beam.
      vecZ = vecX.CrossProduct(vecY);

      var mirroredFlag = _data.IsMirrored;
      if (mirroredFlag)
        vecY *= -1;

      Autodesk.AdvanceSteel.Geometry.Matrix3d matPos2local = new Autodesk.AdvanceSteel.Geometry.Matrix3d();
      // Origin is the midpoint of the two physical points.
      matPos2local.SetCoordSystem(_startPoint + (_endPoint - _startPoint) / 2, vecX, vecY, vecZ);

      return matPos2local;
    }

  }
}
