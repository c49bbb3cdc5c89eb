using System;


namespace MeterERP.Authorization.Commander
{
    /// <summary>命令活跃处理</summary>
    public delegate void CommandActiveHandle(Command sender, Object orgSender);

    /// <summary>状态改变处理</summary>
    public delegate void StatusChangedHandle(Command sender, bool state);
}
