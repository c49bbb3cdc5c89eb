/*
 * Models the oven stage, whose overall State is derived from two sub-states, aging and measuring,
 * plus a running total of aging hours. The State getter recomputes the overall value from the two
 * sub-states on each read. GetSerializableData adds the three values as extra attributes on the
 * base task node, and Deserialize reads them back after the common attributes. Save and Delete
 * return false, as in the other stages.
 */
using System;
using CalneVia.CData.Common;
using MeterERP.Core;
using System.Xml;

namespace MeterERP.ProductionLine
{
    /// <summary>
    /// 烘箱老化
    /// </summary>
    [Serializable]
    public class MeterOvenAging : ProductionLineStateBase
    {
        /// <summary>
        /// Written with three decimals and read back with double.TryParse, which leaves 0 when the
        /// text does not parse.
        /// </summary>
        private double _agingTotalHour;
        private ProductionLineState _aging;
        private ProductionLineState _measure;

        protected MeterOvenAging()
            : base(ProductionLineType.OvenAging)
        {
            // Both sub-states start at WaitFor, so a new stage reads as WaitFor.
            _aging = ProductionLineState.WaitFor;
            _measure = ProductionLineState.WaitFor;
        }

        /// <summary>
        /// 累计老化小时
        /// </summary>
        public double AgingTotalHour
        {
            get { return _agingTotalHour; }
            set
            {
                if (_agingTotalHour == value) return;
                _agingTotalHour = value;
                // Through the overridden MakeDirty this also marks the parent template dirty.
                MakeDirty();
            }
        }
        /// <summary>
        /// “老化”状态
        /// </summary>
        public ProductionLineState AgingState
        {
            get { return _aging; }
            set
            {
                if (_aging == value) return;
                _aging = value;
                MakeDirty();
            }
        }
        /// <summary>
        /// “测量”状态
        /// </summary>
        public ProductionLineState MeasureState
        {
            get { return _measure; }
            set
            {
                if (_measure == value) return;
                _measure = value;
                MakeDirty();
            }
        }

        public override ProductionLineState State
        {
            get
            {
                // The cases are checked in order. Both WaitFor gives WaitFor, and either
                // Processing gives Processing. Aging Complete with measuring not Complete gives
                // Processing, and both Complete gives Complete. Any other pair, such as aging
                // WaitFor with measuring Complete, falls to WaitFor. The result is written to
                // _state as well.
                if (_aging == ProductionLineState.WaitFor
                    && _measure == ProductionLineState.WaitFor)
                    _state = ProductionLineState.WaitFor;
                else if (_aging == ProductionLineState.Processing
                    || _measure == ProductionLineState.Processing)
                    _state = ProductionLineState.Processing;
                else if (_aging == ProductionLineState.Complete
                    && _measure != ProductionLineState.Complete)
                    _state = ProductionLineState.Processing;
                else if (_aging == ProductionLineState.Complete
                    && _measure == ProductionLineState.Complete)
                    _state = ProductionLineState.Complete;
                else
                    _state = ProductionLineState.WaitFor;
                return _state;
            }
            set
            {
                // The order checks repeat the base setter's rules; the value stored below is
                // replaced on the next read, because the getter derives State from AgingState and
                // MeasureState.
                if (_nextBrother != null
                    && _nextBrother.State != ProductionLineState.WaitFor
                    && value != ProductionLineState.Complete)
                    throw new StateInvalidException(string.Format(
                        "下个任务({0})已经启动，无法更改当前任务状态！",
                        TaskTypeDescription.GetText(_nextBrother.TaskType)));

                if (_preBrother != null
                    && _preBrother.State != ProductionLineState.Complete
                    && value != ProductionLineState.WaitFor)
                    throw new StateInvalidException(string.Format(
                        "上个任务({0})未完成，无法更改当前任务状态！",
                        TaskTypeDescription.GetText(_preBrother.TaskType)));

                if (_state == value) return;
                _state = value;
                MakeDirty();
            }
        }

        public static MeterOvenAging New()
        {
            return new MeterOvenAging();
        }
        public override XmlNode GetSerializableData(XmlDocument xmlDoc)
        {
            XmlElement taskNode = base.GetSerializableData(xmlDoc) as XmlElement;
            if (taskNode == null) return null;
            taskNode.SetAttribute("AgingState", AgingState.ToString());
            taskNode.SetAttribute("MeasureState", MeasureState.ToString());
            // F3 uses three decimals in the current culture, so 12.5 hours is written as "12.500".
            taskNode.SetAttribute("AgingTotalHour", AgingTotalHour.ToString("F3"));
            return taskNode;
        }
        public static MeterOvenAging Deserialize(XmlNode node)
        {
            if (node == null) return null;
            MeterOvenAging task = MeterOvenAging.New();
            task.XMLAttToBeginTime(node);
            task.XMLAttToEndTime(node);
            // This goes through the State setter, but the getter then recomputes State from the
            // sub-states read below.
            task.XMLAttToState(node);
            task.XMLAttToWorkStation(node);
            task.XMLAttToXmlDocText(node);
            // Sub-states are written straight to the fields, skipping their setters; Enum.Parse
            // throws on a name not in ProductionLineState.
            if (node.Attributes != null)
            {
                if (node.Attributes["AgingState"] != null)
                    task._aging = (ProductionLineState)Enum.Parse(typeof(ProductionLineState), node.Attributes["AgingState"].Value);
                if (node.Attributes["MeasureState"] != null)
                    task._measure = (ProductionLineState)Enum.Parse(typeof(ProductionLineState), node.Attributes["MeasureState"].Value);
                if (node.Attributes["AgingTotalHour"] != null)
                    double.TryParse(node.Attributes["AgingTotalHour"].Value, out task._agingTotalHour);
            }
            // Clears the dirty flag raised by the common attribute setters above.
            task.MakeClean();
            task.MakeOld();
            return task;
        }

        public override bool Save(Database db)
        {
            return false;
        }

        public override bool Delete(Database db)
        {
            return false;
        }

        public override bool Delete()
        {
            return false;
        }
    }
}
