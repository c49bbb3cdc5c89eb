/*
 * Holds one chart's time window, pressure points, unit, count and interval as plain mutable state
 * with no checks between them; Count is set on its own and is not derived from Points. ToString
 * shows the window as start and end joined by " --- ", each in the current culture's default
 * DateTime format.
 */
using System;
using System.Collections.Generic;

namespace ZigBeeDemo
{
    class LineChartData
    {
        private DateTime _timeStart;
        private DateTime _timeEnd;
        private List<PressureData> _points;
        private string _unit;
        private int _count;
        private int _interval;

        /// <summary>
        /// Starts with an empty, non-null point list and a zero count, so points can be added right
        /// away.
        /// </summary>
        public LineChartData()
        {
            Count = 0;
            _points = new List<PressureData>();
        }
        public DateTime TimeStart
        {
            get { return _timeStart; }
            set { _timeStart = value; }
        }
        public DateTime TimeEnd
        {
            get { return _timeEnd; }
            set { _timeEnd = value; }
        }
        /// <summary>
        /// The setter stores the given list reference as is, so later changes by the caller show up
        /// here too.
        /// </summary>
        public List<PressureData> Points
        {
            get { return _points; }
            set { _points = value; }
        }
        public string Unit
        {
            get { return _unit; }
            set { _unit = value; }
        }
        public int Count
        {
            get { return _count; }
            set { _count = value; }
        }
        public int Interval
        {
            get { return _interval; }
            set { _interval = value; }
        }

        public override string ToString()
        {
            return String.Format("{0} --- {1}", TimeStart.ToString(), TimeEnd.ToString());
        }
    }
}
