/*
 * Shows the about window: it fills in the assembly version, focuses the feedback box, opens a web
 * page when the image is clicked and lets the window be dragged with the left mouse button.
 */
using System.Diagnostics;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BrivaTec {
	public partial class About : Window {
		public About() {
			InitializeComponent();
			// Line breaks between the letters stack the caption one letter per row.
			btn_sendBug.Content = "S\r\ne\r\nn\r\nd";
			try { lbl_version.Content = Assembly.GetExecutingAssembly().GetName().Version.ToString(); }
			catch { lbl_version.Content = "Error reading version"; }
			tbx_feedback.Focus();
		}

		#region events
		private void image_MouseDown(object sender, MouseButtonEventArgs e) {
			Process.Start(new ProcessStartInfo("http://timing-vendor.example/en"));
			// Marking the event handled stops it bubbling to Window_MouseDown, so clicking the
			// image does not start a drag.
			e.Handled = true;
		}

		private void Window_MouseDown(object sender, MouseButtonEventArgs e) {
			if (e.ChangedButton == MouseButton.Left) DragMove();
		}
		#endregion

		#region UI behaviors
		private void tbx_GotFocus(object sender, RoutedEventArgs e) {
			var tb = (TextBox)sender;
			switch (tb.Name) {
				case "tbx_feedback": tbx_feedback.SelectAll(); break;
			}
		}
		#endregion
	}
}
