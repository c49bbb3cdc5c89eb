/*
 * Base for serializable objects that raise PropertyChanged; the event's field is excluded from
 * serialization, so subscribers are not saved with the object and a deserialized copy starts with
 * none.
 */
using System;
using System.ComponentModel;

namespace CalneVia.CData.Common
{
    /// <summary>
    /// 可绑定对象的基类：属性改变时发出通知
    /// </summary>
    [Serializable]
    public abstract class BindableBase : INotifyPropertyChanged
    {
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 引发 PropertyChanged 事件
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate to a local first means a handler removed on another thread
            // between the check and the call cannot leave a null to be invoked.
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
