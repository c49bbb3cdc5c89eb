/*
 * Abstract base for part-model records that keeps an identifier string, a trimmed model code and
 * the owning module class. The constructor rejects a null or empty code, generates the identifier
 * and calls MakeNew. The setters call MakeDirty only when the stored value actually changes.
 */
using System;
using MeterERP.Core;

namespace MeterERP
{
    /// <summary>
    /// 元件型号类
    /// </summary>
    public abstract class ModuleMark :
        Savable
    {
        private string _markGuid;
        private string _mark;
        private ModuleClass _moduleClass;

        /// <summary>
        /// 构造元件型号
        /// </summary>
        /// <param name="mark">型号</param>
        /// <param name="partType">类型</param>
        protected ModuleMark(string mark, ModuleClass partType)
        {
            // Only null and "" are rejected here; a whitespace-only code such as "  " passes the
            // check and is then stored as an empty string after Trim.
            if (String.IsNullOrEmpty(mark)) throw new ArgumentException("元件代号不能为空！");

            _markGuid = Core.Guid.NewGuid();
            _mark = mark.Trim();
            _moduleClass = partType;
            MakeNew();
        }

        /// <summary>
        /// 型号guid
        /// </summary>
        public string MarkGuid
        {
            get { return _markGuid; }
            protected set
            {
                if (value == null) value = String.Empty;
                if (_markGuid == value) return;
                _markGuid = value;
                MakeDirty();
            }
        }

        /// <summary>
        /// 型号
        /// </summary>
        public string Mark
        {
            get { return _mark; }
            // Unlike the constructor, this setter stores the value as given, without Trim or an
            // empty check.
            set
            {
                if (value == _mark) return;
                _mark = value;
                MakeDirty();
            }
        }

        /// <summary>
        /// 模块类型对象
        /// </summary>
        public ModuleClass ModuleClass
        {
            get { return _moduleClass; }
        }

        /// <summary>
        /// 模块类型
        /// </summary>
        public string PartType
        {
            // PartType and ToString read _moduleClass directly, so the partType passed to the
            // constructor must not be null.
            get { return _moduleClass.Name; }
        }

        public override string ToString()
        {
            return string.Format("{0} --> {1}", Mark, _moduleClass.Text);
        }
    }
}
