/*
 * Represents one meter module as a persisted object. It holds identity codes, the batch and parent
 * it belongs to, production milestones recorded as timestamps, fault and repair counters, and
 * device and stage status, and it declares abstract accessors for the workbench controls a
 * subclass provides. Each milestone is a DateTime field whose matching bool property reports true
 * once the field is later than MyDateTime.Min. Setters call MakeDirty only when the value changes.
 * GetTraceCollection gathers trace records for this module's Code through Trace.Get, optionally
 * adds those of each submodule, and returns them sorted by TraceDateTime.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using MeterERP.Core;

namespace MeterERP
{
	/// <summary>
	/// 电能表模块。模块包括单相全功能电能表、三相全功能电能表等。
	/// </summary>
	public abstract class Module : Savable
	{
		/// <summary>
		/// All four timestamps start at DateTime.MinValue; the BePrint2DBar, BeAssembly, BeStored
		/// and SelftCheck flags compare them against MyDateTime.Min to decide whether that step has
		/// happened.
		/// </summary>
		private System.DateTime _bePrint2DBarTime = System.DateTime.MinValue;
		private System.DateTime _beAssemblyTime = System.DateTime.MinValue;
		private System.DateTime _beStoredTime = System.DateTime.MinValue;
		private System.DateTime _selftCheckTime = System.DateTime.MinValue;

		private string _parentCode;
		/// <summary>
		/// 父标识条码
		/// </summary>
		public string ParentCode
		{
			get
			{
				if (this._parentCode == null)
					this._parentCode = string.Empty;
				return this._parentCode;
			}
			set
			{
				// ParentCode is trimmed after null becomes empty, but BatchCode and Code below
				// only replace null and keep surrounding whitespace, so " X" and "X" count as
				// different codes there.
				if (value == null)
					value = string.Empty;
				value = value.Trim();
				if (this.ParentCode == value)
					return;
				this._parentCode = value;
				this.MakeDirty();
			}
		}

		protected string _batchCode;
		/// <summary>
		/// 批次码
		/// </summary>
		public string BatchCode
		{
			get
			{
				if (this._batchCode == null)
					this._batchCode = string.Empty;
				return this._batchCode;
			}
			set
			{
				if (value == null)
					value = string.Empty;
				if (this.BatchCode == value)
					return;
				this._batchCode = value;
				this.MakeDirty();
			}
		}

		/// <summary>
		/// 拥有的批号对象。
		/// </summary>
		public Batch GetOwnerBatch()
		{
			return this.OnGetOwnerBatch();
		}

		/// <summary>
		/// The subclass finds the owner batch; this class itself keeps only the batch code string,
		/// not a Batch reference.
		/// </summary>
		protected abstract Batch OnGetOwnerBatch();

		protected string _code;
		/// <summary>
		/// 模块识别符，编号
		/// </summary>
		public string Code
		{
			get
			{
				if (this._code == null)
					this._code = string.Empty;
				return this._code;
			}
			set
			{
				if (value == null)
					value = string.Empty;
				if (this.Code == value)
					return;
				this._code = value;
				this.MakeDirty();
			}
		}

		/// <summary>
		/// 模块子模块，当模块是某个模块的子模块时，本属性可以返回null。
		/// </summary>
		public ModuleCollection GetSubmoduleCollection()
		{
			return this.OnGetSubmoduleCollection();
		}

		protected abstract ModuleCollection OnGetSubmoduleCollection();

		/// <summary>
		/// 获取组装工作台。
		/// </summary>
		/// <returns>返回组装工作台界面。</returns>
		public abstract BeAssembly.UCBeAssemblyBench GetBeAssemblyBench();

		/// <summary>
		/// 返回自检工作台。
		/// </summary>
		/// <returns>返回电能表自检工作台。</returns>
		public abstract SelfCheck.UCSelfCheckBench GetSelfCheckBench();

		/// <summary>
		/// 返回比对工作台。
		/// </summary>
		/// <returns>电能表比对工作台。</returns>
		public abstract SelfCheck.UCSelfCheckBench GetSelfCheckCompareBench();

		/// <summary>
		/// 返回数据查看工作台。
		/// </summary>
		/// <returns>数据查看工作台控件。</returns>
		public abstract DataView.UCDataViewBench GetDataViewBench();

		/// <summary>
		/// 返回工具集工作台。
		/// </summary>
		/// <returns>工具集工作台控件。</returns>
		public abstract Tools.UCToolSuiteBench GetToolSuiteBench();

		/// <summary>
		/// 返回检定工作台。
		/// </summary>
		/// <returns>检定工作台控件。</returns>
		public abstract Verify.UCVerifyBench GetVerifyBench();

		/// <summary>
		/// 是否已打印条码
		/// </summary>
		public bool BePrint2DBar { get { return this._bePrint2DBarTime > MyDateTime.Min; } }
		/// <summary>
		/// 条码打印的时间
		/// </summary>
		public System.DateTime BePrint2DBarTime
		{
			get { return MyDateTime.Get(ref this._bePrint2DBarTime); }
			set
			{
				if (value == this._bePrint2DBarTime)
					return;
				this._bePrint2DBarTime = value;
				this.MakeDirty();
			}
		}

		/// <summary>
		/// 是否已经从产品组装生产线下线？
		/// </summary>
		public bool BeAssembly { get { return this._beAssemblyTime > MyDateTime.Min; } }
		/// <summary>
		/// 从产品组装生产线下线的时间。
		/// </summary>
		public System.DateTime BeAssemblyTime
		{
			get { return MyDateTime.Get(ref this._beAssemblyTime); }
			set
			{
				if (value == this._beAssemblyTime)
					return;
				this._beAssemblyTime = value;
				this.MakeDirty();
			}
		}

		/// <summary>
		/// 是否已经入库。
		/// </summary>
		public bool BeStored { get { return this._beStoredTime > MyDateTime.Min; } }
		/// <summary>
		/// 入库时间
		/// </summary>
		public System.DateTime BeStoredTime
		{
			get { return MyDateTime.Get(ref this._beStoredTime); }
			set
			{
				if (value == this._beStoredTime)
					return;
				this._beStoredTime = value;
				this.MakeDirty();
			}
		}

		#region 自检历史

		/// <summary>
		/// 是否进行过自检。
		/// </summary>
		public bool SelftCheck { get { return this._selftCheckTime > MyDateTime.Min; } }
		/// <summary>
		/// 自检时间
		/// </summary>
		public System.DateTime SelftCheckTime
		{
			get { return MyDateTime.Get(ref this._selftCheckTime); }
			set
			{
				if (value == this._selftCheckTime)
					return;
				this._selftCheckTime = value;
				this.MakeDirty();
			}
		}

		#endregion

		private int _troubleCount = 0;
		/// <summary>
		/// 故障次数
		/// </summary>
		public int TroubleCount
		{
			get
			{
				// A negative stored count reads as zero, and the getter writes the zero back. The
				// setter clamps as well, so setting -5 stores 0, and that assignment does nothing
				// if the count is already 0.
				if (this._troubleCount < 0)
					this._troubleCount = 0;
				return this._troubleCount;
			}
			set
			{
				if (value < 0)
					value = 0;
				if (value == this.TroubleCount)
					return;
				this._troubleCount = value;
				this.MakeDirty();
			}
		}

		private int _repairCount = 0;
		/// <summary>
		/// 维修次数
		/// </summary>
		public int RepairCount
		{
			get
			{
				if (this._repairCount < 0)
					this._repairCount = 0;
				return this._repairCount;
			}
			set
			{
				// Clamps the same way as TroubleCount, but compares against the raw field rather
				// than the getter.
				if (value < 0)
					value = 0;
				if (value == this._repairCount)
					return;
				this._repairCount = value;
				this.MakeDirty();
			}
		}

		private DevicePerformanceState _devicePerformanceState;
		/// <summary>
		/// 设备性能状态。
		/// </summary>
		public DevicePerformanceState DevicePerformanceState
		{
			get { return this._devicePerformanceState; }
			set
			{
				// Two non-null states with the same StateID count as unchanged even when they are
				// different objects; any assignment where either side is null counts as a change
				// and marks the module dirty.
				if ((this._devicePerformanceState != null) && (value != null) &&
					(this._devicePerformanceState.StateID == value.StateID))
					return;
				this._devicePerformanceState = value;
				this.MakeDirty();
			}
		}

		private ProductionStage _productionStage;
		/// <summary>
		/// 得到当前模块的状态信息。
		/// </summary>
		public ProductionStage ProductionStage
		{
			get { return this._productionStage; }
			set
			{
				if (this._productionStage == value)
					return;
				this._productionStage = value;
				this.MakeDirty();
			}
		}

		/// <summary>
		/// 返回模型的类型，这个字符串不是模型的类型名称，而应该保持HashCode一样。
		/// </summary>
		public abstract string ModuleType { get; }

		/// <summary>
		/// 模型的客户描述文本。
		/// </summary>
		public abstract string Text { get; }

		/// <summary>
		/// 模型类。
		/// </summary>
		public abstract ModuleClass ModuleClass { get; }

		/// <summary>
		/// 当前模块的图标，这个图标是在ModuleClassIcon类结构对图标大小的限制下返回的。
		/// </summary>
		/// <param name="status">当前模块的状态。</param>
		/// <returns>当前模块的状态图标。</returns>
		public abstract ModuleClassIcon GetImage(ProductionStage status);

		/// <summary>
		/// 得到模块的跟踪卡记录。
		/// </summary>
		/// <param name="searchOption">查找方式，如果是子模块的话，则相当于获取整个模块的跟踪卡信息。</param>
		/// <returns>模块的跟踪卡信息。</returns>
		public virtual Trace[] GetTraceCollection(SearchOption searchOption)
		{
			// The module's own traces come first, and a null result from Trace.Get is treated as
			// no records.
			List<Trace> traceList = new List<Trace>();
			Trace[] traces = Trace.Get(this.Code);
			if (traces != null)
				traceList.AddRange(traces);

			// Only SearchOption.SubModule pulls in submodules, and only direct ones: each
			// submodule's own Code is queried without descending into its own submodules.
			if (searchOption == SearchOption.SubModule)
			{
				ModuleCollection submodules = this.GetSubmoduleCollection();
				if (submodules != null)
				{
					// ToArray gives a snapshot to iterate; a null collection and null entries are
					// skipped.
					foreach (Module submodule in submodules.ToArray())
					{
						if (submodule != null)
						{
							traces = Trace.Get(submodule.Code);
							if ((traces != null) && (traces.Length > 0))
								traceList.AddRange(traces);
						}
					}
				}
			}

			// Sorting happens after merging, so records from the module and its submodules
			// interleave by TraceDateTime, earliest first. List.Sort is not stable, so records
			// with equal times may come out in any order.
			traceList.Sort(this.ComparisonTraceByTraceDateTime);

			return traceList.ToArray();
		}

		/// <summary>
		/// Gathers and sorts the same way as the other overload, but each Trace.Get call is
		/// narrowed to noteType.
		/// </summary>
		public virtual Trace[] GetTraceCollection(SearchOption searchOption, NoteType noteType)
		{
			List<Trace> traceList = new List<Trace>();

			Trace[] traces = Trace.Get(this.Code, noteType);
			if (traces != null)
				traceList.AddRange(traces);
			if (searchOption == SearchOption.SubModule)
			{
				ModuleCollection submodules = this.GetSubmoduleCollection();
				if (submodules != null)
				{
					foreach (Module submodule in submodules.ToArray())
					{
						if (submodule != null)
						{
							traces = Trace.Get(submodule.Code, noteType);
							if (traces != null)
								traceList.AddRange(traces);
						}
					}
				}
			}

			traceList.Sort(this.ComparisonTraceByTraceDateTime);

			return traceList.ToArray();
		}

		private int ComparisonTraceByTraceDateTime(Trace t1, Trace t2)
		{
			// If either trace is null the pair compares as equal; otherwise the earlier
			// TraceDateTime sorts first.
			if (t1 == null || t2 == null)
			{
				return 0;
			}
			else if (t1 == null && t2 != null)
			{
				return -1;
			}
			else if (t1 != null && t2 == null)
			{
				return 1;
			}
			else
			{
				if (t1.TraceDateTime == t2.TraceDateTime)
					return 0;
				else if (t1.TraceDateTime < t2.TraceDateTime)
					return -1;
				else return 1;
			}
		}
	}
}
