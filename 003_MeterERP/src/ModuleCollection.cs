/*
 * Holds a module's child components and checks them against the release conditions set for the
 * parent's module type. IsFull needs, for each necessary condition, at least one child whose
 * module class name equals the condition's element name, and it reports the first one missing.
 */
using System.Collections.ObjectModel;

using MeterERP.Core.MeterComponent;

namespace MeterERP
{
	/// <summary>
	/// 模块的子模块（组部件）集合。
	/// </summary>
	public class ModuleCollection : Collection<Module>
	{
		private Module _parent;

		public ModuleCollection(Module parent)
		{
			this._parent = parent;
		}

		/// <summary>
		/// 拥有这些子模块的模块。
		/// </summary>
		public Module Parent
		{
			get { return this._parent; }
		}

		public Module[] ToArray()
		{
			Module[] modules = new Module[this.Count];
			this.CopyTo(modules, 0);
			return modules;
		}

		/// <summary>
		/// 按父模块类型的组部件放行条件，检查必需的组部件是否都已装上。
		/// </summary>
		/// <param name="message">不完整时说明缺少的组部件。</param>
		public virtual bool IsFull(out string message)
		{
			message = string.Empty;
			MeterComponentBeAssemblyState states = MeterComponentBeAssemblyState.Get(this.Parent.ModuleType);
			// With no release conditions set for the type, the collection is never full, even when
			// it is empty.
			if (states == null)
			{
				message = string.Format("未设置{0}的组部件放行条件！", this.Parent.Text);
				return false;
			}
			// Conditions not marked necessary are skipped, so a list of only optional conditions
			// is met with no children; null children and children without a module class never
			// count.
			foreach (MeterComponentBeAssemblyState.State state in states.StateArray)
			{
				if (!state.Necessary)
					continue;
				bool got = false;
				foreach (Module module in this)
				{
					if ((module != null) && (module.ModuleClass != null) && (module.ModuleClass.Name == state.ElementName))
					{
						got = true;
						break;
					}
				}
				if (!got)
				{
					message = string.Format("缺少{0}！", state.ElementByname);
					return false;
				}
			}
			return true;
		}
	}
}
