/*
 * Creates beams, plates, patterns, welds and features in the current document, then reads them
 * back. It checks geometry, storage, transactions, filters, database events and visitor dispatch.
 * Writes happen inside a DocumentAccess scope: disposing it ends the transaction and keeps the
 * objects, while DiscardAllChanges cancels it and removes them. FindByHandle reopens an object
 * from the current database by its handle, which shows what was kept. Some tests build objects
 * without writing them at all.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AdvanceSteel.Arrangement;
using Autodesk.AdvanceSteel.BuildingStructure;
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.CADLink.Database;
using Autodesk.AdvanceSteel.ConstructionTypes;
using Autodesk.AdvanceSteel.Contours;
using Autodesk.AdvanceSteel.DocumentManagement;
using Autodesk.AdvanceSteel.Geometry;
using Autodesk.AdvanceSteel.Modelling;
using Autodesk.AdvanceSteel.StructuralAnalysis;
using Xunit;

namespace Tests.Steel
{
    /// <summary>
    /// Steel objects made in the current document inside a transaction, as the add-in makes them.
    /// </summary>
    [Collection("Steel kernel")]
    public class SteelModelTests
    {
        private static Plate NewPlate()
        {
            // A 200 by 100 plate in the XY plane, placed at (100, 50, 0).
            return new Plate(new Plane(new Point3d(), Vector3d.kZAxis), new Point3d(100, 50, 0), 200, 100);
        }

        /// <summary>
        /// Looks the handle up in the current database and opens the object, or returns null when
        /// no id is found; the document, database and id are disposed on return.
        /// </summary>
        private static FilerObject FindByHandle(string handle)
        {
            using (Document doc = DocumentManager.GetCurrentDocument())
            using (OpenDatabase db = doc.CurrentDatabase)
            using (ObjectId id = db.getFilerObjectIdFromHandle(handle))
                return id == null ? null : DatabaseManager.Open(id);
        }

        [Fact]
        public void BeamInATransaction()
        {
            string handle;
            using (new DocumentAccess(DocumentManager.GetCurrentDocument()))
            {
                StraightBeam beam = new StraightBeam("HEA 200", new Point3d(0, 0, 0), new Point3d(0, 0, 3000), Vector3d.kXAxis);
                beam.WriteToDb();
                // The angle is set after WriteToDb and still reaches the stored beam, as the
                // read-back shows.
                beam.Angle = 0.5;
                handle = beam.Handle;
            }

            // IsType fails unless the reopened object is a StraightBeam, and returns it typed.
            StraightBeam found = Assert.IsType<StraightBeam>(FindByHandle(handle));
            Assert.Equal(0.5, found.Angle);
            Assert.Equal(3000, found.SysLength, 9);
            // GetPointAtEnd measures back from the end: 1000 back from (0,0,3000) along Z is
            // (0,0,2000).
            Assert.True(found.GetPointAtEnd(1000).IsEqualTo(new Point3d(0, 0, 2000)));
        }

        [Fact]
        public void PlateInATransaction()
        {
            string handle;
            using (new DocumentAccess(DocumentManager.GetCurrentDocument()))
            {
                Plate plate = NewPlate();
                plate.Thickness = 20;
                plate.WriteToDb();
                handle = plate.Handle;
            }

            Plate found = Assert.IsType<Plate>(FindByHandle(handle));
            Assert.Equal(20, found.Thickness);
            Assert.Equal(200, found.Length, 9);
            Assert.Equal(100, found.Width, 9);
            // 200 × 100 gives an area of 20000; the weight is the volume 20000 × 20 = 400000 times
            // 7.85e-6, which is 3.14.
            Assert.Equal(20000, found.GetArea(), 9);
            Assert.True(found.IsRectangular());
            Assert.Equal(20000 * 20 * 7.85e-6, found.GetWeight(), 9);
        }

        [Fact]
        public void RoundAndPolygonPlates()
        {
            Plane plane = new Plane(new Point3d(0, 0, 10), Vector3d.kZAxis);

            // A radius makes a round plate; an array of points makes a polygon plate.
            Plate round = new Plate(plane, new Point3d(0, 0, 10), 50);
            Plate triangle = new Plate(plane, new[] { new Point3d(0, 0, 0), new Point3d(30, 0, 0), new Point3d(0, 40, 0) });

            Assert.Equal(50, round.Radius, 9);
            Assert.Equal(Math.PI * 2500, round.GetArea(), 9);
            // A right triangle with legs 30 and 40 has area 30 × 40 / 2 = 600 and hypotenuse 50,
            // so its perimeter is 30+40+50 = 120.
            Assert.Equal(600, triangle.GetArea(), 9);
            Assert.Equal(120, triangle.GetCircumference(), 9);
            Assert.False(triangle.IsRectangular());
        }

        [Fact]
        public void AbortedTransactionTakesItsObjectsAway()
        {
            string handle;
            using (DocumentAccess access = new DocumentAccess(DocumentManager.GetCurrentDocument()))
            {
                Plate plate = NewPlate();
                plate.WriteToDb();
                handle = plate.Handle;
                // Inside the open transaction the written plate can already be found.
                Assert.NotNull(FindByHandle(handle));
                access.DiscardAllChanges();
            }

            // After the discard the handle no longer resolves, so FindByHandle returns null.
            Assert.Null(FindByHandle(handle));
        }

        [Fact]
        public void TransactionEventsTellOfStartEndAndCancel()
        {
            List<string> events = new List<string>();
            TransactionManager.TransactionStateEvent started = db => events.Add("started " + db.getFileName());
            TransactionManager.TransactionStateEvent ended = db => events.Add("ended");
            TransactionManager.TransactionStateEvent canceled = db => events.Add("canceled");
            TransactionManager.TransactionStartedEvent += started;
            TransactionManager.TransactionEndedEvent += ended;
            TransactionManager.TransactionCanceledEvent += canceled;
            // The transaction events are static, so the handlers are removed in finally even if a
            // DocumentAccess call throws.
            try
            {
                // An empty scope still starts and ends a transaction; the second scope starts one
                // and cancels it through DiscardAllChanges.
                using (new DocumentAccess(DocumentManager.GetCurrentDocument()))
                {
                }
                using (DocumentAccess access = new DocumentAccess(DocumentManager.GetCurrentDocument()))
                    access.DiscardAllChanges();
            }
            finally
            {
                TransactionManager.TransactionStartedEvent -= started;
                TransactionManager.TransactionEndedEvent -= ended;
                TransactionManager.TransactionCanceledEvent -= canceled;
            }

            // Only the start handler records the database's file name.
            Assert.Equal(new[] { "started Drawing1.dwg", "ended", "started Drawing1.dwg", "canceled" }, events);
        }

        [Fact]
        public void AnchorPatternConnectedToItsPlate()
        {
            using (new DocumentAccess(DocumentManager.GetCurrentDocument()))
            {
                Plate plate = NewPlate();
                plate.WriteToDb();
                AnchorPattern anchors = new AnchorPattern(new Point3d(-100, -80, 0), new Point3d(100, 80, 0), Vector3d.kXAxis, Vector3d.kYAxis);
                anchors.WriteToDb();

                // Three columns by two rows make six screws.
                anchors.Nx = 3;
                anchors.Ny = 2;
                anchors.Dx = 100;
                anchors.ScrewDiameter = 16;
                anchors.Standard = "14399-4";
                // Connect makes the plate the pattern's driver and lists the pattern among the
                // plate's drivens.
                anchors.Connect(new HashSet<FilerObject> { plate }, AtomicElement.eAssemblyLocation.kInShop);

                Assert.Equal(6, anchors.NumberOfScrews);
                // The two corners span 200 along X and 160 along Y; with two rows, the single row
                // spacing Dy is the full 160.
                Assert.Equal(200, anchors.Wx, 9);
                Assert.Equal(160, anchors.Dy, 9);
                Assert.Equal(16, anchors.ScrewDiameter);
                // The standard is read from the object opened again by handle, not from the
                // instance set here.
                Assert.Equal("14399-4", ((ScrewBoltPattern)FindByHandle(anchors.Handle)).Standard);
                Assert.Equal(new[] { plate.Handle }, anchors.Drivers.Select(id => id.Handle));
                Assert.Contains(anchors.Handle, plate.Drivens.Select(id => id.Handle));
            }
        }

        [Fact]
        public void CircularPatterns()
        {
            // Giving a radius and a screw count makes a circular arrangement.
            AnchorPattern anchors = new AnchorPattern(new Point3d(), Vector3d.kXAxis, Vector3d.kYAxis) { Radius = 100, NumberOfScrews = 5 };
            CircleScrewBoltPattern bolts = new CircleScrewBoltPattern(new Point3d(), Vector3d.kXAxis, Vector3d.kYAxis) { NumberOfScrews = 4 };

            Assert.Equal(Arranger.eArrangerType.kCircle, anchors.ArrangerType);
            Assert.Equal(5, anchors.NumberOfScrews);
            // The count is read through the BoltPattern base type.
            Assert.Equal(4, ((BoltPattern)bolts).NumberOfScrews);
        }

        [Fact]
        public void WeldJoiningTwoParts()
        {
            using (new DocumentAccess(DocumentManager.GetCurrentDocument()))
            {
                Plate plate = NewPlate();
                plate.WriteToDb();
                StraightBeam beam = new StraightBeam("IPE 200", new Point3d(100, 50, 0), new Point3d(100, 50, 2000), Vector3d.kXAxis);
                beam.WriteToDb();
                WeldPoint weld = new WeldPoint(new Point3d(100, 50, 0), Vector3d.kXAxis, Vector3d.kYAxis);
                weld.WriteToDb();

                weld.Thickness = 6;
                // Only the upper seam gets a thickness; the lower one reads 0.
                weld.SetSeamThickness(WeldPattern.eSeamPosition.kUpper, 5);
                // Connect lists the parts as the weld's drivers in the order passed, plate then
                // beam.
                weld.Connect(new FilerObject[] { plate, beam }, AtomicElement.eAssemblyLocation.kOnSite);

                Assert.Equal(6, weld.Thickness);
                Assert.Equal(5, weld.GetSeamThickness(WeldPattern.eSeamPosition.kUpper));
                Assert.Equal(0, weld.GetSeamThickness(WeldPattern.eSeamPosition.kLower));
                Assert.Equal(new[] { plate.Handle, beam.Handle }, weld.Drivers.Select(id => id.Handle));
            }
        }

        [Fact]
        public void ShorteningFeatureOnABeam()
        {
            using (new DocumentAccess(DocumentManager.GetCurrentDocument()))
            {
                StraightBeam beam = new StraightBeam("HEA 200", new Point3d(), new Point3d(4000, 0, 0), Vector3d.kZAxis);
                beam.WriteToDb();
                BeamShortening start = new BeamShortening(Beam.eEnd.kStart, 150);

                beam.AddFeature(start);

                // The shortening cuts 150 off the start, so GetLength gives 4000 - 150 = 3850,
                // while SysLength keeps the full 4000 between the system points.
                Assert.Equal(3850, beam.GetLength(), 9);
                Assert.Equal(4000, beam.SysLength, 9);
                // GetBeam leads back from the feature to the beam it was added to.
                Assert.Equal(beam.Handle, start.GetBeam().Handle);
                Assert.Equal(Beam.eEnd.kStart, start.End);
                // The feature went to the beam's database.
                Assert.IsType<BeamShortening>(FindByHandle(start.Handle));
            }
        }

        [Fact]
        public void ModelObjectsThroughAClassFilter()
        {
            using (new DocumentAccess(DocumentManager.GetCurrentDocument()))
            {
                StraightBeam beam = new StraightBeam("HEA 200", new Point3d(), new Point3d(1000, 0, 0), Vector3d.kZAxis);
                beam.WriteToDb();
                Plate plate = NewPlate();
                plate.WriteToDb();
                ClassTypeFilter beams = new ClassTypeFilter();
                // Rejects everything, then accepts kBeam as a base class, so derived types such as
                // the straight beam pass.
                beams.RejectAllFirst();
                beams.AppendAcceptedBaseClass(FilerObject.eObjectType.kBeam);
                ClassTypeFilter allButPlates = new ClassTypeFilter();
                // Accepts everything, then rejects the plate class only.
                allButPlates.AcceptAllFirst();
                allButPlates.AppendRejectedClass(FilerObject.eObjectType.kPlate);

                ObjectId[] all, onlyBeams, noPlates;
                DatabaseManager.GetModelObjectIds(out all);
                DatabaseManager.GetModelObjectIds(out onlyBeams, beams);
                DatabaseManager.GetModelObjectIds(out noPlates, allButPlates);

                Assert.Contains(plate.Handle, all.Select(id => id.Handle));
                Assert.Contains(beam.Handle, onlyBeams.Select(id => id.Handle));
                Assert.DoesNotContain(plate.Handle, onlyBeams.Select(id => id.Handle));
                Assert.Contains(beam.Handle, noPlates.Select(id => id.Handle));
                Assert.DoesNotContain(plate.Handle, noPlates.Select(id => id.Handle));
            }
        }

        [Fact]
        public void OpenDatabaseTellsOfAppendedChangedAndErasedObjects()
        {
            List<string> events = new List<string>();
            using (Document doc = DocumentManager.GetCurrentDocument())
            using (OpenDatabase db = doc.CurrentDatabase)
            using (new DocumentAccess(doc))
            {
                // The handlers are attached before the plate is written, so the append is seen.
                db.ObjectAppended += (s, e) => events.Add("appended " + e.Obj.Handle);
                db.ObjectModified += (s, e) => events.Add("modified " + e.Obj.Handle);
                db.ObjectErased += (s, e) => events.Add("erased " + e.Obj.Handle);
                Plate plate = NewPlate();

                plate.WriteToDb();
                plate.Thickness = 12;
                plate.DelFromDb();

                // Writing, changing and deleting give appended, modified and erased, once each and
                // in that order.
                Assert.Equal(new[] { "appended " + plate.Handle, "modified " + plate.Handle, "erased " + plate.Handle }, events);
            }
        }

        [Fact]
        public void KindChecks()
        {
            StraightBeam beam = new StraightBeam("HEA 100", new Point3d(), new Point3d(1, 0, 0), Vector3d.kZAxis);
            AnchorPattern anchors = new AnchorPattern(new Point3d(), Vector3d.kXAxis, Vector3d.kYAxis);

            // Type gives the exact class. IsKindOf is also true for each base class, here beam,
            // atomic element and construction element, and false for the unrelated plate base.
            Assert.Equal(FilerObject.eObjectType.kStraightBeam, beam.Type());
            Assert.True(beam.IsKindOf(FilerObject.eObjectType.kBeam));
            Assert.True(beam.IsKindOf(FilerObject.eObjectType.kAtomicElem));
            Assert.True(beam.IsKindOf(FilerObject.eObjectType.kConstructionElem));
            Assert.False(beam.IsKindOf(FilerObject.eObjectType.kPlateBase));
            // The anchor pattern is a screw-bolt pattern and a bolt pattern, but not a beam.
            Assert.True(anchors.IsKindOf(FilerObject.eObjectType.kScrewBoltPattern));
            Assert.True(anchors.IsKindOf(FilerObject.eObjectType.kBoltPattern));
            Assert.False(anchors.IsKindOf(FilerObject.eObjectType.kBeam));
        }

        /// <summary>
        /// Records each visit method reached. The Beam and PlateBase overrides call base, which
        /// carries dispatch on up to visit_FilerObject; visit_FilerObject does not call base, so
        /// the climb stops there.
        /// </summary>
        private class CountingVisitor : VisitorBase
        {
            public readonly List<string> Seen = new List<string>();

            public override void visit_Beam(Beam obj)
            {
                Seen.Add("Beam");
                base.visit_Beam(obj);
            }

            public override void visit_PlateBase(PlateBase obj)
            {
                Seen.Add("PlateBase");
                base.visit_PlateBase(obj);
            }

            public override void visit_FilerObject(FilerObject obj)
            {
                Seen.Add("FilerObject:" + obj.Type());
            }
        }

        [Fact]
        public void VisitorDispatchClimbsTheClasses()
        {
            CountingVisitor visitor = new CountingVisitor();

            new StraightBeam("HEA 100", new Point3d(), new Point3d(1, 0, 0), Vector3d.kZAxis).Accept(visitor);
            NewPlate().Accept(visitor);
            new BeamShortening(Beam.eEnd.kEnd, 10).Accept(visitor);

            // A beam gives Beam then FilerObject, and a plate gives PlateBase then FilerObject.
            // The shortening meets no override on its way up, so it gives only FilerObject.
            Assert.Equal(new[] { "Beam", "FilerObject:kStraightBeam", "PlateBase", "FilerObject:kPlate", "FilerObject:kBeamShortening" }, visitor.Seen);
        }
    }
}
