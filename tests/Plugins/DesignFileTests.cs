/*
 * Checks the design reader and writer: a design file is read into entities, the string readers
 * give the same values, and XML with another root and namespace is rejected. Pattern mappings
 * survive a write and read, equal points hash alike, and cloned points keep their slot settings.
 * All input comes from the "data" folder under the test output directory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using PE.IO;
using PE.Model.Common.Entities;
using PE.Model.Common.Pattern;
using PE.Model.Entities.Baseplate.ProjectDesign;
using Xunit;

namespace Tests.Plugins
{
    public class DesignFileTests
    {
        private static string DataPath(string name) => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", name);

        [Fact]
        public void Deserialize_ReadsTheDesignFile()
        {
            var design = Serialization.Deserialize(DataPath("design.xml"));

            Assert.Equal("Column foot C1", design.DesignName);
            Assert.Equal(300, design.AnchorPlate.LengthA);
            // The generic accessor returns the design's anchor as the concrete entity type.
            Assert.Equal(1234, design.Anchor<ConcreteAnchorEntity>().FastenerId);
            var layout = design.AnchorLayout<PE.Model.Entities.Baseplate.ProjectDesign.Concrete.ConcreteAnchorLayoutEntity>();
            Assert.Equal(8, layout.AnchorLayoutId);
            Assert.Equal(new[] { -100.0, 100.0 }, new[] { layout.AnchorLayoutPoints[0].X, layout.AnchorLayoutPoints[1].X });
            Assert.Equal(2, layout.AnchorLayoutPoints[1].Id);
        }

        [Fact]
        public void TheStringReaders_AcceptWhatTheFileReaderAccepts()
        {
            var text = File.ReadAllText(DataPath("design.xml"));

            // Both string readers parse the same text that the file reader accepts.
            Assert.Equal(75, Serialization.DeserializeFromStr(text).AnchorLayout.AnchorLayoutPoints[1].Y);
            Assert.Equal("Hall B", Serialization.DeserializeFromString(text).ProjectName);
        }

        [Fact]
        public void Deserialize_RejectsAnotherContract()
        {
            // A root element with another name and namespace makes the reader throw instead of
            // returning an empty design.
            Assert.Throws<SerializationException>(() => Serialization.DeserializeFromStr("<Other xmlns=\"urn:x\"/>"));
        }

        [Fact]
        public void PatternMappings_WrittenAndReadBack()
        {
            var holder = new PatternMappingHolder();
            holder.FillLayoutMapping();
            // Filling twice still gives 9 mappings, so the second fill does not add the defaults
            // again.
            holder.FillLayoutMapping();
            // GetTempFileName creates an empty file, which the write then replaces with the
            // mappings.
            var file = Path.GetTempFileName();

            Serialization.WriteFile(holder, file);
            var read = Serialization.OpenFile(file);

            Assert.Equal(9, read.LayoutMappings.Count);
            // The rotated 2 by 2 mapping is layout 9.
            var rotated = read.LayoutMappings.Find(m => m.Nx == 2 && m.Ny == 2 && m.IsRotated);
            Assert.Equal(9, rotated.AnchorLayoutId);
            Assert.Equal(PatternType.Circular, read.LayoutMappings.Find(m => m.AnchorLayoutId == 15).PatternType);
            File.Delete(file);
        }

        [Fact]
        public void EqualPointsHashAlike_AndClonesKeepTheSlot()
        {
            // Two points with equal coordinates must be equal and hash alike, or the set would
            // hold both.
            Assert.Single(new HashSet<Point2D> { new Point2D(1, 2), new Point2D(1, 2) });

            // Clone returns an object, so the result is cast back before its slot settings are
            // checked.
            var point = (Point2DEntity)new Point2DEntity(1, 2) { IsSlotted = true, SlottingOrientation = 90 }.Clone();
            Assert.True(point.IsSlotted);
            Assert.Equal(90, point.SlottingOrientation);
            var anchor = (AnchorLayoutPointEntity)new AnchorLayoutPointEntity(3, 1, 2) { IsSlotted = true, SlottingOrientation = 90 }.Clone();
            Assert.True(anchor.IsSlotted);
            Assert.Equal(90, anchor.SlottingOrientation);
        }
    }
}
