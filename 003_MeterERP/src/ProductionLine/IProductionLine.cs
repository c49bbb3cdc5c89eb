/*
 * Declares a production line contract whose Contain method returns an int for a given task state.
 */
namespace MeterERP.ProductionLine
{
    public interface IProductionLine
    {
        int Contain(ProductionLineStateBase task);
    }
}
