/*
 * Keeps commands in insertion order together with a parallel list of their names, so a lookup by
 * position or by name reaches the same entry. Adding a command subscribes the collection to that
 * command's Active event and re-raises it, giving one place to handle every added command. The
 * Init methods apply a role's entries to each command's Enabled or Visible flag.
 */
using System;
using System.Collections.Generic;

namespace MeterERP.Authorization.Commander
{
    /// <summary>
    /// 保存命令的列表
    /// </summary>
    public class CommandCollection
    {
        public CommandCollection()
        {
            this._cmds = new List<Command>();
            this._cmdIndex = new List<string>();
        }

        /// <summary>
        /// 命令器是否滞有指定名称指令
        /// </summary>
        /// <param name="comName"></param>
        /// <returns></returns>
        public bool Contain(string comName)
        {
            // Matches against Name, not Cmd, using an exact, case-sensitive comparison.
            return _cmdIndex.IndexOf(comName) > -1;
        }

        private List<Command> _cmds;
        /// <summary>
        /// Holds each command's Name at the same index as _cmds; Add is the only place either list
        /// grows, and it grows both together.
        /// </summary>
        private List<string> _cmdIndex;

        #region Count
        /// <summary>
        /// 获取命令器中指令的数量
        /// </summary>
        public int Count
        {
            get
            {
                return _cmds.Count;
            }
        }
        #endregion

        #region indexer
        /// <summary>
        /// 按指定的索引值到获取一个命令
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public Command this[int index]
        {
            get
            {
                return _cmds[index];
            }
        }
        /// <summary>
        /// 按指定的命令名取得命令
        /// </summary>
        /// <param name="cmdName"></param>
        /// <returns></returns>
        public Command this[string cmdName]
        {
            get
            {
                // When names are duplicated, the command added first is returned.
                int index = _cmdIndex.IndexOf(cmdName);
                if (index < 0) return null;
                return _cmds[index];
            }
        }
        #endregion

        #region use
        /// <summary>
        /// 添加一个命令
        /// </summary>
        /// <param name="cmd"></param>
        public void Add(Command cmd)
        {
            // A null command is ignored silently instead of causing an error.
            if (cmd == null) return;
            _cmdIndex.Add(cmd.Name);
            _cmds.Add(cmd);
            // A command added to two collections raises Active in both.
            cmd.Active += new CommandActiveHandle(cmd_Active);
        }
        /// <summary>
        /// 根据调用方的角色,初始化命令的状态
        /// </summary>
        /// <param name="role"></param>
        public void InitCommandState(Role role)
        {
            if (role == null) return;

            for (int i = 0; i < Count; i++)
            {
                // Looked up by Cmd, not Name. A command whose Cmd the role lacks is disabled, and
                // because Enabled spreads to Children, its whole subtree follows.
                if (role.Contain(this[i].Cmd))
                    this[i].Enabled = role[this[i].Cmd].Enabled;
                else this[i].Enabled = false;
            }
        }
        /// <summary>
        /// 根据调用方的角色,初始化命令的可视状态
        /// </summary>
        /// <param name="role"></param>
        public void InitCommandVisibleState(Role role)
        {
            if (role == null) return;

            for (int i = 0; i < Count; i++)
            {
                // Visibility is taken from the role entry's Enabled value.
                if (role.Contain(this[i].Cmd))
                    this[i].Visible = role[this[i].Cmd].Enabled;
                else this[i].Visible = false;
            }
        }
        #endregion

        #region Active
        private CommandActiveHandle ActiveHandle;
        /// <summary>
        /// 当命令激活发生时引发
        /// </summary>
        public event CommandActiveHandle Active
        {
            add { ActiveHandle += value; }
            remove { ActiveHandle -= value; }
        }
        /// <summary>
        /// Relays the event with the original command as sender, so subscribers can tell which
        /// command fired.
        /// </summary>
        private void cmd_Active(Command sender, object orgSender)
        {
            if (ActiveHandle != null)
                ActiveHandle(sender, orgSender);
        }

        #endregion
    }
}
