using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using WelnoDex.Common;

namespace WelnoDex.Common
{
    /// <summary>
    /// Raised by ELVAVELBase when the scale changes. Handlers re-read WidthScale and HeightScale.
    /// </summary>
    public delegate void ELVAVELControlSizeChangeDelegate();
	/// <summary>
	/// value is the sender-defined payload, such as a window button's Tag.
	/// </summary>
	public delegate void ELVAVELControlNotifyDelegate(Object value);

	public interface IROGPopupWindowContent
	{
		Double getContentWidth();
		Double getContentHeight();
		Boolean CanCloseWindow();
		void CloseWindowEvent();
        /// <summary>
        /// Receives the width and height factors to apply to the content.
        /// </summary>
        void ContentWindowScale(double ScaleWidth, double ScaleHeight);
	}
}
