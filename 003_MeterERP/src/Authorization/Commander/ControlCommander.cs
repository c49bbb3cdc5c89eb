/*
 * Ties a WinForms Control to a Command: clicking the control activates the command, and changes to
 * the command's Enabled or Visible are copied onto the control.
 */
using System;
using System.Windows.Forms;

namespace MeterERP.Authorization.Commander
{
    public class ControlCommander
    {
        Control _item;
        Command _cmd;
        private ControlCommander(Control item, Command cmd)
        {
            this._item = item;
            this._cmd = cmd;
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
        /// 将一个 Control 对象连接到制定的Command
        /// </summary>
        /// <param name="item"></param>
        /// <param name="cmd"></param>
        /// <returns></returns>
        public static bool Connect(Control item, Command cmd)
        {
            if (item == null || cmd == null) return false;
            // The instance is not stored; it stays reachable through the handlers it registered on
            // the control and the command. Nothing here unsubscribes them, so connecting the same
            // pair twice activates the command twice per click.
            new ControlCommander(item, cmd);
            return true;
        }
    }
}
