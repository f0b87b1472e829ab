/*
 * Builds the corner points of a standard anchor plate outline, centred on the origin, from the
 * plate shape, one or two lengths and, for a parallelogram only, an angle in radians. Each call
 * returns a new collection, and Custom or unrecognised shapes throw ArgumentException instead.
 */
using System;
using System.Collections.ObjectModel;
using System.Numerics;
using PE.Model.Common.Entities;
using PE.Model.Common.Interfaces;

namespace PE.Model.Entities.Baseplate.ProjectDesign.Enums
{
    public static class AnchorPlateShapeExtensions
    {
        public static Collection<IPoint2D> GetPointsOnly(
            this PlateShape plateShape,
            double lengthA,
            double lengthB,
            double paralelogramAngle)
        {
            Collection<IPoint2D> shapePointsCollection = new Collection<IPoint2D>();
            double a;
            double b;
            double c;
            switch (plateShape)
            {
                // lengthA is the width along X and lengthB the height along Y; corners run
                // counter-clockwise from bottom-left, so 4 and 2 give (-2,-1), (2,-1), (2,1),
                // (-2,1).
                case PlateShape.Rectangular:
                    b = lengthA;
                    c = lengthB;
                    shapePointsCollection.Add(new Point2D(-b / 2, -c / 2));
                    shapePointsCollection.Add(new Point2D(b / 2, -c / 2));
                    shapePointsCollection.Add(new Point2D(b / 2, c / 2));
                    shapePointsCollection.Add(new Point2D(-b / 2, c / 2));
                    break;
                // Vertices lie on the axes, listed left, bottom, right, top; lengthA spans X and
                // lengthB spans Y.
                case PlateShape.Diamond:
                    a = lengthA;
                    b = lengthB;
                    shapePointsCollection.Add(new Point2D(-a / 2, 0.0));
                    shapePointsCollection.Add(new Point2D(0.0, -b / 2));
                    shapePointsCollection.Add(new Point2D(a / 2, 0.0));
                    shapePointsCollection.Add(new Point2D(0.0, b / 2));
                    break;
                case PlateShape.Triangular:
                    a = lengthA;
                    // Equilateral triangle of side lengthA with its centroid at the origin: the
                    // base sits a third of the height below and the apex two thirds above, so side
                    // 6 puts the base near -1.732 and the apex near 3.464.
                    double triangularHeight = a * Math.Sqrt(3) / 2.0;
                    shapePointsCollection.Add(new Point2D(-a / 2, -triangularHeight / 3.0));
                    shapePointsCollection.Add(new Point2D(a / 2, -triangularHeight / 3.0));
                    shapePointsCollection.Add(new Point2D(0.0, 2.0 * triangularHeight / 3.0));
                    break;
                case PlateShape.Hexagonal:
                    a = lengthA;
                    // lengthA is both the side and the centre-to-vertex distance; c is half the
                    // distance across flats, leaving two vertices on the X axis.
                    c = a * Math.Sqrt(3) / 2.0;
                    shapePointsCollection.Add(new Point2D(-a, 0.0));
                    shapePointsCollection.Add(new Point2D(-a / 2, -c));
                    shapePointsCollection.Add(new Point2D(a / 2, -c));
                    shapePointsCollection.Add(new Point2D(a, 0.0));
                    shapePointsCollection.Add(new Point2D(a / 2, c));
                    shapePointsCollection.Add(new Point2D(-a / 2, c));
                    break;
                case PlateShape.Circular:
                    // lengthA is the diameter; 64 points spaced 5.625 degrees apart, starting at
                    // (radius, 0), approximate the circle.
                    double radius = lengthA / 2.0;
                    for (int i = 0; i < 64; i++)
                    {
                        var angle = i * 2 * Math.PI / 64.0;
                        shapePointsCollection.Add(new Point2D(
                            radius * Math.Cos(angle), 
                            radius * Math.Sin(angle)));
                    }

                    break;
                case PlateShape.Parallelogram:
                {
                    double x = lengthA;
                    double y = lengthB;
                    // The sides parallel to Y have length lengthB at x = ±lengthA/2, and the other
                    // two tilt by π/2 minus paralelogramAngle, so π/2 gives a rectangle.
                    double angle = (Math.PI / 2) - paralelogramAngle;
                    double opp = Math.Tan(angle) * x;
                    double h = Math.Sqrt(Math.Pow(x, 2) + Math.Pow(opp, 2));
                    Vector2 vect0 = new Vector2(0f, (float)y);
                    // Rotating (h/2, 0) yields (lengthA/2, lengthA/2·tan(angle)) in single
                    // precision; lengthA 4, lengthB 2 and angle π/4 give (-2,-3), (2,1), (2,3),
                    // (-2,-1).
                    Vector2 vect1 = Vector2.Transform(new Vector2((float)(h / 2d), 0f), Matrix3x2.CreateRotation((float)angle));
                    Vector2 vect3 = vect0 / 2f + vect1;
                    Vector2 vect2 = vect3 - vect0;
                    Vector2 vect4 = -vect3;
                    Vector2 vect5 = vect4 + vect0;
                    shapePointsCollection.Add(new Point2D(vect4.X, vect4.Y));
                    shapePointsCollection.Add(new Point2D(vect2.X, vect2.Y));
                    shapePointsCollection.Add(new Point2D(vect3.X, vect3.Y));
                    shapePointsCollection.Add(new Point2D(vect5.X, vect5.Y));
                    break;
                }
                case PlateShape.Custom:
                    throw new ArgumentException("PlateShape.Custom", "Custom");
                default:
                    throw new ArgumentException("Unknown shape.", "Invalid shape");
            }
            return shapePointsCollection;
        }
    }
}
