using System;
using System.Configuration;
using System.Xml;

namespace MeterERP.AppConfiguration
{
    /// <summary>
    /// XML配置处理程序
    /// </summary>
    public class ConfigurationHander : IConfigurationSectionHandler
    {
        /// <summary>
        /// Creates the section object from the type named in the node's "type" attribute, passing
        /// the node to that type's constructor.
        /// </summary>
        public object Create(object parent, object configContext, XmlNode section)
        {
            //反射方式
            try
            {
                //获得类型
                System.Type type = System.Type.GetType(section.Attributes["type"].Value, true, false);
                //让系统通过传入的ＸＭＬ节点创建类型对象
                return System.Activator.CreateInstance(type, section);

            }
            catch (Exception ex)
            {
                // Any failure, such as a missing attribute, an unknown type or no matching
                // constructor, is reported with its cause instead of reading as no section.
                throw new ConfigurationErrorsException(ex.Message, ex, section);
            }
        }
    }
}
