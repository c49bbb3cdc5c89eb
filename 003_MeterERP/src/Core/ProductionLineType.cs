/*
 * Defines two single-bit enums for production lines, one for run state and one for process step,
 * so their values can be OR-ed together and tested by mask.
 */
using System;

namespace MeterERP.Core
{
	/// <summary>
	/// The values are 2, 4, 16 and 32, with 1 and 8 unused; no member is 0, so a
	/// default-initialised field matches no named state.
	/// </summary>
	public enum ProductionLineState
	{
		/// <summary>等待</summary>
		WaitFor = 1 << 1,
		/// <summary>异常</summary>
		Abort = 1 << 2,
		/// <summary>生产中</summary>
		Processing = 1 << 4,
		/// <summary>完成</summary>
		Complete = 1 << 5
	}

	/// <summary>
	/// Members run from 1&lt;&lt;1 (2) to 1&lt;&lt;17 (131072), skipping 1&lt;&lt;3, so every step
	/// has its own bit and a combined int keeps each step distinguishable.
	/// </summary>
	[Serializable]
	public enum ProductionLineType
	{
		/// <summary>组装生产</summary>
		AssemblyManufacturing = 1 << 1,
		/// <summary>初次校准</summary>
		FirstCalibrate = 1 << 2,
		/// <summary>中间校准</summary>
		MiddleCalibrate = 1 << 4,
		/// <summary>最后校准</summary>
		LastlyCalibrate = 1 << 5,
		/// <summary>测量</summary>
		Measure = 1 << 6,
		/// <summary>零点满度测量</summary>
		MeasureZeroFull = 1 << 7,
		/// <summary>烤机老化</summary>
		OvenAging = 1 << 8,
		/// <summary>PRIRILIA温度老化</summary>
		PRIRILIATempAging = 1 << 9,
		/// <summary>电气校准</summary>
		ElectricalCalibration = 1 << 10,
		/// <summary>备份校准数据</summary>
		BackupCalibrationData = 1 << 11,
		/// <summary>入库</summary>
		EnteringWarehouse = 1 << 12,
		/// <summary>仓库</summary>
		Warehouse = 1 << 13,
		/// <summary>线性修正后</summary>
		AfterLinearCorrect = 1 << 14,
		/// <summary>温度修正后</summary>
		AfterTemperatureCorrect = 1 << 15,
		/// <summary>线性修正前</summary>
		BeforeLinearCorrect = 1 << 16,
		/// <summary>温度修正前</summary>
		BeforeTemperatureCorrect = 1 << 17
	}

}
