/*
 * Tests the steel add-in's updater and connections provider through `_host`: deleting members and
 * connections, the checkouts a workshared document gets, the connection types offered, and their
 * code-checking status. The models come from the base class's `OpenModel` and `Connect` helpers
 * and its `BasePlate` and `EndPlate` type ids. `Assertions()` from the base class is expected to
 * stay empty after the operations that check it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using RvtDwgAddon;
using Xunit;
using Document = Autodesk.Revit.DB.Document;

namespace Tests.SteelUpdater
{
    /// <summary>The steel add-in's updater and connections provider, as the stand-in host runs them.</summary>
    [Collection("Steel kernel")]
    public class SteelUpdaterTests : Tests.SteelAddin.SteelSession
    {
        [Fact]
        public void DeletingAMember_TakesItsConnection_AndChecksOutNothingInADocumentNotWorkshared()
        {
            ElementId connection = Connect(out Document doc).Id;
            Guid joint = Autodesk.Revit.DB.Steel.SteelElementProperties.GetExternalId(doc, connection);

            // Deleting member 3 also deletes the connection that joined it, and both ids come back
            // in that order.
            Assert.Equal(new[] { new ElementId(3), connection }, _host.DeleteElements(new List<ElementId> { new ElementId(3) }));
            // The connection's object is removed from the steel model as well.
            Assert.False(SteelModelManager.Instance.ObjectExists(doc, joint));
            // The other joined member, 2, keeps its steel link.
            Assert.NotEqual(Guid.Empty, Autodesk.Revit.DB.Steel.SteelElementProperties.GetExternalId(doc, new ElementId(2)));
            // Without worksharing, nothing is checked out.
            Assert.Empty(doc.CheckedOutElementIds);
            Assert.Empty(Assertions());
        }

        [Fact]
        public void InAWorksharedDocument_DeletingAConnection_ChecksOutTheMembersItJoined()
        {
            ElementId connection = Connect(out Document doc).Id;
            // Worksharing is turned on only after the connection exists, so the checkouts below
            // come from the deletion.
            doc.EnableWorksharing("Shared Levels and Grids", "Workset1");

            _host.DeleteElements(new List<ElementId> { connection });
            Assert.Equal(new[] { 2, 3 }, doc.CheckedOutElementIds.Select(id => id.IntegerValue).OrderBy(id => id));
        }

        [Fact]
        public void InAWorksharedDocument_AConnectionAboutToBeCreatedMarksItsMembersForCheckout()
        {
            Document doc = OpenModel();
            doc.EnableWorksharing("Shared Levels and Grids", "Workset1");

            // Creating the connection checks out both members it joins, 2 and 3.
            _host.Connect(EndPlate, new List<ElementId> { new ElementId(2), new ElementId(3) });
            Assert.Equal(new[] { 2, 3 }, doc.CheckedOutElementIds.Select(id => id.IntegerValue).OrderBy(id => id));
            Assert.Empty(Assertions());
        }

        [Fact]
        public void ConnectionsProvider_OffersThePalettesTypes_WithTheirInfoAndCodeCheckStatus()
        {
            OpenModel();
            // Ordering by the boolean puts false first, so the base plate comes before the end
            // plate.
            var types = _host.GetConnectionTypes(ElementId.InvalidElementId).OrderBy(t => t.ConnectionTypeGuid == EndPlate).ToList();
            Assert.Equal(new[] { BasePlate, EndPlate }, types.Select(t => t.ConnectionTypeGuid));

            StructuralConnectionTypeInfoData basePlate = types[0], endPlate = types[1];
            Assert.Equal("Base plate", basePlate.Name);
            Assert.Equal("A plate at the foot of a column, anchored to the footing", basePlate.Description);
            Assert.Equal("Base plates", basePlate.ConnectionGroup);
            Assert.Equal((int)BuiltInCategory.OST_StructConnections, basePlate.CategoryId.IntegerValue);
            Assert.Equal(ConnectedElementOrder.OrderByConnectors, basePlate.Order);
            Assert.True(basePlate.CodeChecking);

            Assert.Equal((int)BuiltInCategory.OST_StructuralFraming, endPlate.CategoryId.IntegerValue);
            Assert.False(endPlate.CodeChecking);

            // A connection's status is its type's, as the provider answers.
            Assert.True(_host.GetCodeCheckingStatus(_host.Connect(BasePlate, new List<ElementId> { new ElementId(1) }).Id));
            Assert.False(_host.GetCodeCheckingStatus(_host.Connect(EndPlate, new List<ElementId> { new ElementId(2), new ElementId(3) }).Id));
        }

        [Fact]
        public void ConnectionsProvider_OffersNoTypesForAnElementThatIsNoConnection_AndKnowsNoStatusOfAnotherType()
        {
            Connect(out Document doc);
            // Element 3 is a member, not a connection, so it gets no types.
            Assert.Empty(_host.GetConnectionTypes(new ElementId(3)));

            StructuralConnectionHandler other;
            using (var transaction = new Transaction(doc, "Connection"))
            {
                transaction.Start();
                // The type's Guid is new, so the provider does not know it and gives no status.
                var type = StructuralConnectionHandlerType.Create(doc, "Other", Guid.NewGuid(), "Other", new ElementId(BuiltInCategory.OST_StructConnections));
                other = StructuralConnectionHandler.Create(doc, new List<ElementId> { new ElementId(1) }, type.Id);
                transaction.Commit();
            }
            Assert.Null(_host.GetCodeCheckingStatus(other.Id));
        }
    }
}
