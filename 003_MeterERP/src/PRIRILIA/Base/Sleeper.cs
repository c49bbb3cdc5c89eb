/*
 * Waits for a number of seconds while keeping a Windows Forms message loop responsive. An instance
 * records its start time and lets callers poll IsAwake and CountDown. The static Sleep blocks the
 * calling thread in short steps, pumping pending messages with Application.DoEvents between them.
 */
using System;
using System.Windows.Forms;
using System.Threading;

namespace PRIRILIA.Base
{
    /// <summary>
    /// 睡眠类
    /// </summary>
    public class Sleeper
    {
        private DateTime _start;
        private double _second;


        /// <summary>
        /// 睡眠类
        /// </summary>
        /// <param name="second">睡眠时间</param>
        public Sleeper(double second)
        {
            _second = second;
            _start = DateTime.Now;
        }

        /// <summary>
        /// 是否睡眠足够
        /// </summary>
        public bool IsAwake
        {
            // Strictly greater, so exactly the requested time still counts as not awake.
            get { return (DateTime.Now - _start).TotalSeconds > _second; }
        }

        /// <summary>
        /// 睡眠倒计时
        /// </summary>
        public double CountDown
        {
            get 
            {
                // Clamped at 0 once the time has passed. Example: 5 seconds requested and 1.2
                // elapsed gives 3.8.
                double remaining = _second - (DateTime.Now - _start).TotalSeconds;
                if (remaining < 0)
                    return 0;
                else
                    return remaining;
            }
        }

       

        /// <summary>
        /// 睡眠
        /// </summary>
        /// <param name="second"></param>
        public static void Sleep(double second)
        {
            // A zero or negative time still yields once and pumps messages once. Otherwise each
            // step sleeps about 30 ms and then pumps, so Sleep(0.1) runs about four steps.
            if (second <= 0)
            {
                Thread.Sleep(0);
                Application.DoEvents();
            }
            else
            {
                DateTime start = DateTime.Now;
                do
                {
                    Thread.Sleep(0);
                    Thread.Sleep(30);
                    Application.DoEvents();
                } while ((DateTime.Now - start).TotalSeconds < second);
            }

        }
    }
}
