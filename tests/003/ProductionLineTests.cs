/*
 * Tests production-line templates: ordered chains of stages, each linked to its neighbours, that
 * are saved, listed, edited and deleted as one record. NewTemplate builds a
 * MeterAssemblyManufacturing, MeterOvenAging, MeterEnteringWarehouse line and hands out the oven
 * stage so tests can set its separate ageing and measuring states. Load finds a saved template by
 * its unique name. A stage's state may only advance once the previous stage is complete, and
 * stages must survive an XML round trip with their data.
 */
using System;
using System.Linq;
using MeterERP.Core;
using MeterERP.ProductionLine;
using Xunit;

namespace Tests
{
    /// <summary>Production-line templates and their stages.</summary>
    [Collection("Database")]
    public class ProductionLineTests
    {
        /// <summary>
        /// Each template gets a unique name, so Load's SingleOrDefault finds at most the one that
        /// this test saved.
        /// </summary>
        static ProductionLineTemplate NewTemplate(out MeterOvenAging oven)
        {
            ProductionLineTemplate template = ProductionLineTemplate.New();
            template.ProductionLineName = DatabaseFixture.Unique("L");
            oven = MeterOvenAging.New();
            template.AddRangeTask(new ProductionLineStateBase[] { MeterAssemblyManufacturing.New(), oven, MeterEnteringWarehouse.New() });
            return template;
        }

        static ProductionLineTemplate Load(string name)
        {
            ProductionLineTemplate[] all = ProductionLineTemplate.Get();
            // If Get gives null, Load returns null instead of calling SingleOrDefault on it. A
            // deleted or missing template also reads as null.
            return all == null ? null : all.SingleOrDefault(t => t.ProductionLineName == name);
        }

        [Fact]
        public void Template_IsSavedListedEditedAndDeleted()
        {
            MeterOvenAging oven;
            ProductionLineTemplate template = NewTemplate(out oven);
            string message;
            Assert.True(template.IsFull(out message));
            // The second Save updates the same template, and the note set before it must come back
            // through Load.
            Assert.True(template.Save());
            template.TaskNote = "第一版";
            Assert.True(template.Save());

            ProductionLineTemplate loaded = Load(template.ProductionLineName);
            Assert.Equal("第一版", loaded.TaskNote);
            // Stages load in the order they were added, each with its TaskType.
            Assert.Equal(new[] { ProductionLineType.AssemblyManufacturing, ProductionLineType.OvenAging, ProductionLineType.EnteringWarehouse },
                loaded.ToArray().Select(s => s.TaskType).ToArray());
            Assert.False(loaded.IsNew || loaded.IsDirty);

            ((MeterOvenAging)loaded.ToArray()[1]).AgingState = ProductionLineState.Processing;
            // Changing a stage's state marks the template dirty, so stage edits are saved with it,
            // and both edited states must come back after the save.
            Assert.True(loaded.IsDirty);
            loaded.ToArray()[0].State = ProductionLineState.Complete;
            Assert.True(loaded.Save());
            ProductionLineStateBase[] stages = Load(template.ProductionLineName).ToArray();
            Assert.Equal(ProductionLineState.Complete, stages[0].State);
            Assert.Equal(ProductionLineState.Processing, stages[1].State);

            Assert.True(template.Delete());
            Assert.Null(Load(template.ProductionLineName));
        }

        [Fact]
        public void Template_WithoutNameOrStagesIsNotFull()
        {
            string message;
            ProductionLineTemplate template = ProductionLineTemplate.New();
            // A template with a stage but no name fails IsFull with the name message. With a name
            // but no stages, after Clear, it fails as well.
            template.AddTask(MeterFirstCalibrate.New());
            Assert.False(template.IsFull(out message));
            Assert.Equal("产线名称不能为空！", message);
            template.ProductionLineName = "L";
            template.Clear();
            Assert.False(template.IsFull(out message));
        }

        [Fact]
        public void Stages_StartOnlyAfterThePreviousIsComplete()
        {
            MeterOvenAging oven;
            ProductionLineStateBase[] stages = NewTemplate(out oven).ToArray();
            // The last stage cannot start while the earlier stages are still waiting.
            Assert.Throws<StateInvalidException>(() => stages[2].State = ProductionLineState.Processing);

            // The oven stage's State is derived from its two sub-states. With ageing complete and
            // measuring still waiting it reads Processing, so the next stage still cannot start;
            // once measuring completes it reads Complete.
            stages[0].State = ProductionLineState.Processing;
            stages[0].State = ProductionLineState.Complete;
            oven.AgingState = ProductionLineState.Complete;
            Assert.Equal(ProductionLineState.Processing, oven.State);
            Assert.Throws<StateInvalidException>(() => stages[2].State = ProductionLineState.Processing);
            oven.MeasureState = ProductionLineState.Complete;
            Assert.Equal(ProductionLineState.Complete, oven.State);

            stages[2].State = ProductionLineState.Processing;
            // Once a later stage is processing, an earlier stage can no longer be set back to
            // Processing.
            Assert.Throws<StateInvalidException>(() => stages[0].State = ProductionLineState.Processing);
        }

        [Fact]
        public void Stages_RemovedFromTheMiddleRelinkTheirNeighbours()
        {
            MeterOvenAging oven;
            ProductionLineTemplate template = NewTemplate(out oven);
            ProductionLineStateBase[] stages = template.ToArray();
            // Removing the middle stage links its neighbours directly, so completing the first
            // stage lets the third start without an exception.
            template.Remove(oven);
            Assert.Same(stages[0], stages[2].PreBrother);
            Assert.Same(stages[2], stages[0].NextBrother);
            stages[0].State = ProductionLineState.Complete;
            stages[2].State = ProductionLineState.Processing;
        }

        [Fact]
        public void Stages_KeepTheirDataThroughTheXml()
        {
            MeterOvenAging oven;
            ProductionLineTemplate template = NewTemplate(out oven);
            ProductionLineStateBase first = template.ToArray()[0];
            first.WorkStation = "工位1";
            // XmlDocText holds markup with quotes, which the round trip must keep character for
            // character.
            first.XmlDocText = "<r a=\"1\"/>";
            first.BeginTime = new DateTime(2024, 3, 5, 14, 30, 15);
            first.EndTime = new DateTime(2024, 3, 5, 16, 45, 10);
            first.State = ProductionLineState.Complete;
            oven.AgingState = ProductionLineState.Complete;
            oven.AgingTotalHour = 12.5;

            // The stages are serialised and deserialised as an array. Each keeps its workstation,
            // text, times to the second, state and concrete type, and the oven keeps its hours and
            // sub-states, with measuring left at WaitFor.
            ProductionLineStateBase[] back = XMLDeserializer.Deserialize(XMLSerializer.SerializeToXML(template.ToArray()));
            Assert.Equal("工位1", back[0].WorkStation);
            Assert.Equal("<r a=\"1\"/>", back[0].XmlDocText);
            Assert.Equal(new DateTime(2024, 3, 5, 14, 30, 15), back[0].BeginTime);
            Assert.Equal(new DateTime(2024, 3, 5, 16, 45, 10), back[0].EndTime);
            Assert.Equal(ProductionLineState.Complete, back[0].State);
            MeterOvenAging ovenBack = (MeterOvenAging)back[1];
            Assert.Equal(12.5, ovenBack.AgingTotalHour);
            Assert.Equal(ProductionLineState.Complete, ovenBack.AgingState);
            Assert.Equal(ProductionLineState.WaitFor, ovenBack.MeasureState);
            Assert.IsType<MeterEnteringWarehouse>(back[2]);
            // Stages built by deserialising come back neither new nor dirty.
            Assert.False(back[2].IsNew || back[2].IsDirty);
        }
    }
}
