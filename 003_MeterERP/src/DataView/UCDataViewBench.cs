/*
 * A base WinForms user control for data views that lets a derived control announce a module code
 * change by calling ChangedModuleCode, which raises ModuleCodeChangled with the code wrapped in
 * read-only event args.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;

namespace MeterERP.DataView
{
    public class UCDataViewBench : UserControl
    {
        // Event for ModuleCodeChangled
        public event EventHandler<ModuleCodeEventArgs> ModuleCodeChangled;

        // Class for ModuleCodeEventArgs
        public class ModuleCodeEventArgs : EventArgs
        {
            /// <summary>
            /// Set once in the constructor and exposed only through the getter, so handlers cannot
            /// alter the code they receive.
            /// </summary>
            private string _code;

            public ModuleCodeEventArgs(string code)
            {
                _code = code;
            }

            public string Code
            {
                get
                {
                    return _code;
                }
            }
        }

        // Constructor
        public UCDataViewBench()
        {
            InitializeComponent();
        }

        // ChangedModuleCode method
        protected void ChangedModuleCode(string code)
        {
            // Raising the event with no subscribers would throw a NullReferenceException, so it
            // fires only when a handler is attached.
            if (ModuleCodeChangled != null)
            {
                ModuleCodeChangled(this, new ModuleCodeEventArgs(code));
            }
        }

        // Disposing container-level components
        private System.ComponentModel.IContainer components = null;

        // Override Dispose
        protected override void Dispose(bool disposing)
        {
            // Components are released only on an explicit Dispose, not from the finalizer path.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        // Initialize Component
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
    }
}
