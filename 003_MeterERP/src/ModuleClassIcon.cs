using System;
using System.Drawing;

namespace MeterERP
{
    /// <summary>
    /// Owns the icon it holds and disposes it when replaced or when this object is disposed.
    /// </summary>
    public class ModuleClassIcon : IDisposable
    {
        private Icon _image = null;
        private int _imageIndex = default(int);
        /// <summary>
        /// 构造
        /// </summary>
        public ModuleClassIcon()
        { 
        }
        /// <summary>
        /// 图片对像
        /// </summary>
        public Icon Image
        {
            get { return _image; }
            set
            {
                // The previous icon is disposed before the new one is stored, so callers must not
                // keep using the old instance; the same icon again is kept as it is.
                if (_image == value) return;
                if (_image != null)
                {
                    _image.Dispose();
                    _image = null;
                }
                _image = value;
            }
        }
        /// <summary>
        /// 图片序号
        /// </summary>
        public int ImageIndex
        {
            get { return _imageIndex; }
            set { _imageIndex = value; }
        }
        /// <summary>
        /// 释放
        /// </summary>
        public void Dispose()
        {
            if (Image != null) Image.Dispose();
            Image = null;
        }
    }
}
