/*
 * Defines two enums, one for a module's condition and one for a note type; their first four names
 * match and share the implicit values 0 to 3.
 */
namespace MeterERP.Core
{
    public enum ModuleState
    {
        /// <summary>正常</summary>
        Normal,
        /// <summary>故障</summary>
        Trouble,
        /// <summary>维修</summary>
        Repair,
        /// <summary>报废</summary>
        Scrap,
        /// <summary>其他</summary>
        Other
    }

    /// <summary>
    /// NoteType inserts TransferRange at 4, so Other is 5 here but 4 in ModuleState, and casting a
    /// ModuleState of Other to NoteType by number yields TransferRange; BeAssembly, SelfCheck and
    /// Delete follow as 6, 7 and 8.
    /// </summary>
    public enum NoteType
    {
        /// <summary>正常</summary>
        Normal,
        /// <summary>故障</summary>
        Trouble,
        /// <summary>修理</summary>
        Repair,
        /// <summary>报废</summary>
        Scrap,
        /// <summary>转移范围</summary>
        TransferRange,
        /// <summary>其他</summary>
        Other,
        /// <summary>以及被装箱</summary>
        BeAssembly,
        /// <summary>自检</summary>
        SelfCheck,
        /// <summary>删除标记</summary>
        Delete
    }
}
