/*
 * End-of-match dialog that shows both fighters with team code, name, colors and SVG flag, copies
 * the scores from the owning MainWindow, and lets the operator pick a winner and a classification
 * before closing the match. The constructor fills up to ten classification buttons from the
 * fight's RankingPointsList, and Window_Loaded then needs Owner to be the MainWindow. Choosing a
 * winner in tbn_Checked sets FIGHT.Winner and WinColor. Choosing a classification, by button or by
 * combo box, sets the shared Victory and VictoryClear fields. btn_endOfMatch_Click checks these,
 * sends a UDP notice, may report to the Arena server, saves the fight queue to application
 * settings and closes.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Diagnostics;
using System.Windows.Media;
using SharpVectors.Converters;
using Newtonsoft.Json;
using System.Threading.Tasks;

namespace BrivaTec
{
    /// <summary>
    /// Logique d'interaction pour EndOfMatch.xaml
    /// </summary>
    public partial class EndOfMatch : Window
    {
        /// <summary>
        /// Replaced by the fight passed to the constructor, and every handler reads and writes
        /// through it.
        /// </summary>
        private Fight FIGHT = new BrivaTec.Fight();
        /// <summary>
        /// Brush of the currently chosen winner's color, used to paint the selected classification
        /// button; it stays unset until a toggle is checked.
        /// </summary>
        private Brush WinColor;
        /// <summary>
        /// Selected classification as a 1-based number matching the button suffix (btn_point_3
        /// gives 3) or SelectedIndex + 1 from the combo box; -1 means nothing chosen yet.
        /// </summary>
        private int Victory = -1;
        /// <summary>
        /// AlternateName code of the selected classification, later used to look the entry up again
        /// in RankingPointsList.
        /// </summary>
        private string VictoryClear;

        /*
         * 
         * Constructor
         * 
        */
        public EndOfMatch(Fight fight)
        {
            // Initialisation des composants graphique
            InitializeComponent();
            // Index 0 is side A (left) and index 1 is side B throughout this window, so the list
            // needs at least two fighters.
            FIGHT = fight;
            // Load Names
            tbk_em_Aname.Text = "(" + FIGHT.FightersList[0].TeamAlternateName + ") " + FIGHT.FightersList[0].DisplayName;
            // Label format is "(TEAM) Name"; with an empty team code it shows "() Name".
            tbk_em_Bname.Text = "(" + FIGHT.FightersList[1].TeamAlternateName + ") " + FIGHT.FightersList[1].DisplayName;
            // Load Color from Athlete
            var brushConverter = new BrushConverter();
            // Color strings go through BrushConverter, so they must be brush strings it can parse,
            // such as "#FF0000" or a named color.
            tbn_A.Background = (Brush)brushConverter.ConvertFromString(FIGHT.FightersList[0].Color);
            tbn_A.Foreground = (Brush)brushConverter.ConvertFromString(FIGHT.FightersList[0].TextColor);
            tbn_B.Background = (Brush)brushConverter.ConvertFromString(FIGHT.FightersList[1].Color);
            tbn_B.Foreground = (Brush)brushConverter.ConvertFromString(FIGHT.FightersList[1].TextColor);
            // Classification button N shows RankingPointsList[N-1]; a button with no entry is not
            // offered.
            for (int n = 1; n <= 10; n++)
            {
                if (n > FIGHT.RankingPointsList.Count)
                {
                    ((Button)FindName("btn_point_" + n)).Visibility = Visibility.Hidden;
                    continue;
                }
                // Each visible button shows the entry's code, its "winner-loser" points pair and
                // its name; the code text is read back by btn_point_Click.
                RankingPoints rp = FIGHT.RankingPointsList[n - 1];
                ((TextBlock)FindName("tbk_" + n + "_code")).Text = rp.AlternateName;
                ((TextBlock)FindName("tbk_" + n + "_points")).Text = rp.Winner + "-" + rp.Loser;
                ((TextBlock)FindName("tbk_" + n + "_description")).Text = rp.Name;
            }
        }

        /*
         * 
         *  Loaded window
         *  Load passed datas and draw form
         * 
        */
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The window must be shown with a MainWindow as Owner, since the scores are copied
            // straight from its text blocks.
            MainWindow mw = (this.Owner as MainWindow);
            tbk_em_Ascore.Text = mw.tbk_Ascore.Text;
            tbk_em_Bscore.Text = mw.tbk_Bscore.Text;
            // Load Flags svg
            loadFlags(1);
            // Side 1 maps to FightersList[0] and side 2 to FightersList[1].
            loadFlags(2);
        }

        /*
         * 
         * Load Flags svg
         * 
        */
        private void loadFlags(int side)
        {
            // SharpVectors load
            FileSvgReader reader = new FileSvgReader(new SharpVectors.Renderers.Wpf.WpfDrawingSettings());
            // Only the drawing is needed; no XAML or compressed XAML output is written.
            reader.SaveXaml = false;
            reader.SaveZaml = false;
            DrawingGroup drawingGroup = null;
            switch (side)
            {
                // The flag file name is the lowercased team code, so a fighter with team code
                // "ABC" loads Images/Flags/abc.svg; an empty code leaves drawingGroup null and no
                // flag is drawn.
                case 1: if (FIGHT.FightersList[0].TeamAlternateName != "") { drawingGroup = reader.Read("Images/Flags/" + FIGHT.FightersList[0].TeamAlternateName.ToLower() + ".svg"); } break;
                case 2: if (FIGHT.FightersList[1].TeamAlternateName != "") { drawingGroup = reader.Read("Images/Flags/" + FIGHT.FightersList[1].TeamAlternateName.ToLower() + ".svg"); } break;
            }
            // Any side other than 1 or 2, or an empty team code, also ends up here with nothing
            // rendered.
            if (drawingGroup != null)
            {
                switch (side)
                {
                    case 1:
                        svg_em_Ateam.RenderDiagrams(drawingGroup);
                        break;
                    case 2:
                        svg_em_Bteam.RenderDiagrams(drawingGroup);
                        break;
                }
            }
        }


        /*
         * 
         * Some components events
         * 
        */
        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Only the left button starts a drag, and DragMove must be called while that button is
            // pressed.
            if (e.ChangedButton == MouseButton.Left) this.DragMove();
        }

        private void cbx_rankingPoints_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Debug.WriteLine(cbx_rankingPoints.SelectedValue.ToString());
            // Adds 1 so the combo index lines up with the button numbering; index 0 of
            // RankingPointsList becomes Victory 1, the same as btn_point_1.
            Victory = cbx_rankingPoints.SelectedIndex + 1;
            VictoryClear = ((RankingPoints)cbx_rankingPoints.SelectedItem).AlternateName;
            // Picking from the combo box is the one place in this window that enables the validate
            // button.
            btn_endOfMatch.IsEnabled = true;
        }

        /*
         * 
         * Validate and save the result and results
         * 
        */
        private void btn_endOfMatch_Click(object sender, RoutedEventArgs e)
        {
            MainWindow mw = (this.Owner as MainWindow);
            bool endOfmatchValidated = false;
            int nextFight = -1;
            // If Nobody selected exit from the function
            if (Victory < 0)
            {
                MessageBox.Show("You cannot validate a match without select classification points !");
                return;
            }
            MessageBoxResult result01 = MessageBox.Show("Do you really want to Close the match ?", "Warning", MessageBoxButton.YesNo, MessageBoxImage.Question);
            if (result01 == MessageBoxResult.Yes)
            {
                // With both toggles off, any Winner left over on the fight is cleared, so the tie
                // branch below handles it.
                if (tbn_A.IsChecked == false && tbn_B.IsChecked == false) FIGHT.Winner = 0;
                // Untie
                if (FIGHT.Winner > 0)
                {
                    endOfmatchValidated = true;
                    if (Victory < 0) mw.UdpSend("wmh", null, null);
                    else
                    {
                        // The payload is ";" followed by the winner and loser points and the
                        // classification code, for example ";3-0" + code for an entry with Winner
                        // 3 and Loser 0.
                        mw.UdpSend("wmh", ";" + FIGHT.RankingPointsList[Victory - 1].Winner + "-" + FIGHT.RankingPointsList[Victory - 1].Loser + FIGHT.RankingPointsList[Victory - 1].AlternateName, null); 
                    }
                }
                else
                {
                    // Only classification 10, RankingPointsList[9], may close a match with no
                    // winner, and only after a second confirmation; any other choice is refused
                    // and the window stays open.
                    if (Victory == 10)
                    {
                        MessageBoxResult result02 = MessageBox.Show("Are you sure you want to validate without winner ?", "Warning", MessageBoxButton.YesNo, MessageBoxImage.Question);
                        if (result02 == MessageBoxResult.Yes)
                        {
                            FIGHT.Winner = 0;
                            endOfmatchValidated = true;
                        }
                        else
                        {
                            endOfmatchValidated = false;
                        }
                    }
                    else
                    {
                        endOfmatchValidated = false;
                        MessageBox.Show("You cannot validate a match without winner with that classification points !");
                    }
                }
                // If Validated
                if (endOfmatchValidated)
                {
                    // VictoryID is stored 0-based (Victory 4 becomes 3), while VictoryIDclear
                    // keeps the code string.
                    FIGHT.VictoryID = Victory - 1;
                    FIGHT.VictoryIDclear = VictoryClear;
                    // Get display classification Name
                    // VictoryClear must equal some AlternateName in the list, otherwise indexing
                    // [0] throws.
                    string classification = FIGHT.RankingPointsList.Where(f => f.AlternateName == VictoryClear).ToList()[0].AlternateName;
                    // Each space becomes a line break, so a multi-word code is shown on separate
                    // lines by SbWinner.
                    classification = classification.Replace(" ", "\r\n");
                    mw.SbWinner(classification);
                    // Send result to Arena server
                    if (( Setups.Instance.ArenaURL != null && Setups.Instance.arenaPassword != "" ) && !Setups.Instance.DemoMode)
                        {
                            // Reading Result blocks this handler until CloseMatch finishes.
                            Task<bool> closeTask = mw.CloseMatch(FIGHT);
                            if (closeTask.Result)
                            {
                                // On success the fight leaves the pending queue, and RemoveFight's
                                // return value is taken as the number of the next fight.
                                nextFight = mw.FIGHTS.RemoveFight(FIGHT.FightNumber);
                            }
                            else
                            {
                                try
                                {
                                    // On failure the fight goes to the closed-fights store
                                    // instead, and the operator is told; any exception from
                                    // AddFight is shown as its message.
                                    mw.FIGHTSCLOSED.AddFight(FIGHT);
                                    MessageBox.Show("Error while sending match result to Arena server");
                                }
                                catch (Exception ex)
                                {
                                    MessageBox.Show(ex.Message);
                                }
                            }
                        }
                    // Only a positive next-fight number is saved as the current fight; demo mode,
                    // missing Arena settings or a failed send leave nextFight at -1 and clear the
                    // setting.
                    if (nextFight > 0) Properties.Settings.Default.Fight = JsonConvert.SerializeObject(mw.FIGHTS.FightsList.Find(f => f.FightNumber == nextFight));
                    else Properties.Settings.Default.Fight = "";
                    Properties.Settings.Default.Fights = JsonConvert.SerializeObject(mw.FIGHTS);
                    // Both settings are written before the window closes, so the queue survives a
                    // restart.
                    Properties.Settings.Default.Save();
                    this.Close();
                }
            }
        }
        /*
         * 
         * Toggle Button : Winner selector
         * 
        */
        private void tbn_Checked(object sender, RoutedEventArgs e)
        {
            // Needed for Header & Button Object in components
            var brushConverter = new BrushConverter();
            MainWindow mw = (this.Owner as MainWindow);
            ToggleButton item = (ToggleButton)sender;
            // Find Button winner (Left or Right)
            switch (item.Name)
            {
                case "tbn_A":
                    // Checking one side clears the other, so at most one toggle stays checked and
                    // Winner is always 1 or 2 here.
                    WinColor = (Brush)brushConverter.ConvertFromString(FIGHT.FightersList[0].Color);
                    FIGHT.Winner = 1;
                    tbn_B.IsChecked = false;
                    tbn_B.Background = Brushes.Transparent;
                    break;
                case "tbn_B":
                    WinColor = (Brush)brushConverter.ConvertFromString(FIGHT.FightersList[1].Color);
                    FIGHT.Winner = 2;
                    tbn_A.IsChecked = false;
                    tbn_A.Background = Brushes.Transparent;
                    break;
            }
            // Sent on every winner change, with no payload.
            mw.UdpSend("wmh", null, null);
            item.Background = WinColor;
            cbx_rankingPoints.IsEnabled = true;
            // If a classification was already chosen, its button is repainted in the new winner's
            // color; a Victory above 10, possible from the combo box with a longer list, matches
            // no button and leaves all of them transparent.
            if (Victory >= 0)
            {
                btn_point_1.Background = Brushes.Transparent;
                btn_point_2.Background = Brushes.Transparent;
                btn_point_3.Background = Brushes.Transparent;
                btn_point_4.Background = Brushes.Transparent;
                btn_point_5.Background = Brushes.Transparent;
                btn_point_6.Background = Brushes.Transparent;
                btn_point_7.Background = Brushes.Transparent;
                btn_point_8.Background = Brushes.Transparent;
                btn_point_9.Background = Brushes.Transparent;
                btn_point_10.Background = Brushes.Transparent;
                switch (Victory)
                {
                    case 1: btn_point_1.Background = WinColor; break;
                    case 2: btn_point_2.Background = WinColor; break;
                    case 3: btn_point_3.Background = WinColor; break;
                    case 4: btn_point_4.Background = WinColor; break;
                    case 5: btn_point_5.Background = WinColor; break;
                    case 6: btn_point_6.Background = WinColor; break;
                    case 7: btn_point_7.Background = WinColor; break;
                    case 8: btn_point_8.Background = WinColor; break;
                    case 9: btn_point_9.Background = WinColor; break;
                    case 10: btn_point_10.Background = WinColor; break;
                }
            }
        }

        /*
         * 
         * All points button clicked : Show all point choices
         * 
        */
        private void btn_allPoints_Click(object sender, RoutedEventArgs e)
        {
            // The combo box lists the whole RankingPointsList in order, so its SelectedIndex is
            // the list index used by cbx_rankingPoints_SelectionChanged.
            cbx_rankingPoints.ItemsSource = FIGHT.RankingPointsList;
            cbx_rankingPoints.DisplayMemberPath = "DisplayName";
            cbx_rankingPoints.SelectedValuePath = "ID";
        }
        private void tbn_A_Click(object sender, RoutedEventArgs e)
        {

        }

        /*
         * 
         * Cancel and Close Winder witout doing anything
         * 
        */
        private void btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            // Clearing the selection before closing leaves no classification chosen in this
            // window.
            Victory = -1;
            VictoryClear = null;
            this.Close();
        }

        private void tbn_point_Checked(object sender, RoutedEventArgs e)
        {
            ToggleButton item = (ToggleButton)sender;
            // The number comes from the control name, so "tbn_point_4" gives 4; a name without a
            // number after the prefix makes int.Parse throw.
            Victory = int.Parse(item.Name.Replace("tbn_point_", ""));
            item.Background = new SolidColorBrush(Colors.Orange);
        }
        /*
         * 
         * Clear the button choiced with others
         * 
        */
        private void btn_point_Click(object sender, RoutedEventArgs e)
        {
            Button item = (Button)sender;
            // As in tbn_point_Checked, "btn_point_7" gives Victory 7, which is
            // RankingPointsList[6].
            Victory = int.Parse(item.Name.Replace("btn_point_", ""));
            btn_point_1.Background = Brushes.Transparent;
            btn_point_2.Background = Brushes.Transparent;
            btn_point_3.Background = Brushes.Transparent;
            btn_point_4.Background = Brushes.Transparent;
            btn_point_5.Background = Brushes.Transparent;
            btn_point_6.Background = Brushes.Transparent;
            btn_point_7.Background = Brushes.Transparent;
            btn_point_8.Background = Brushes.Transparent;
            btn_point_9.Background = Brushes.Transparent;
            btn_point_10.Background = Brushes.Transparent;
            // Before any winner toggle is checked WinColor is still unset, so the chosen button
            // gets no visible color.
            item.Background = WinColor;
            switch (item.Name)
            {
                // The code text was filled from RankingPointsList[N-1].AlternateName in the
                // constructor, so the lookup in btn_endOfMatch_Click finds a matching entry.
                case "btn_point_1": VictoryClear = tbk_1_code.Text; break;
                case "btn_point_2": VictoryClear = tbk_2_code.Text; break;
                case "btn_point_3": VictoryClear = tbk_3_code.Text; break;
                case "btn_point_4": VictoryClear = tbk_4_code.Text; break;
                case "btn_point_5": VictoryClear = tbk_5_code.Text; break;
                case "btn_point_6": VictoryClear = tbk_6_code.Text; break;
                case "btn_point_7": VictoryClear = tbk_7_code.Text; break;
                case "btn_point_8": VictoryClear = tbk_8_code.Text; break;
                case "btn_point_9": VictoryClear = tbk_9_code.Text; break;
                case "btn_point_10": VictoryClear = tbk_10_code.Text; break;
            }
        }
    }
}
