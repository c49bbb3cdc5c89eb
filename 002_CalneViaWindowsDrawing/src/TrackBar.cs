/*
 * Wraps a stock Windows Forms track bar in a panel, keeps it sized to that panel and re-raises its
 * Scroll as the SplitScroll event. The constructor builds and adds the inner bar, hooks the
 * panel's Resize and the bar's Scroll, then sizes it once. Maxinum, Mininum, TickFrequency and
 * Value read and write straight through to the inner bar and hold no state of their own.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace CalneVia.Windows.Drawing
{
    /// <summary>
    /// 自定义trackbar
    /// </summary>
    [DefaultEvent("SplitScroll")]
    class TrackBar:Panel
    {
        /// <summary>
        /// 内部的TrackBar。
        /// </summary>
        private System.Windows.Forms.TrackBar _Mytrackbar = null;

        public TrackBar()
        {
            _Mytrackbar = new System.Windows.Forms.TrackBar();

            // The inner bar is created, added and hooked before the first sizing call, since
            // TrackBar_Resize dereferences _Mytrackbar.
            this.Controls.Add(_Mytrackbar);
            this.Resize += new System.EventHandler(this.TrackBar_Resize);

            _Mytrackbar.Scroll += 
                new System.EventHandler(_Mytrackbar_Scroll);

            //调整内部滑动条的位置和宽高。
            TrackBar_Resize(_Mytrackbar, null);
        }

       /// <summary>
       /// Holds the SplitScroll subscribers; null when there are none.
       /// </summary>
       private ScrollHandle _SplitScroll=null;

       public event ScrollHandle SplitScroll
       {
           // Lock-free subscribe: CompareExchange installs the combined delegate only if _SplitScroll still
           // holds the one read. Otherwise it retries, so a concurrent add or remove is not lost.
           add
           {
               ScrollHandle current = _SplitScroll;
               ScrollHandle expected;
               do
               {
                   expected = current;
                   ScrollHandle updated = (ScrollHandle)Delegate.Combine(expected, value);
                   current = System.Threading.Interlocked.CompareExchange<ScrollHandle>(ref _SplitScroll, updated, expected);
               }
               while (!object.ReferenceEquals(current, expected));
           }
           remove
           {
               ScrollHandle current = _SplitScroll;
               ScrollHandle expected;
               do
               {
                   expected = current;
                   ScrollHandle updated = (ScrollHandle)Delegate.Remove(expected, value);
                   current = System.Threading.Interlocked.CompareExchange<ScrollHandle>(ref _SplitScroll, updated, expected);
               }
               while (!object.ReferenceEquals(current, expected));
           }
       }

       void _Mytrackbar_Scroll(object sender, EventArgs e)
       {
           // Nothing runs when there are no subscribers. Handlers receive the inner
           // System.Windows.Forms.TrackBar as sender, not this panel.
           if(_SplitScroll!=null)_SplitScroll(sender,e);
       }

       /// <summary>
       /// The inner bar starts 8 pixels left of and 2 above the panel and is 16 wider and 5 taller,
       /// so it overhangs every edge and the panel clips its margins. For example, a 200 by 30
       /// panel gives an inner bar at (-8, -2) sized 216 by 35.
       /// </summary>
       private void TrackBar_Resize(object sender, EventArgs e)
       {
           _Mytrackbar.Left = -8;
           _Mytrackbar.Top = -2;
           _Mytrackbar.Width = this.Width + 16;
           _Mytrackbar.Height = this.Height + 5;
       }
       public int Maxinum
       {
           get
           {
               return _Mytrackbar.Maximum;
           }
           set
           {
               _Mytrackbar.Maximum = value;
           }
       }
       public int Mininum
       {
           get
           {
               return _Mytrackbar.Minimum;
           }
           set
           {
               _Mytrackbar.Minimum = value;
           }
       }
       public int TickFrequency  
       {
           get
           {
               return _Mytrackbar.TickFrequency;
           }
           set
           {
               _Mytrackbar.TickFrequency = value;
           }

       }
       /// <summary>
       /// The inner control throws ArgumentOutOfRangeException for a value outside
       /// Mininum..Maxinum, so set the range before the value.
       /// </summary>
       public int Value
       {
           get
           {
               return _Mytrackbar.Value ;
           }
           set
           {
               _Mytrackbar.Value = value;
           }
       }
    }
}
