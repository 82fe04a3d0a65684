/*
 * Edits a fight's number, sport and round: the constructor fills the boxes from the given fight,
 * and on validation the values go to the owner MainWindow through SetMatchInfos rather than onto
 * that fight directly.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BrivaTec {
	public partial class MatchInfos : Window {
		public MatchInfos(Fight F) {
			InitializeComponent();
			tbx_fightNumber.Text = F.FightNumber.ToString();
			tbx_sport.Text = F.Sport;
			tbx_round.Text = F.Round;
			tbx_fightNumber.Focus();
		}
		private void btn_valid_Click(object sender, RoutedEventArgs e) {
			var M = Owner as MainWindow;

			// An empty or overlong number keeps the window open, so it can be corrected.
			if (!int.TryParse(tbx_fightNumber.Text, out int fightNumber)) return;
			M.SetMatchInfos(fightNumber, tbx_sport.Text, tbx_round.Text);
			Close();
		}
		#region UI behaviors
		private void tbx_number_PreviewTextInput(object sender, TextCompositionEventArgs e) {
			// Only the last character of the typed text is checked; a non-digit there cancels it.
			if (!char.IsDigit(e.Text, e.Text.Length - 1)) e.Handled = true;
		}
		#endregion
		#region keyput
		private void tbx_KeyDown(object sender, System.Windows.Input.KeyEventArgs e) {
			if (e.Key == Key.Return) btn_valid_Click(this, null);
		}
		#endregion
		/// <summary>
		/// Selecting all the text on focus lets typing replace the old value at once.
		/// </summary>
		private void tbx_GotFocus(object sender, RoutedEventArgs e) {
			var tb = (TextBox)sender;
			switch (tb.Name) {
				case "tbx_fightNumber": tbx_fightNumber.SelectAll(); break;
				case "tbx_sport": tbx_sport.SelectAll(); break;
				case "tbx_round": tbx_round.SelectAll(); break;
			}
		}
	}
}
