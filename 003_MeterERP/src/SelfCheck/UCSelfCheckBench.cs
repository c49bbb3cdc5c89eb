/*
 * Base user control for self-check workbenches; it only sets font-based autoscaling and a fixed
 * control name.
 */
using System.Windows.Forms;

namespace MeterERP.SelfCheck
{
    /// <summary>
    /// 自检工作台控件基类
    /// </summary>
    public class UCSelfCheckBench : UserControl
    {
        public UCSelfCheckBench()
        {
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Name = "UCSelfCheckBench";
        }
    }
}
