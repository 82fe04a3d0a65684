/*
 * A dialog window collects a fight's details by hand and builds a Fight from them. The Fight gets
 * two fighters, two rounds sharing one duration, a fixed table of ranking-point outcomes and the
 * timing options. It is serialised to JSON and saved into the application's Fight setting. The
 * window closes only once that save succeeds. Helper handlers keep the number boxes to digits, let
 * Enter submit from any box, select a box's text on focus so typing replaces it, and let the
 * borderless window be dragged with the left button.
 */
using System;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Newtonsoft.Json;
using BrivaTec.Properties;

namespace BrivaTec
{
    /// <summary>
    /// Interaction logic for ManualMatch.xaml
    /// </summary>
    public partial class ManualMatch : Window
    {
        public ManualMatch()
        {
            InitializeComponent();
            // Focus starts on the fight number so the user can type it straight away.
            tbx_fightNumber.Focus();
        }

        private void btn_valid_Click(object sender, RoutedEventArgs e)
        {
            // Any parse failure, such as an empty number box, skips the save and is shown; the
            // window stays open with the entries, and the previous Settings.Default.Fight stays.
            try
            {
                Fight f = new Fight();
                // Int32.Parse throws on empty, non-numeric or out-of-range text; the catch below
                // handles it.
                f.FightNumber = Int32.Parse(tbx_fightNumber.Text);

                // The two corners are fixed: fighter 1 is red and fighter 2 is blue, both with
                // white text, and the IDs are constant. Only the names and teams come from the
                // form.
                f.AddFighters(new Fighters() { ID = 1, IDDB = "1", DisplayName = tbx_nameA.Text, TeamAlternateName = tbx_teamA.Text, Color = "#ff0000", TextColor = "#ffffff" });
                f.AddFighters(new Fighters() { ID = 2, IDDB = "2", DisplayName = tbx_nameB.Text, TeamAlternateName = tbx_teamB.Text, Color = "#0000ff", TextColor = "#ffffff" });
                f.Round = tbx_round.Text;
                f.Sport = tbx_sport.Text;
                // The same box is parsed for both rounds, so both always share one duration.
                f.AddRounds(new Rounds { ID = 1, IDDB = "1", Duration = Int32.Parse(tbx_roundDuration.Text) });
                f.AddRounds(new Rounds { ID = 2, IDDB = "2", Duration = Int32.Parse(tbx_roundDuration.Text) });
                // Each outcome code carries the classification points for the winner and the
                // loser, for example 3 and 1 for PP. Every entry uses ID -1.
                f.AddRankingPoints(new RankingPoints { ID = -1, Name = "VICTORY BY FALL", AlternateName = "VT", Winner = 5, Loser = 0 });
                f.AddRankingPoints(new RankingPoints { ID = -1, Name = "VICTORY BY WITHDRAWAL", AlternateName = "VA", Winner = 5, Loser = 0 });
                f.AddRankingPoints(new RankingPoints { ID = -1, Name = "VICTORY BY INJURY", AlternateName = "VB", Winner = 5, Loser = 0 });
                f.AddRankingPoints(new RankingPoints { ID = -1, Name = "VICTORY BY FORFEIT", AlternateName = "VF", Winner = 5, Loser = 0 });
                f.AddRankingPoints(new RankingPoints { ID = -1, Name = "DISQUALIFICATION FROM THE WHOLE COMPETITION DUE TO INFRIGEMENT OF THE RULES", AlternateName = "EV", Winner = 5, Loser = 0 });
                f.AddRankingPoints(new RankingPoints { ID = -1, Name = "3 CAUTIONS \"0\" DUE TO ERROR AGAINST THE RULES (FOR THE ENTIRE BOUT)", AlternateName = "EX", Winner = 5, Loser = 0 });
                f.AddRankingPoints(new RankingPoints { ID = -1, Name = "GREAT SUPERIORITY - THE LOSER WITHOUT ANY POINTS", AlternateName = "ST", Winner = 4, Loser = 0 });
                f.AddRankingPoints(new RankingPoints { ID = -1, Name = "VICTORY BY TECHNICAL SUPERIORITY WITH THE LOSER SCORING TECHNICAL POINTS", AlternateName = "SP", Winner = 4, Loser = 1 });
                f.AddRankingPoints(new RankingPoints { ID = -1, Name = "DECISION BY POINTS - THE LOSER WITH TECHNICAL POINTS", AlternateName = "PP", Winner = 3, Loser = 1 });
                f.AddRankingPoints(new RankingPoints { ID = -1, Name = "DECISION BY POINTS - THE LOSER WITHOUT TECHNICAL POINTS", AlternateName = "PO", Winner = 3, Loser = 0 });
                f.AddRankingPoints(new RankingPoints { ID = -1, Name = "IN BOTH WRESTLERS HAVE BEEN DISQUAL. DUE TO INFRINGEMENT OF THE RULES", AlternateName = "E2", Winner = 0, Loser = 0 });



                // IsChecked is a nullable bool, and the cast throws if a check box is
                // indeterminate; that exception also lands in the catch.
                f.ActivityTime = (bool)cbk_Activity.IsChecked;
                // The activity duration is fixed at 30 and is not read from the form.
                f.ActivityTimeDuration = 30;
                // Convert.ToInt32 throws on an empty or non-numeric box, just as Int32.Parse does
                // above.
                f.InjuryTimeDuration = Convert.ToInt32(tbx_injuryTimeDuration.Text);
                f.Cautions = (bool)cbk_Cautions.IsChecked;

                // The whole fight is stored as one JSON string, and Save persists the settings so
                // the value survives a restart.
                Settings.Default.Fight = JsonConvert.SerializeObject(f);
                Settings.Default.Save();
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex.Message);
                MessageBox.Show(ex.Message);
                return;
            }

            // Close is reached only after the setting was saved.
            Close();
            return;
        }

        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove needs the left button held down, so other buttons are ignored.
            if (e.ChangedButton == MouseButton.Left)
                this.DragMove();
        }

        private void tbx_number_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Only the last character of the incoming text is checked; marking the event handled
            // blocks a non-digit from reaching the box.
            if (!Char.IsDigit(e.Text, e.Text.Length - 1))
                e.Handled = true;
        }

        /// <summary>
        /// btn_valid_Click never reads its sender or event arguments, so passing null arguments has
        /// no effect on it.
        /// </summary>
        private void tbx_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter in any box submits the whole form, which then closes the window when every
            // number box holds a valid number.
            if (e.Key == Key.Return)
                btn_valid_Click(this, null);
        }

        private void tbx_GotFocus(object sender, RoutedEventArgs e)
        {
            // The cast assumes this handler is attached only to text boxes. A box whose name is
            // not listed keeps its caret where it is, with nothing selected.
            TextBox t = (TextBox)sender;
            switch (t.Name)
            {
                case "tbx_fightNumber": tbx_fightNumber.SelectAll(); break;
                case "tbx_sport": tbx_sport.SelectAll(); break;
                case "tbx_round": tbx_round.SelectAll(); break;
                case "tbx_nameA": tbx_nameA.SelectAll(); break;
                case "tbx_teamA": tbx_teamA.SelectAll(); break;
                case "tbx_nameB": tbx_nameB.SelectAll(); break;
                case "tbx_teamB": tbx_teamB.SelectAll(); break;
                case "tbx_roundDuration": tbx_roundDuration.SelectAll(); break;
                case "tbx_injuryTimeDuration": tbx_injuryTimeDuration.SelectAll(); break;
            }
        }
    }
}
