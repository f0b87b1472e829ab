using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.ConstructionTypes;
using Autodesk.AdvanceSteel.DocumentManagement;
using Autodesk.AdvanceSteel.Geometry;
using Autodesk.AdvanceSteel.Modelling;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Steel;
using Autodesk.Revit.UI;
using RvtDwgAddon;
using RvtDwgAddon.Audit;
using Xunit;
using Document = Autodesk.Revit.DB.Document;
using SteelModelManager = RvtDwgAddon.SteelModelManager;
using Transaction = Autodesk.Revit.DB.Transaction;

namespace Tests.SteelFabrication
{
    /// <summary>Fabrication transactions, the audit and the assert path of the steel add-in, started by the stand-in host.</summary>
    [Collection("Steel kernel")]
    public class FabricationTests : Tests.SteelAddin.SteelSession
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so every test works in a new document.
        /// </summary>
        private readonly Document _doc;

        public FabricationTests()
        {
            _doc = _host.NewDocument().Document;
        }

        /// <summary>
        /// The audit and error-message switches are global. They are reset here so that later tests
        /// in the collection run with them off.
        /// </summary>
        public override void Dispose()
        {
            SteelDwgSettingsManager.Instance.EnableAudit = false;
            SteelDwgSettingsManager.Instance.EnableErrorMessages = false;
            base.Dispose();
        }

        /// <summary>
        /// Looked up on each use rather than kept.
        /// </summary>
        private SteelAttDocument Steel => SteelModelManager.Instance.GetAttachments(_doc);

        private IReadOnlyList<string> Journal() => _host.ControlledApplication.JournalLines;

        private static Plate NewPlate()
        {
            Plate plate = new Plate(new Autodesk.AdvanceSteel.Geometry.Plane(new Point3d(), Vector3d.kZAxis), new Point3d(100, 50, 0), 200, 100);
            // Writing gives the plate its handle. Every caller here has a write transaction open.
            plate.WriteToDb();
            return plate;
        }

        /// <summary>The steel object with that handle in the document's steel model, or null.</summary>
        private FilerObject Find(string handle)
        {
            // Opening steel objects needs a fabrication transaction. A handle no longer in the
            // model gives null.
            using (new FabricationReadOnlyTransaction(_doc))
                return DatabaseManager.Open(Steel.Db.getFilerObjectIdFromHandle(handle));
        }

        /// <summary>A plate written to the steel model and given its host element in one fabrication transaction.</summary>
        private string CommitPlate()
        {
            // With no last argument, the fabrication transaction starts and ends a host
            // transaction of its own.
            using (var transaction = new FabricationTransaction(_doc, false, "Plate"))
            {
                string handle = NewPlate().Handle;
                // Commit before leaving the using. Disposing without it discards the plate.
                transaction.Commit();
                return handle;
            }
        }

        [Fact]
        public void Commit_WritesTheSteelChangeAndItsHostElementInOneHostTransaction()
        {
            string handle;
            using (var transaction = new FabricationTransaction(_doc, false, "Plate"))
            {
                // Inside, both a host transaction and the steel write session are open.
                Assert.True(_doc.IsModifiable);
                Assert.True(FabricationOnlyTransaction.IsWriteTransactionStarted(_doc));
                handle = NewPlate().Handle;
                transaction.Commit();
            }

            // After commit both are closed, and the plate and its proxy element remain.
            Assert.False(_doc.IsModifiable);
            Assert.False(FabricationOnlyTransaction.IsWriteTransactionStarted(_doc));
            Assert.IsType<Plate>(Find(handle));
            Assert.IsType<SteelProxyElement>(_doc.GetElement(Steel.RevitLink.GetRevitId(handle)));
            Assert.Empty(Assertions());
        }

        [Fact]
        public void Dispose_WithoutCommit_DiscardsTheSteelChangeAndRollsBackTheHostTransaction()
        {
            string handle;
            // There is no Commit: disposing rolls back the steel change and the host transaction.
            using (new FabricationTransaction(_doc, false, "Plate"))
                handle = NewPlate().Handle;

            Assert.Null(Find(handle));
            Assert.False(_doc.IsModifiable);
            Assert.False(FabricationOnlyTransaction.IsWriteTransactionStarted(_doc));
            // A new host transaction starts, so nothing was left open.
            using (var next = new Transaction(_doc, "Next"))
                Assert.Equal(TransactionStatus.Started, next.Start());
        }

        [Fact]
        public void Commit_InTheCallersHostTransaction_LeavesThatTransactionToTheCaller()
        {
            using (var hostTransaction = new Transaction(_doc, "Host"))
            {
                hostTransaction.Start();
                // The last argument true runs inside the caller's host transaction instead of
                // starting one.
                using (var transaction = new FabricationTransaction(_doc, false, "Plate", true))
                {
                    NewPlate();
                    transaction.Commit();
                }
                // The caller's transaction is still open after the fabrication commit.
                Assert.True(_doc.IsModifiable);
                Assert.Single(_doc.Elements.OfType<SteelProxyElement>());
                hostTransaction.RollBack();
            }
            // The proxy element goes with the caller's rollback.
            Assert.Empty(_doc.Elements.OfType<SteelProxyElement>());
        }

        [Fact]
        public void ReadSessionsNestInAWrite_ButNoSecondWriteDoes()
        {
            string handle;
            using (var write = new FabricationOnlyTransaction(_doc))
            {
                handle = NewPlate().Handle;
                // The second argument true makes this a read session, which may nest in a write.
                using (var read = new FabricationOnlyTransaction(_doc, true))
                {
                    Assert.NotNull(Find(handle));
                    read.Commit();
                }
                Assert.True(FabricationOnlyTransaction.IsWriteTransactionStarted(_doc));

                // Both refused writes journal an "illegal nesting" assertion, hence the count of
                // 2.
                Assert.Throws<InvalidOperationException>(() => new FabricationOnlyTransaction(_doc));
                Assert.Throws<InvalidOperationException>(() => new FabricationOnlyTransaction(_doc, Steel.RevitChanges));
                Assert.Equal(2, Assertions().Count(line => line.Contains("illegal nesting")));
                write.Commit();
            }
            Assert.False(FabricationOnlyTransaction.IsWriteTransactionStarted(_doc));
            Assert.NotNull(Find(handle));

            // A write neither nests in a read.
            using (new FabricationOnlyTransaction(_doc, true))
                Assert.Throws<InvalidOperationException>(() => new FabricationOnlyTransaction(_doc));
            // After the refused nested write, a write still starts once the read has closed.
            using (var write = new FabricationOnlyTransaction(_doc))
                write.Commit();
        }

        [Fact]
        public void AWrite_IsRefusedWhileSteelTasksAreQueued()
        {
            SteelModelManager.Instance.CreateAttachedModel(_doc);
            // A queued steel task blocks writes but not reads.
            Steel.Tasks.Enqueue(Steel.RevitChanges);
            try
            {
                Assert.Throws<InvalidOperationException>(() => new FabricationOnlyTransaction(_doc));
                using (var read = new FabricationOnlyTransaction(_doc, true))
                    read.Commit();
                Assert.False(FabricationOnlyTransaction.IsWriteTransactionStarted(_doc));
            }
            finally
            {
                // Removed even when an assertion fails, so the queued task does not outlive the
                // test.
                Steel.Tasks.RemoveTask(Steel.RevitChanges);
            }
        }

        [Fact]
        public void Commit_KeepsOnlyTheNewJointsOfAKnownConnectionTypeOverTheirInputs()
        {
            string plate, known, unknown, withoutInput;
            using (var transaction = new FabricationTransaction(_doc, false, "Joints"))
            {
                Plate input = NewPlate();
                plate = input.Handle;
                known = NewJoint("baseplate", input);
                // This joint's rule names no known connection type, and the next joint has no
                // input. Commit drops both.
                unknown = NewJoint("No such connection", input);
                withoutInput = NewJoint("baseplate");
                transaction.Commit();
            }
            Assert.NotNull(Find(plate));
            Assert.NotNull(Find(known));
            Assert.Null(Find(unknown));
            Assert.Null(Find(withoutInput));
            // The kept joint's host element is a structural connection.
            Assert.IsType<Autodesk.Revit.DB.Structure.StructuralConnectionHandler>(_doc.GetElement(Steel.RevitLink.GetRevitId(known)));
            Assert.Empty(Assertions());
        }

        private static string NewJoint(string rule, params FilerObject[] inputs)
        {
            // Each input is mapped to a point at the origin. With no inputs the dictionary is
            // empty.
            UserAutoConstructionObject joint = new UserAutoConstructionObject(rule, inputs.ToDictionary(input => input, input => new Point3d()));
            joint.WriteToDb();
            return joint.Handle;
        }

        [Fact]
        public void Audit_RunsAfterEachHostChange_AndFindsACommittedModelWhole()
        {
            // Dispose turns this back off.
            SteelDwgSettingsManager.Instance.EnableAudit = true;
            Document model = OpenModel();
            ElementId plate = _host.Sketch(GeomObjectType.GEOM_BODY, null, new List<ElementId>(), Square(XYZ.Zero, 1), out int key);
            _host.Sketch(GeomObjectType.GEOM_PARAMETRIC, null, new List<ElementId> { plate }, Square(new XYZ(0.25, 0.25, 0), 0.5), out key);
            _host.Sketch(GeomObjectType.GEOM_PROFILE, null, new List<ElementId> { plate }, Square(new XYZ(0.75, 0.75, 0), 0.5), out key);
            _host.Connect(BasePlate, new List<ElementId> { new ElementId(1) });
            using (var transaction = new Transaction(model, "Copy"))
            {
                transaction.Start();
                // A plain host transaction with no fabrication one, so the audit must follow
                // host-only changes too.
                ElementTransformUtils.CopyElements(model, new List<ElementId> { plate }, XYZ.Zero);
                transaction.Commit();
            }

            Assert.Contains(Journal(), line => line.Contains("Audit time"));
            Assert.Empty(Assertions());
            Assert.True(AuditHelper.CheckCurrentModel(model));
        }

        [Fact]
        public void Audit_ReportsASteelObjectWhoseHostElementLostItsLink()
        {
            string handle = CommitPlate();
            using (var transaction = new Transaction(_doc, "Unlink"))
            {
                transaction.Start();
                // The plain host transaction leaves the steel object without its element: 0
                // elements against 1 object.
                Steel.RevitLink.RemoveLink(Steel.RevitLink.GetRevitId(handle));
                transaction.Commit();
            }

            Assert.False(AuditHelper.CheckCurrentModel(_doc));
            Assert.Single(Assertions(), line => line.Contains("revit elements (0) differs from the number of objects (1)"));
        }

        [Fact]
        public void Audit_ReportsAnObjectThatTheLinkLost_OnceNoSteelTaskIsQueued()
        {
            string handle = CommitPlate();
            Element proxy = _doc.GetElement(Steel.RevitLink.GetRevitId(handle));
            using (var transaction = new Transaction(_doc, "Relink"))
            {
                transaction.Start();
                // A new external id on the proxy means the link no longer reaches the steel
                // object.
                SteelElementProperties.AddToElement(proxy, Guid.NewGuid(), true);
                transaction.Commit();
            }

            // While a steel task is queued the check passes and records nothing. The report comes
            // once the queue is empty.
            Steel.Tasks.Enqueue(Steel.RevitChanges);
            Assert.True(AuditHelper.CheckCurrentModel(_doc));
            Steel.Tasks.RemoveTask(Steel.RevitChanges);
            Assert.Empty(Assertions());

            Assert.False(AuditHelper.CheckCurrentModel(_doc));
            Assert.Single(Assertions(), line => line.Contains("doesn't have a RVT subelement counterpart"));
        }

        /// <summary>A square from the point, of the side (feet), in the XY plane.</summary>
        private static List<XYZ> Square(XYZ from, double side) =>
            new List<XYZ> { from, from + new XYZ(side, 0, 0), from + new XYZ(side, side, 0), from + new XYZ(0, side, 0) };

        [Fact]
        public void DeletingAPlate_TakesItsBoltsWithIt()
        {
            ElementId plate = _host.Sketch(GeomObjectType.GEOM_BODY, null, new List<ElementId>(), Square(XYZ.Zero, 1), out int key);
            ElementId bolts = _host.Sketch(GeomObjectType.GEOM_PARAMETRIC, null, new List<ElementId> { plate }, Square(new XYZ(0.25, 0.25, 0), 0.5), out key);
            Guid boltsUid = SteelElementProperties.GetExternalId(_doc, bolts);
            Assert.True(SteelModelManager.Instance.ObjectExists(_doc, boltsUid));

            // The bolts were sketched on the plate, so deleting the plate deletes them too.
            Assert.Equal(new[] { plate, bolts }, _host.DeleteElements(new List<ElementId> { plate }));
            Assert.False(SteelModelManager.Instance.ObjectExists(_doc, boltsUid));

            Assert.Empty(Assertions());
        }

        [Fact]
        public void FailedAssertion_IsJournaled_AndShownOnlyWhenErrorMessagesAreOn()
        {
            CollectErrorsDispatcher shown = new CollectErrorsDispatcher();
            // Reset in finally so that the dispatcher does not catch later tests' errors.
            SCAssert.Dispatcher = shown;
            try
            {
                using (new FabricationOnlyTransaction(_doc))
                {
                    // Error messages are off, so this failure is journaled but not shown.
                    Assert.Throws<InvalidOperationException>(() => new FabricationOnlyTransaction(_doc));
                    SteelDwgSettingsManager.Instance.EnableErrorMessages = true;
                    Assert.Throws<InvalidOperationException>(() => new FabricationOnlyTransaction(_doc));
                }
            }
            finally
            {
                SCAssert.Dispatcher = null;
            }

            // Both failures are journaled, but only the second one reaches the dispatcher.
            Assert.Equal(2, Assertions().Count());
            Assert.Equal(new[] { "Revit model extension error: illegal nesting of fabrication transactions" }, shown.GetErrors());
        }

    }
}
