/*
 * Describes a kind of meter module and serves as its factory and lookup point. Subclasses supply
 * the product marks, batches, modules, icon and submodule classes through abstract members, while
 * optional features such as burning, configuration, self-check and auto-calibration devices
 * default to unsupported. The marks are fetched once in the constructor and kept in a private list
 * that the lookup methods search.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace MeterERP
{
	/// <summary>
	/// 电能表模块类。
	/// </summary>
	/// <remarks>模块类样式：01-单相表-直接接入式-0.5S级</remarks>
	public abstract class ModuleClass
	{
		private List<ModuleMark> _moduleMarkList = new List<ModuleMark>();
		private string _name;
		private string _text;
		private string _description;

		protected ModuleClass(string name, string text)
		{
			this._name = name;
			this._text = text;
			// This hook runs inside the base constructor, before any derived constructor body, so
			// an override can use derived field initializers but not fields set by the derived
			// constructor. A null result leaves the list empty.
			ModuleMark[] moduleMarks = this.OnGetModuleMarks();
			if (moduleMarks != null)
				this._moduleMarkList.AddRange(moduleMarks);
		}

		/// <summary>
		/// 模块类标识。
		/// </summary>
		public string Name { get { return this._name; } }

		/// <summary>
		/// 模块类客户描述。
		/// </summary>
		public string Text { get { return this._text; } }

		/// <summary>
		/// 子模块类。
		/// </summary>
		public abstract ModuleClass[] SubModuleClasses { get; }

		public virtual bool IsSupportBurn { get { return false; } }

		public virtual string Description
		{
			get { return this._description; }
			protected set { this._description = value; }
		}

		public virtual bool IsSupportConfig { get { return false; } }

		/// <summary>
		/// 模块类所有产品类型。
		/// </summary>
		public ModuleMark[] ModuleMarks { get { return this._moduleMarkList.ToArray(); } }

		protected abstract ModuleMark[] OnGetModuleMarks();

		/// <summary>
		/// Both lookups compare against the Text or Name of each mark's own ModuleClass, not of
		/// this class, and return the first match or null.
		/// </summary>
		public virtual ModuleMark ContainModuleMarkText(string text)
		{
			foreach (ModuleMark mark in this._moduleMarkList)
				if (mark.ModuleClass.Text == text)
					return mark;
			return null;
		}

		public virtual ModuleMark ContainModuleMarkName(string name)
		{
			foreach (ModuleMark mark in this._moduleMarkList)
				if (mark.ModuleClass.Name == name)
					return mark;
			return null;
		}

		public abstract ModuleClassIcon GetIcon();

		/// <summary>
		/// 检查模块类中是否包含指定的模块类型。
		/// </summary>
		public abstract ModuleMark ContainModuleMarkMark(string moduleCode);

		/// <summary>
		/// 实现检查模块类是否是生产订单。
		/// </summary>
		/// <param name="order">生产订单对象。</param>
		/// <returns>如果是生产订单，则返回一个真值。否则，返回一个假值。</returns>
		public virtual bool CanCreateProductionOrder(UFIDA.ProductionOrder order)
		{
			return false;
		}

		public Batch[] GetBatches()
		{
			return this.OnGetBatches();
		}

		protected abstract Batch[] OnGetBatches();

		/// <summary>
		/// Several defaults throw instead of returning a value. Creating a batch from a production
		/// order and GetModules throw NotImplementedException, and the two device getters below
		/// throw Exception with this class's Text in the message.
		/// </summary>
		public virtual Batch CreateBatchFromBench(UFIDA.ProductionOrder order)
		{
			throw new NotImplementedException("不支持从生产订单创建批次。");
		}

		public abstract Batch CreateBatchFromBench();

		/// <summary>
		/// 检查模块中指定编号的模块对象。
		/// </summary>
		/// <param name="moduleCode">模块编号。</param>
		/// <returns>如果数据库中存在模块编号，返回模块对象。否则，返回null。</returns>
		public Module GetModule(string moduleCode)
		{
			return this.OnGetModule(moduleCode);
		}

		protected abstract Module OnGetModule(string moduleCode);

		/// <summary>
		/// 获取指定批号的批次。
		/// </summary>
		/// <param name="batch">批次对象。</param>
		/// <returns>返回指定批号内包含的模块。</returns>
		public virtual Module[] GetModules(Batch batch)
		{
			throw new NotImplementedException("未实现使用批次获取编号功能。");
		}

		/// <summary>
		/// 是否存在自检装置。
		/// </summary>
		/// <param name="deviceName">如果存在自检装置，则返回自检装置的名称。否则为null。</param>
		/// <returns>如果存在自检装置，则返回一个真值。否则，返回一个假值。</returns>
		public virtual bool ExistSelfCheckDevice(out string deviceName)
		{
			// The two Exist methods hand back different names when no device exists: null here,
			// and an empty string for the auto-calibration check.
			deviceName = null;
			return false;
		}

		/// <summary>
		/// 使用ucSelfCheckDevice的方式实现自检装置的获取报表。
		/// </summary>
		/// <returns>自检装置报表。</returns>
		public virtual SelfCheck.ucSelfCheckDevice GetSelfCheckDevice()
		{
			throw new Exception("获取" + this.Text + "自检装置失败。");
		}

		/// <summary>
		/// 是否存在自动标定装置。
		/// </summary>
		/// <param name="deviceName">自动标定装置名称</param>
		/// <returns>如果存在自动标定装置，则返回一个真值。否则，返回一个假值。</returns>
		public virtual bool ExistAutoCalibrateDevice(out string deviceName)
		{
			deviceName = string.Empty;
			return false;
		}

		/// <summary>
		/// 使用窗体的方式实现自动标定装置的获取报表。
		/// </summary>
		/// <returns>自动标定装置报表。</returns>
		public virtual Form GetAutoCalibrateDevice()
		{
			throw new Exception("获取" + this.Text + "自动标定装置失败。");
		}

		/// <summary>
		/// 获取模块中可分配的资源类型
		/// </summary>
		public virtual ResourceClass[] GetResourceClasses()
		{
			// Returns an empty array rather than null, so callers can iterate the result without a
			// null check.
			return new ResourceClass[0];
		}

		/// <summary>
		/// 获取配置界面。
		/// </summary>
		/// <returns>返回配置界面UI。</returns>
		public virtual UserControl GetConfig()
		{
			return null;
		}
	}
}
