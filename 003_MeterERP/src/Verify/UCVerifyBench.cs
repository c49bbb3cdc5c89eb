using System.Windows.Forms;

namespace MeterERP.Verify
{
    /// <summary>
    /// 校验台控件基类
    /// </summary>
    public partial class UCVerifyBench : UserControl
    {
        public UCVerifyBench()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 设置使用的串口
        /// </summary>
        public virtual void SetPort(params string[] port)
        { 
        
        }

        /// <summary>
        /// 开始校表
        /// </summary>
        /// <param name="isWarehousing">true 成功后入库, False 成功后转机配</param>
        public virtual bool Run(bool isWarehousing)
        {
            // The base bench does nothing and reports failure. A derived bench must override Run,
            // Stop, SetPort and Running to calibrate meters.
            return false;
        }

        /// <summary>
        /// 终止校验
        /// </summary>
        public virtual void Stop()
        { 
        
        }

        /// <summary>
        /// 校验中
        /// </summary>
        public virtual bool Running { get { return false; } }
    }
}
