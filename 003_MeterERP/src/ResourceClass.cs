namespace MeterERP
{
    /// <summary>
    /// 模块中可分配的资源类型，由产品插件定义
    /// </summary>
    public abstract class ResourceClass
    {
    }
}
