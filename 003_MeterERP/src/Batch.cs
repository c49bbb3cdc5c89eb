/*
 * Holds the editable state of a production batch: its code, quantity, planned and actual dates,
 * status flags, production order and the list of assembly items. It also gives subclasses abstract
 * hooks for the batch's modules and management control. Each setter compares the new value with
 * the stored one and calls MakeDirty only when it differs, so an unchanged assignment leaves the
 * batch clean. UpdateBeAssemblyItem brings the Necessary flags of the held assembly items in line
 * with a supplied set of states, and ContainsBeAssemblyItem finds an item by element name. Two
 * static tables of two-digit batch numbers and years are built on first use and then cached.
 */
using System;
using System.Collections.Generic;

using MeterERP.Core;
using MeterERP.Core.MeterComponent;

namespace MeterERP
{
	/// <summary>
	/// 批次
	/// </summary>
	public abstract class Batch : Savable
	{
		/// <summary>
		/// Both static tables are filled by their property getters on first access and never
		/// rebuilt, so every caller receives the same array instance.
		/// </summary>
		private static string[] _batchNumbers;
		private static string[] _batchYears;

		private string _batchCode;
		private DateTime _planBeginDate;
		private DateTime _planEndDate;
		private DateTime _performanceDate;
		private DateTime _completeDate;
		private DateTime _activeTime;
		private string _productionOrder;
		/// <summary>
		/// Subclasses fill and read this list directly; UpdateBeAssemblyItem changes its State
		/// objects in place rather than replacing them.
		/// </summary>
		protected List<MeterComponentBeAssemblyState.State> _beAssemblyItems = new List<MeterComponentBeAssemblyState.State>();

		public virtual int ContainsBeAssemblyItem(string elementType)
		{
			// Linear scan by exact ElementName match; returns the index of the first match, or -1
			// when nothing matches or the list is empty.
			for (int i = 0; i < this._beAssemblyItems.Count; i++)
			{
				if (this._beAssemblyItems[i].ElementName == elementType)
					return i;
			}
			return -1;
		}

		public virtual void UpdateBeAssemblyItem(MeterERP.Core.MeterComponent.MeterComponentBeAssemblyState.State[] states)
		{
			// Only items already in the list are updated; a state whose ElementName matches no
			// item is ignored, and no item is added or removed.
			foreach (MeterERP.Core.MeterComponent.MeterComponentBeAssemblyState.State item in this._beAssemblyItems)
			{
				bool wasNecessary = item.Necessary;
				// Necessary is cleared first. It is restored below only when a matching state
				// carries the same value. An item with no match in states therefore ends up not
				// necessary, and the batch is marked dirty if that changed it.
				item.Necessary = false;
				bool changed = false;
				bool found = false;
				foreach (MeterERP.Core.MeterComponent.MeterComponentBeAssemblyState.State state in states)
				{
					// The first state with the same ElementName decides, and the break skips any
					// later duplicates. Example: an item whose Necessary is true meets a matching
					// state with false, so the item ends false and the batch is marked dirty.
					if (state.ElementName == item.ElementName)
					{
						found = true;
						// A matching state that changes the flag marks the batch dirty.
						if (state.Necessary != wasNecessary)
						{
							item.Necessary = state.Necessary;
							changed = true;
							this.MakeDirty();
						}
						break;
					}
				}
				if (found && (!changed))
					item.Necessary = wasNecessary;
				else if (!found && wasNecessary)
					this.MakeDirty();
			}
		}

		/// <summary>
		/// 拥有的生产订单对象。
		/// </summary>
		public string ProductionOrder
		{
			get { return this._productionOrder; }
			set
			{
				if (this._productionOrder == value)
					return;
				this._productionOrder = value;
				this.MakeDirty();
			}
		}

		/// <summary>
		/// 初始化批次类。
		/// </summary>
		protected Batch(string batchCode)
		{
			// Stores the code as given, without the null handling and trimming of the BatchCode
			// setter, and does not mark the batch dirty.
			this._batchCode = batchCode;
		}

		/// <summary>
		/// 批次字符串（00～99）。
		/// </summary>
		public static string[] BatchNumbers
		{
			get
			{
				if (_batchNumbers == null)
				{
					_batchNumbers = new string[100];
					for (int i = 0; i < _batchNumbers.Length; i++)
						_batchNumbers[i] = i.ToString("00");
				}
				return _batchNumbers;
			}
		}

		/// <summary>
		/// 批次对应的年份。
		/// </summary>
		public static string[] BatchYears
		{
			get
			{
				if (_batchYears == null)
				{
					// The table runs from 2008 to one year past the current year, so the count is
					// (current year − 2008) + 2, and each entry is the two-digit "yy" form, for
					// example "08" for 2008. Because the array is cached, it reflects the year at
					// first access.
					int yearCount = DateTime.Now.Year - 2008 + 2;
					if (yearCount < 0)
						yearCount = 0;
					_batchYears = new string[yearCount];
					for (int i = 0; i < _batchYears.Length; i++)
						_batchYears[i] = new DateTime(2008 + i, 1, 1).ToString("yy");
				}
				return _batchYears;
			}
		}

		/// <summary>
		/// 批次标识条码。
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
				// Null becomes empty and surrounding whitespace is removed before the comparison,
				// so assigning " A1 " to a batch coded "A1" changes nothing.
				if (value == null)
					value = string.Empty;
				value = value.Trim();
				if (this.BatchCode == value)
					return;
				this._batchCode = value;
				this.MakeDirty();
			}
		}

		public int BeAssemblyItemsCount
		{
			get { return this._beAssemblyItems.Count; }
		}

		private int _count = 0;
		/// <summary>
		/// 批次的数量
		/// </summary>
		public int Count
		{
			get { return this._count; }
			set
			{
				// Zero is allowed, while a negative quantity throws before the stored value
				// changes.
				if (value < 0)
					throw new ArgumentException("加工数量不能少于零个。");
				if (this._count == value)
					return;
				this._count = value;
				this.MakeDirty();
			}
		}

		/// <summary>
		/// 计划开始时间
		/// </summary>
		public DateTime PlanBeginDate
		{
			// The getter passes the field by ref, so MyDateTime.Get can rewrite the stored value;
			// the setter compares against the raw field instead.
			get { return MyDateTime.Get(ref this._planBeginDate); }
			set
			{
				if (value == this._planBeginDate)
					return;
				this._planBeginDate = value;
				this.MakeDirty();
			}
		}

		/// <summary>
		/// 计划结束时间
		/// </summary>
		public DateTime PlanEndDate
		{
			get { return MyDateTime.Get(ref this._planEndDate); }
			set
			{
				if (value == this._planEndDate)
					return;
				this._planEndDate = value;
				this.MakeDirty();
			}
		}

		/// <summary>
		/// 实际开始时间
		/// </summary>
		public DateTime PerformanceDate
		{
			get { return MyDateTime.Get(ref this._performanceDate); }
			set
			{
				if (value == this._performanceDate)
					return;
				this._performanceDate = value;
				this.MakeDirty();
			}
		}

		/// <summary>
		/// 完成时间
		/// </summary>
		public DateTime CompleteDate
		{
			get { return MyDateTime.Get(ref this._completeDate); }
			set
			{
				if (value == this._completeDate)
					return;
				this._completeDate = value;
				this.MakeDirty();
			}
		}

		private bool _active = false;
		/// <summary>
		/// 是否进行中？
		/// </summary>
		public bool Active
		{
			get { return this._active; }
			set
			{
				if (value == this._active)
					return;
				this._active = value;
				this.MakeDirty();
			}
		}

		/// <summary>
		/// 开始批次生产的时间
		/// </summary>
		public DateTime ActiveTime
		{
			get { return MyDateTime.Get(ref this._activeTime); }
			set
			{
				if (value == this._activeTime)
					return;
				this._activeTime = value;
				this.MakeDirty();
			}
		}

		private bool _complete = false;
		/// <summary>
		/// 是否已经完成？
		/// </summary>
		public bool Complete
		{
			get { return this._complete; }
			set
			{
				if (value == this._complete)
					return;
				this._complete = value;
				this.MakeDirty();
			}
		}

		/// <summary>
		/// 返回批次管理对象。
		/// </summary>
		/// <returns>批次管理台。</returns>
		public abstract System.Windows.Forms.Control GetBatchManagerBench();

		/// <summary>
		/// 当前批号的所有模块。
		/// </summary>
		/// <returns>模块集合。</returns>
		public Module[] GetModulus()
		{
			return this.OnGetModulus();
		}

		/// <summary>
		/// GetModulus and NewModule only forward to these protected hooks, which each subclass
		/// supplies.
		/// </summary>
		protected abstract Module[] OnGetModulus();

		/// <summary>
		/// 新建批次模块。
		/// </summary>
		public Module NewModule(string moduleCode)
		{
			return this.OnNewModule(moduleCode);
		}

		protected abstract Module OnNewModule(string moduleCode);

		/// <summary>
		/// 返回模型的类型，这个字符串不是模型的类型名称，而应该保持HashCode一样。
		/// </summary>
		public abstract string ModuleType { get; }
	}
}
