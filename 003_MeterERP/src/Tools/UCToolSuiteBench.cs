/*
 * Base user control for tool-suite workbenches; it only sets font-based autoscaling and a fixed
 * control name.
 */
using System.Windows.Forms;

namespace MeterERP.Tools
{
    /// <summary>
    /// 工具集工作台控件基类
    /// </summary>
    public class UCToolSuiteBench : UserControl
    {
        public UCToolSuiteBench()
        {
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Name = "UCToolSuiteBench";
        }
    }
}
