/*
 * Paints a control's whole client area with a two-colour linear gradient by hooking the control's
 * Resize and Paint events in the constructor. The brush is cached in one field: Resize rebuilds it
 * for the new client rectangle, and Paint reuses it, building one only when none exists. This
 * keeps the gradient spanning the current client size. Dispose releases the cached brush and
 * clears the field.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace MeterERP.Core.Drawing
{
    /// <summary>
    /// Control黑色背景
    /// </summary>
    /// <remarks> 非静态类使用,不需要时手动调用Dispose释放本类及Brush(Dispose调用后Brush=null)</remarks>
    public class DrawBlack : IDisposable
    {
        private Control m_Control = null;
        /// <summary>
        /// Cached brush sized to the last rectangle passed to RefreshBrush. It is null before the
        /// first paint or resize and after Dispose, which is when GetBrush builds a new one.
        /// </summary>
        private LinearGradientBrush m_Brush = null;
        private LinearGradientMode m_Mode;

        /// <summary>
        /// 黑色背景
        /// </summary>
        /// <param name="gControl">目标Control</param>
        /// <param name="gMode">绘制模式，水平或垂直</param>
        public DrawBlack(Control gControl, LinearGradientMode gMode)
        {
            m_Control = gControl;
            gControl.Resize += new EventHandler(gControl_Resize);
            gControl.Paint += new PaintEventHandler(gControl_Paint);
            m_Mode = gMode;
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            if (m_Brush != null)
            {
                m_Brush.Dispose();
                m_Brush = null;
            }
        }

        /// <summary>
        /// 获取 Brush
        /// </summary>
        /// <param name="gRec"></param>
        /// <returns></returns>
        private LinearGradientBrush GetBrush(Rectangle gRec)
        {
            if (m_Brush == null)
            {
                RefreshBrush(gRec);
            }
            return m_Brush;
        }

        /// <summary>
        /// 重新创建 Brush
        /// </summary>
        /// <param name="gRec"></param>
        private void RefreshBrush(Rectangle gRec)
        {
            if (m_Brush != null)
            {
                m_Brush.Dispose();
                m_Brush = null;
            }

            //为0时创建失败
            if (gRec.Width == 0 || gRec.Height == 0)
            {
                // Both sides grow by one even when only one of them is zero, so a 0×30 client
                // rectangle yields a 1×31 brush rectangle.
                gRec = new Rectangle(gRec.X, gRec.Y, gRec.Width + 1, gRec.Height + 1);
            }

            // Horizontal has its own colours; Vertical and the diagonal modes share the vertical ones.
            if (m_Mode == LinearGradientMode.Horizontal)
            {
                m_Brush = new LinearGradientBrush(gRec, Color.FromArgb(  32, 134, 160  ), Color.FromArgb(  82, 159, 87  ), LinearGradientMode.Horizontal);
            }
            else
            {
                m_Brush = new LinearGradientBrush(gRec, Color.FromArgb(  49, 189, 253  ), Color.FromArgb(  231, 231, 231  ), m_Mode);
            }
        }

        /// <summary>
        /// 填充矩形
        /// </summary>
        /// <param name="g"></param>
        /// <param name="gRec"></param>
        private void FillRectangle(Graphics g, Rectangle gRec)
        {
            // GetBrush returns the cached brush without checking its size against gRec; the
            // gradient matches the control only because the Resize handler has already rebuilt the
            // brush.
            g.FillRectangle(GetBrush(gRec), gRec);
        }

        private void gControl_Resize(object sender, EventArgs e)
        {
            RefreshBrush(m_Control.ClientRectangle);
        }

        private void gControl_Paint(object sender, PaintEventArgs e)
        {
            // Fills the full ClientRectangle rather than only the clip area, so the gradient keeps
            // the same start and end points when just part of the control is repainted.
            FillRectangle(e.Graphics, m_Control.ClientRectangle);
        }
    }
}
