/*
 * Does for a ToolStripItem what ControlCommander does for a Control: the item's Click activates
 * the command with the item as orgSender, and the command's Enabled and Visible changes are copied
 * onto the item.
 */
using System;
using System.Windows.Forms;

namespace MeterERP.Authorization.Commander
{
    /// <summary>
    /// <c>ToolStripItem对象</c> 对Command的控制
    /// </summary>
    public class ToolStripItemCommander
    {
        ToolStripItem _item;
        Command _cmd;

        private ToolStripItemCommander(ToolStripItem item, Command cmd)
        {
            this._item = item;
            this._cmd = cmd;
            // Only later changes are mirrored; the item keeps its current Enabled and Visible
            // state until the command's flags are next set.
            this._item.Click += new EventHandler(_item_Click);
            this._cmd.EnabledChanged += new StatusChangedHandle(_cmd_EnabledChanged);
            this._cmd.VisibleChanged += new StatusChangedHandle(_cmd_VisibleChanged);
        }

        private void _cmd_VisibleChanged(Command sender, bool state)
        {
            _item.Visible = state;
        }

        private void _cmd_EnabledChanged(Command sender, bool state)
        {
            _item.Enabled = state;
        }

        private void _item_Click(object sender, EventArgs e)
        {
            _cmd.SetActive(_item);
        }

        /// <summary>
        /// 将一个 ToolStripItem 对象连接到制定的Command
        /// </summary>
        /// <param name="item"></param>
        /// <param name="cmd"></param>
        /// <returns></returns>
        public static bool Connect(ToolStripItem item, Command cmd)
        {
            if (item == null || cmd == null) return false;
            // Kept alive only through its event subscriptions; a false return means nothing was
            // connected.
            new ToolStripItemCommander(item, cmd);
            return true;
        }
    }
}
