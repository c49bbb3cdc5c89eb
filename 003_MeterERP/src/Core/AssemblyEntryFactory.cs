/*
 * Loads the product plug-ins once per process from the host's configuration and asks them which
 * module class can create a batch from a production order. The configuration system builds the
 * object through the section constructor, which instantiates every listed entry type. Instance
 * caches that object under a lock, and lookups then walk the entries in configuration order.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Xml;

namespace MeterERP.Core
{
    /// <summary>
    /// 产品插件工厂：宿主 .config 中 AssemblyEntryFactory 节列出的产品插件（AssemblyEntry）。
    /// 该节由 ConfigurationHander 处理，它按节的 type 特性创建本类并传入节点，例如：
    /// &lt;section name="AssemblyEntryFactory" type="MeterERP.AppConfiguration.ConfigurationHander, MeterERP" /&gt;
    /// &lt;AssemblyEntryFactory type="MeterERP.Core.AssemblyEntryFactory, MeterERP"&gt;
    ///   &lt;AssemblyEntry type="产品插件类型, 程序集" /&gt;
    /// &lt;/AssemblyEntryFactory&gt;
    /// </summary>
    public class AssemblyEntryFactory
    {
        private const string SECTION_NAME = "AssemblyEntryFactory";
        private static readonly object _lock = new object();
        private static AssemblyEntryFactory _instance;
        private List<AssemblyEntry> _entries = new List<AssemblyEntry>();

        /// <summary>
        /// 由 ConfigurationHander 调用：创建节中每个 AssemblyEntry 元素的 type 所指的产品插件
        /// </summary>
        public AssemblyEntryFactory(XmlNode section)
        {
            foreach (XmlNode node in section.SelectNodes("AssemblyEntry"))
            {
                // Type.GetType with true throws when the type cannot be found, and a node without
                // a type attribute fails on Value, so one bad entry stops the whole section from
                // loading instead of being skipped.
                Type type = Type.GetType(node.Attributes["type"].Value, true);
                // Each listed type needs a public parameterless constructor and must derive from
                // AssemblyEntry, or CreateInstance or the cast throws.
                _entries.Add((AssemblyEntry)Activator.CreateInstance(type));
            }
        }

        /// <summary>
        /// 配置中的产品插件工厂
        /// </summary>
        public static AssemblyEntryFactory Instance
        {
            get
            {
                lock (_lock)
                {
                    if (_instance == null)
                    {
                        // If the section is missing or yields another type, the as-cast gives
                        // null; nothing is cached then, so every later access throws again.
                        _instance = ConfigurationManager.GetSection(SECTION_NAME) as AssemblyEntryFactory;
                        if (_instance == null)
                            throw new ConfigurationErrorsException("未能从配置节 " + SECTION_NAME + " 加载产品插件。");
                    }
                    return _instance;
                }
            }
        }

        /// <summary>
        /// 取得能从生产订单创建批次的模块类
        /// </summary>
        /// <returns>第一个 CanCreateProductionOrder(order) 为真的模块类；没有则返回 null</returns>
        public ModuleClass GetProductionOrderCreater(UFIDA.ProductionOrder order)
        {
            // Within each entry ProductModuleClass is searched before GetModuleClasses, and the
            // first match across entries wins, so entry order in the configuration settles which
            // module class is used.
            foreach (AssemblyEntry entry in _entries)
            {
                foreach (ModuleClass moduleClass in entry.ProductModuleClass)
                    if (moduleClass.CanCreateProductionOrder(order)) return moduleClass;
                foreach (ModuleClass moduleClass in entry.GetModuleClasses())
                    if (moduleClass.CanCreateProductionOrder(order)) return moduleClass;
            }
            return null;
        }
    }
}
