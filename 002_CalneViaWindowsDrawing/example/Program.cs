/*
 * Builds a form holding a docked Chart and fills two named series of 41 points each. It then
 * styles them, adds one vertical and one horizontal marker line, and fits the view before running
 * the message loop.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CalneVia.Windows.Drawing;

namespace ChartExample
{
    /// <summary>
    /// 示例:在窗体中用Chart显示两条曲线;单击图表后按F1显示工具条,F5打开设置
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Form form = new Form();
            form.Text = "CalneVia.Windows.Drawing.Chart";
            form.Size = new Size(800, 550);
            Chart chart = new Chart();
            chart.Name = "chart";
            chart.Dock = DockStyle.Fill;
            chart.XCaption = "t(s)";
            chart.YCaption = "P(kPa)";
            form.Controls.Add(chart);
            for (int i = 0; i <= 40; i++)
            {
                // Pressure swings between 20 and 80 around 50. Temperature rises linearly from 20
                // at i=0 to 52 at i=40.
                chart.AppendPoints("PressureLine", i, (float)(50 + 30 * Math.Sin(i / 5.0)));
                chart.AppendPoints("Temperature", i, (float)(20 + i * 0.8));
            }
            // Lines are looked up by the names used in AppendPoints, so these lookups come after
            // the loop.
            chart.Lines["PressureLine"].Pen = new Pen(Color.Blue, 2f);
            chart.Lines["PressureLine"].MarkStyle = LineMarkingStyle.SolidCircle;
            chart.Lines["Temperature"].Pen = new Pen(Color.DarkGreen, 1f);
            chart.Lines["Temperature"].MarkStyle = LineMarkingStyle.Rectangle;
            chart.AddCrossLineNS("t=30", 30f);
            chart.AddCrossLineWE("P=70", 70f);
            // Called after all data and markers are added, so the fit sees the complete set.
            chart.FullScreen();
            Application.Run(form);
        }
    }
}
