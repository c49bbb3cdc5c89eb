/*
 * Chooses whether a search covers only the module itself or its submodules; Self is the default,
 * 0.
 */
namespace MeterERP
{
    public enum SearchOption
    {
        /// <summary>只查找自身</summary>
        Self,
        /// <summary>查找子模块</summary>
        SubModule,
    }
}
