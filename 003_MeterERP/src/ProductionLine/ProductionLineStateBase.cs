/*
 * Base for one production-line stage. It holds the stage type, work station, begin and end times,
 * state and a free XML text, and writes or reads them as attributes of one XML element. Stages
 * form a doubly linked chain through PreBrother and NextBrother, and the State setter uses that
 * chain to keep them in order. Each of the four Make methods passes the call on when Parent is
 * Savable, so editing a stage marks its template dirty.
 */
using System;
using CalneVia.CData.Common;
using MeterERP.Core;
using MeterERP.ErrorLog;
using System.Xml;

namespace MeterERP.ProductionLine
{
    /// <summary>
    /// 产线步骤基类
    /// </summary>
    [Serializable]
    public abstract class ProductionLineStateBase : Savable
    {
        private ProductionLineType _taskType;
        private IProductionLine _parent;
        /// <summary>
        /// Set by ProductionLineTemplate.AddTask and reset by Remove; they are protected so
        /// MeterOvenAging can repeat the order checks.
        /// </summary>
        protected ProductionLineStateBase _preBrother;
        protected ProductionLineStateBase _nextBrother;
        /// <summary>
        /// New stages start at WaitFor, which the order checks treat as not started.
        /// </summary>
        protected ProductionLineState _state = ProductionLineState.WaitFor;
        private string _workStation;
        private DateTime _beginTime;
        private DateTime _endTime;
        private string _xmlDocText;

        protected ProductionLineStateBase(ProductionLineType taskType)
        {
            _taskType = taskType;
            // Parent is not set yet, so this marks only the stage itself.
            MakeNew();
        }
        /// <summary>
        /// 任务类型
        /// </summary>
        public ProductionLineType TaskType
        {
            get { return _taskType; }
        }
        /// <summary>
        /// 父级
        /// </summary>
        public IProductionLine Parent
        {
            get { return _parent; }
            set { _parent = value; }
        }
        /// <summary>
        /// 前一个任务
        /// </summary>
        public ProductionLineStateBase PreBrother
        {
            get { return _preBrother; }
            set { _preBrother = value; }
        }
        /// <summary>
        /// 后一个任务
        /// </summary>
        public ProductionLineStateBase NextBrother
        {
            get { return _nextBrother; }
            set { _nextBrother = value; }
        }
        /// <summary>
        /// 操作工艺名
        /// </summary>
        public string WorkStation
        {
            get
            {
                // Null turns into an empty string on read, so callers and WorkStationToXMLAtt
                // always get a string.
                if (_workStation == null) _workStation = string.Empty;
                return _workStation;
            }
            set
            {
                if (WorkStation == value) return;
                _workStation = value;
                MakeDirty();
            }
        }
        /// <summary>
        /// 任务开始时间
        /// </summary>
        public DateTime BeginTime
        {
            get { return _beginTime; }
            set
            {
                if (_beginTime == value) return;
                _beginTime = value;
                MakeDirty();
            }
        }
        /// <summary>
        /// 任务结束时间
        /// </summary>
        public DateTime EndTime
        {
            get { return _endTime; }
            set
            {
                if (_endTime == value) return;
                _endTime = value;
                MakeDirty();
            }
        }
        /// <summary>
        /// 任务状态
        /// </summary>
        public virtual ProductionLineState State
        {
            get { return _state; }
            set
            {
                // First rule: once the next stage has left WaitFor, this stage may only be set to
                // Complete. Second rule: while the previous stage is not Complete, this stage may
                // only be set to WaitFor. For example, previous Processing with value Processing
                // throws. Both checks run before the equality test, so setting the current value
                // again can still throw.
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
        /// <summary>
        /// 任务记录Xml信息
        /// </summary>
        public string XmlDocText
        {
            get
            {
                if (_xmlDocText == null) _xmlDocText = string.Empty;
                return _xmlDocText;
            }
            set
            {
                // Null is stored as an empty string, so setting null on an empty text changes
                // nothing and raises no dirty flag.
                if (value == null) value = string.Empty;
                if (XmlDocText == value) return;
                _xmlDocText = value;
                MakeDirty();
            }
        }
        public override void MakeDirty()
        {
            // Passing the call on keeps the template's flags in step; MakeClean on one stage
            // likewise runs the template's MakeClean.
            if (Parent is Savable) (Parent as Savable).MakeDirty();
            base.MakeDirty();
        }
        public override void MakeClean()
        {
            if (Parent is Savable) (Parent as Savable).MakeClean();
            base.MakeClean();
        }
        public override void MakeNew()
        {
            if (Parent is Savable) (Parent as Savable).MakeNew();
            base.MakeNew();
        }
        public override void MakeOld()
        {
            if (Parent is Savable) (Parent as Savable).MakeOld();
            base.MakeOld();
        }
        /// <summary>
        /// 任务记录信息序列化
        /// </summary>
        /// <returns>返回Xml节点信息</returns>
        public virtual XmlNode GetSerializableData(XmlDocument xmlDoc)
        {
            try
            {
                // The element name carries the stage's index in Parent, so the third stage gives
                // Task2; with no Parent the call throws and the catch returns null.
                XmlElement taskNode = xmlDoc.CreateElement("Task" + Parent.Contain(this));
                TaskTypeToXMLAtt(taskNode);
                BeginTimeToXMLAtt(taskNode);
                EndTimeToXMLAtt(taskNode);
                StateToXMLAtt(taskNode);
                WorkStationToXMLAtt(taskNode);
                XmlDocTextToXMLAtt(taskNode);
                return taskNode;
            }
            catch (Exception e)
            {
                // Any failure is logged through Error.Save and returned as null, which
                // MeterOvenAging's override passes on.
                Error.Save(e.Message, e.StackTrace);
                return null;
            }
        }
        /// <summary>
        /// 序列化TaskType信息
        /// </summary>
        protected void TaskTypeToXMLAtt(XmlElement element)
        {
            element.SetAttribute("TaskType", TaskType.ToString());
        }
        /// <summary>
        /// 序列化BeginTime信息
        /// </summary>
        protected void BeginTimeToXMLAtt(XmlElement element)
        {
            // Date and time of day to the second, which DateTime.Parse reads back.
            element.SetAttribute("BeginTime", BeginTime.ToString("yyyy-MM-dd HH:mm:ss"));
        }
        /// <summary>
        /// 反序列化BeginTime信息
        /// </summary>
        protected void XMLAttToBeginTime(XmlNode element)
        {
            if (element == null ||
               element.Attributes == null ||
               element.Attributes["BeginTime"] == null) return;
            // DateTime.Parse throws on text it cannot read; the exception is not caught here.
            BeginTime = DateTime.Parse(element.Attributes["BeginTime"].Value);
        }
        /// <summary>
        /// 序列化EndTime信息
        /// </summary>
        protected void EndTimeToXMLAtt(XmlElement element)
        {
            // As with BeginTime, fractions of a second are dropped, so 08:30:15.750 is read back
            // as 08:30:15.
            element.SetAttribute("EndTime", EndTime.ToString("yyyy-MM-dd HH:mm:ss"));
        }
        /// <summary>
        /// 反序列化EndTime信息
        /// </summary>
        protected void XMLAttToEndTime(XmlNode element)
        {
            if (element == null ||
               element.Attributes == null ||
               element.Attributes["EndTime"] == null) return;
            EndTime = DateTime.Parse(element.Attributes["EndTime"].Value);
        }
        /// <summary>
        /// 序列化State信息
        /// </summary>
        protected void StateToXMLAtt(XmlElement element)
        {
            element.SetAttribute("State", State.ToString());
        }
        /// <summary>
        /// 反序列化State信息
        /// </summary>
        protected void XMLAttToState(XmlNode element)
        {
            if (element == null ||
               element.Attributes == null ||
               element.Attributes["State"] == null) return;
            // This goes through the State setter, so the order checks apply; on a newly built
            // stage with no brothers they pass.
            State = (ProductionLineState)Enum.Parse(typeof(ProductionLineState), element.Attributes["State"].Value);
        }
        /// <summary>
        /// 序列化WorkStation信息
        /// </summary>
        protected void WorkStationToXMLAtt(XmlElement element)
        {
            element.SetAttribute("WorkStation", WorkStation);
        }
        /// <summary>
        /// 反序列化WorkStation信息
        /// </summary>
        protected void XMLAttToWorkStation(XmlNode element)
        {
            if (element == null ||
               element.Attributes == null ||
               element.Attributes["WorkStation"] == null) return;
            WorkStation = element.Attributes["WorkStation"].Value;
        }
        /// <summary>
        /// 序列化XmlDocText信息
        /// </summary>
        protected void XmlDocTextToXMLAtt(XmlElement element)
        {
            // The whole text is one attribute value; XmlElement escapes its markup when the
            // document is written.
            element.SetAttribute("XmlDoc", XmlDocText);
        }
        /// <summary>
        /// 反序列化XmlDocText信息
        /// </summary>
        protected void XMLAttToXmlDocText(XmlNode element)
        {
            if (element == null ||
              element.Attributes == null ||
              element.Attributes["XmlDoc"] == null) return;
            XmlDocText = element.Attributes["XmlDoc"].Value;
        }
        public override bool IsFull(out string message)
        {
            // A stage has no required data, so it always reports itself complete.
            message = string.Empty;
            return true;
        }
        public override string ToString()
        {
            // Shows the stage by its type text from TaskTypeDescription, the same text the
            // order-check messages use.
            return TaskTypeDescription.GetText(TaskType);
        }
    }
}
