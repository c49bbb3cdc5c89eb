/*
 * Attribute for properties only, naming the XML element under which Savable's helpers write and
 * read back that property's value.
 */
using System;

namespace MeterERP
{
    /// <summary>
    /// 标记一个属性需要保存状态.
    /// 通常是用来表示一个表示现时操作进度的数值,该信息可从操作异常中止恢复<br/>
    /// Name属性用于指定保存进度状态的节点名<br/>
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class SaveAttribute : Attribute
    {
        string _name;

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public SaveAttribute(string name) { _name = name; }
    }
}
