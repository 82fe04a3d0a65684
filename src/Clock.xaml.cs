/*
 * Edits the fight's timing settings: the constructor copies durations, the countdown flag and the
 * logo format from the given fight into the form, and btn_valid_Click parses them and writes them
 * to the owner MainWindow's fight before closing.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BrivaTec {
	public partial class Clock : Window {
		private bool cDown;
		private Fight FIGHT = null;

		public Clock(Fight fight) {
			InitializeComponent();
			FIGHT = fight;
			tbx_roundDuration.Text = FIGHT.RoundsList[0].Duration.ToString();
			tbx_injuryDuration.Text = FIGHT.InjuryTimeDuration.ToString();
			tbx_activityDuration.Text = FIGHT.ActivityTimeDuration.ToString();
			cbx_countDown.IsChecked = FIGHT.CountDown;
			cDown = FIGHT.CountDown;
			tbx_format.Text = FIGHT.LogoFormatExtension;
		}

		#region UI behaviors
		private void tbx_number_PreviewTextInput(object sender, TextCompositionEventArgs e) {
			// Only the last character of the incoming text is tested; a non-digit there cancels
			// the input.
			if (!char.IsDigit(e.Text, e.Text.Length - 1)) e.Handled = true;
		}
		private void btn_valid_Click(object sender, RoutedEventArgs e) {
			var M = Owner as MainWindow;

			// An empty or overlong duration keeps the window open, and nothing is changed.
			if (!int.TryParse(tbx_injuryDuration.Text, out int injury) || !int.TryParse(tbx_activityDuration.Text, out int activity)
				|| !int.TryParse(tbx_roundDuration.Text, out int round)) return;
			M.FIGHT.InjuryTimeDuration = injury;
			M.FIGHT.ActivityTimeDuration = activity;
			// One round duration box sets both entries of RoundsList, so the list must hold at
			// least two rounds.
			M.FIGHT.RoundsList[0].Duration = round;
			M.FIGHT.RoundsList[1].Duration = round;
			M.FIGHT.CountDown = (bool)cbx_countDown.IsChecked;
			M.FIGHT.LogoFormatExtension = tbx_format.Text;
			Close();
		}
		private void tbx_GotFocus(object sender, RoutedEventArgs e) {
		}
		#endregion

		#region keyput
		private void tbx_KeyDown(object sender, System.Windows.Input.KeyEventArgs e) {
			// Enter submits the same way as the button; btn_valid_Click does not use the null
			// arguments.
			if (e.Key == System.Windows.Input.Key.Return) btn_valid_Click(this, null);
		}
		#endregion
	}
}
