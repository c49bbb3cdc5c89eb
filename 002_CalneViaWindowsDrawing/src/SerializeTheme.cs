/*
 * Holds a serializable set of theme settings, defaulting to a white background, a blue axis two
 * units wide and a gainsboro grid. Every property is a plain get and set with no checks.
 */
using System;
using System.Drawing;

namespace CalneVia.Windows.Drawing
{
    [Serializable]
    class SerializeTheme
    {
        /// <summary>
        /// Only stored here; nothing in this type acts on the flag.
        /// </summary>
        bool _IsSaveTheme = false;
        public bool IsSaveTheme
        {
            get { return _IsSaveTheme; }
            set { _IsSaveTheme = value; }
        }
        Color _BackColor = Color.White;
        public Color BackColor
        {
            get { return _BackColor; }
            set { _BackColor = value; }
        }
        Color _AxisColor = Color.Blue;
        public Color AxisColor
        {
            get { return _AxisColor; }
            set { _AxisColor = value; }
        }
        Color _GridColor = Color.Gainsboro;
        public Color GridColor
        {
            get { return _GridColor; }
            set { _GridColor = value; }
        }
        float _AxisWidth = 2.0f;
        public float AxisWidth
        {
            get { return _AxisWidth; }
            set { _AxisWidth = value; }
        }
    }
}
