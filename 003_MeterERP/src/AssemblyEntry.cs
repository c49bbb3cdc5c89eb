/*
 * Base for a pluggable module assembly. A subclass supplies its device, its modules, its module
 * classes and the subset called product module classes through the protected On… overrides, and
 * the public members wrap these overrides. Module classes are loaded once in the constructor,
 * while product module classes are fetched on first use and then cached. GetModuleClass combines
 * both lists to resolve a module code.
 */
namespace MeterERP
{
    using MeterERP.Core;
    using System;
    using System.Collections.Generic;

    public abstract class AssemblyEntry
    {
        private List<ModuleClass> _moduleClasses = new List<ModuleClass>();
        private List<ModuleClass> _productModuleClassList = new List<ModuleClass>();

        protected AssemblyEntry()
        {
            // Called from the base constructor, so the override runs before the derived
            // constructor's body and can use only state that is ready by then; a null result
            // leaves the list empty.
            ModuleClass[] classArray = this.OnLoadModuleClasses();
            if (classArray != null) this._moduleClasses.AddRange(classArray);
        }

        public abstract CommInterfaceType[] GetCommInterfaceType();

        public IDevice GetDevice()
        {
            return this.OnGetDevice();
        }

        public virtual ModuleClass GetModuleClass(string moduleCode)
        {
            ModuleMark productMark = null;
            // First remembers a match among the product classes without returning it.
            foreach (ModuleClass m_class in this.ProductModuleClass)
            {
                productMark = m_class.ContainModuleMarkMark(moduleCode);
                if (productMark != null)
                {
                    break;
                }
            }
            // A match in a non-product class wins. For example, if a code is marked both in a
            // product class and in another class, the other class is returned, and the product
            // match is only the fallback.
            foreach (ModuleClass m_class in this.GetModuleClasses())
            {
                if (Array.IndexOf<ModuleClass>(this.ProductModuleClass, m_class) > -1)
                {
                    continue;
                }
                ModuleMark mark = m_class.ContainModuleMarkMark(moduleCode);
                if (mark != null) return mark.ModuleClass;
            }
            return (productMark != null ? productMark.ModuleClass : null);
        }

        public ModuleClass[] GetModuleClasses()
        {
            return this._moduleClasses.ToArray();
        }

        public Module GetModule(string moduleCode)
        {
            return this.OnGetModule(moduleCode);
        }

        protected abstract IDevice OnGetDevice();
        protected abstract Module OnGetModule(string moduleCode);
        protected abstract ModuleClass[] OnGetProductModuleClass();
        protected abstract ModuleClass[] OnLoadModuleClasses();
        public abstract string ModuleType { get; }

        public virtual string ModuleText
        {
            get { return this.ModuleType; }
        }

        public virtual string DeviceName
        {
            get { return this.ModuleType; }
        }

        public virtual ModuleClass[] ProductModuleClass
        {
            get
            {
                // The list is cached only when it is non-empty, so an override that returns null
                // or nothing is called again on every read; each read returns a fresh array copy.
                if (this._productModuleClassList.Count == 0)
                {
                    ModuleClass[] classArray = this.OnGetProductModuleClass();
                    if (classArray != null) this._productModuleClassList.AddRange(classArray);
                }
                return this._productModuleClassList.ToArray();
            }
        }
    }
}
