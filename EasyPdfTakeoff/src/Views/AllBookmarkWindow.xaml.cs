/*
 * Shows a bookmark collection through AllBookmarkViewModel inside a Zoombox. Pressing the middle
 * mouse button produces simulated Ctrl and left-button presses, and releasing it releases them.
 * Each press or release is queued on the dispatcher, so the simulated keys stay held until the
 * middle button comes up.
 */
using EasyPdfTakeoff.Core.Entities;
using EasyPdfTakeoff.ViewModels;
using System;
using System.Collections.ObjectModel;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Xceed.Wpf.Toolkit.Zoombox;

namespace EasyPdfTakeoff.Views
{
	/// <summary>
	/// Interaction logic for AllBookmarkWindow.xaml
	/// </summary>
	public partial class AllBookmarkWindow : Window
	{
		[DllImport("user32.dll", SetLastError = true)]
		static extern void keybd_event(byte bVk, byte bScan, uint dwFlags, uint dwExtraInfo);

		[DllImport("user32.dll", SetLastError = true)]
		static extern void mouse_event(uint dwFlags, int dx, int dy, uint dwData, UIntPtr dwExtraInfo);

		// 补充ctrl键的虚拟键码
		const byte VK_LCONTROL = 0xA2;      // 左Ctrl键虚拟键码
		const uint KEYEVENTF_KEYUP = 0x0002;// 键释放标志
		const uint MOUSEEVENTF_LEFTDOWN = 0x0002; // 左键按下标志
		const uint MOUSEEVENTF_LEFTUP = 0x0004;   // 左键释放标志

		public AllBookmarkWindow(ObservableCollection<Bookmark> Bookmarks)
		{
			InitializeComponent();
			this.DataContext = new AllBookmarkViewModel(Bookmarks);
		}
		private void Zoombox_Loaded(object sender, RoutedEventArgs e)
		{
			var zoombox = sender as Zoombox;
			// Fitting on load brings all the content into view, whatever size it has.
			zoombox.FitToBounds();
		}
		protected override void OnMouseDown(MouseButtonEventArgs e)
		{
			if (e.ChangedButton == MouseButton.Middle)
			{
				// Marking the press handled keeps it from base handling; the simulated input then
				// arrives as separate, later events.
				e.Handled = true;
				// 异步发送完整的Ctrl+左键按下组合（避免阻塞UI线程）
				this.Dispatcher.BeginInvoke(new Action(() => SendCtrlLeftMouseDown()), DispatcherPriority.Input);
			}
			else
			{
				base.OnMouseDown(e);
			}
		}

		// 松开鼠标中键的处理（释放Ctrl+左键）
		protected override void OnMouseUp(MouseButtonEventArgs e)
		{
			if (e.ChangedButton == MouseButton.Middle)
			{
				// Skipping this release would leave Ctrl and the left button logically held after
				// the middle button comes up.
				e.Handled = true;
				// 异步释放组合键（关键：按相反顺序释放、异步执行）
				this.Dispatcher.BeginInvoke(new Action(() => ReleaseCtrlLeftMouse()), DispatcherPriority.Input);
			}
			else
			{
				base.OnMouseUp(e);
			}
		}

		// 发送完整的Ctrl+左键按下动作
		private void SendCtrlLeftMouseDown()
		{
			// 1. 按住Ctrl键（或者这里用其他修饰键，如需Alt则替换VK_LCONTROL为0xA4）
			keybd_event(VK_LCONTROL, 0, 0, 0); // 0=按下（KEYEVENTF_KEYDOWN默认0）

			// 2. 模拟鼠标左键按下（确保坐标是当前光标位置）
			mouse_event(MOUSEEVENTF_LEFTDOWN, 0, 0, 0, UIntPtr.Zero);
		}

		// 释放Ctrl+左键（按相反顺序：先松开鼠标左键，再松开Ctrl键）
		private void ReleaseCtrlLeftMouse()
		{
			// 1. 松开鼠标左键
			mouse_event(MOUSEEVENTF_LEFTUP, 0, 0, 0, UIntPtr.Zero);

			// 2. 松开Ctrl键
			keybd_event(VK_LCONTROL, 0, KEYEVENTF_KEYUP, 0);
		}
	}
}
