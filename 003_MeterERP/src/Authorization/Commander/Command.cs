/*
 * Represents a named command that can hold child commands. Its Enabled and Visible flags spread
 * down the tree and raise change events, and SetActive raises its Active event. A child joins the
 * tree by passing its parent to the constructor. The commander classes listen to these events to
 * mirror the state on UI items, and they call SetActive when an item is clicked.
 */
using System;
using System.Collections.Generic;

namespace MeterERP.Authorization.Commander
{
    /// <summary>
    /// 表示一个命令
    /// </summary>
    public class Command
    {
        public Command(string name, string cmd, int index)
            : this(name, cmd, index, null)
        { }
        public Command(string name, string cmd, int index, Command parent)
        {
            this._name = name;
            this._cmd = cmd;
            this._index = index;
            // The child adds itself to the parent's Children list.
            if (parent != null)
                parent.Children.Add(this);
        }

        private int _index = -1;
        /// <summary>
        /// 命令编号
        /// </summary>
        public int Index
        {
            get { return _index; }
        }

        /// <summary>
        /// Backing delegate of the EnabledChanged event; Visible uses a separate one.
        /// </summary>
        private StatusChangedHandle EnabledChangedHandle;
        /// <summary>
        /// 状态发生了更改
        /// </summary>
        public event StatusChangedHandle EnabledChanged
        {
            add { EnabledChangedHandle += value; }
            remove { EnabledChangedHandle -= value; }
        }

        private bool _enabled;
        /// <summary>
        /// 获取或设置 状态
        /// </summary>
        public bool Enabled
        {
            get { return _enabled; }
            set
            {
                try
                {
                    // Children are set first, so setting a parent's Enabled reaches every
                    // descendant recursively before the parent's own event fires.
                    if (_children != null && _children.Count > 0)
                    {
                        foreach (Command item in _children)
                            item.Enabled = value;
                    }
                    // The field is assigned only in finally, after this event, so a handler that
                    // reads Enabled still sees the old value.
                    if (this.EnabledChangedHandle != null)
                        this.EnabledChangedHandle(this, value);
                }
                finally
                {
                    // finally stores the new value even when a child or a handler throws, and the
                    // exception still propagates.
                    _enabled = value;
                }
            }
        }

        private StatusChangedHandle VisibleChangedHandle;
        /// <summary>
        /// 可视状态发生了更改
        /// </summary>
        public event StatusChangedHandle VisibleChanged
        {
            add { VisibleChangedHandle += value; }
            remove { VisibleChangedHandle -= value; }
        }
        private bool _visible;
        /// <summary>
        /// 获取或设置 可视状态
        /// </summary>
        public bool Visible
        {
            get { return _visible; }
            set
            {
                try
                {
                    // Same order as Enabled: the children, then VisibleChanged, then the field.
                    if (_children != null && _children.Count > 0)
                    { foreach (Command item in _children) item.Visible = value; }
                    if (this.VisibleChangedHandle != null)
                        this.VisibleChangedHandle(this, value);
                }
                finally
                {
                    _visible = value;
                }
            }
        }

        private string _cmd;
        /// <summary>
        /// 获取 命令
        /// </summary>
        public string Cmd
        {
            get { return _cmd; }
        }

        private string _name;
        /// <summary>
        /// 获取 命令的名字
        /// </summary>
        public string Name
        {
            get { return _name; }
        }

        private object _tag;
        /// <summary>
        /// 命令器关联的对象;客户端可以尽量使用这个范围来保存信息
        /// </summary>
        public object Tag
        {
            get { return _tag; }
            set { _tag = value; }
        }

        private List<Command> _children;
        /// <summary>
        /// 宏命令
        /// </summary>
        public List<Command> Children
        {
            get
            {
                // Created on first access, so reading Children on a leaf allocates an empty list;
                // the setters test _children directly and so do not create it.
                if (_children == null)
                    _children = new List<Command>();
                return _children;
            }
        }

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
        /// 激活指定命令的名字唯一的命令
        /// </summary>
        /// <param name="orgSender">触发订阅者</param>
        public void SetActive(object orgSender)
        {
            // Passes this command as sender and orgSender as given; the commander classes pass the
            // clicked item.
            if (ActiveHandle != null)
                ActiveHandle(this, orgSender);
        }
    }
}
