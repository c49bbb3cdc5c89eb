/*
 * Orders a product's stages from code through semifinished to finished, numbered 0 to 2.
 */
namespace MeterERP.Core
{
    public enum ProductionStage
	{
		Code = 0,
		Semifinished = 1,
		Finish = 2
	}
}
