/*
 * Handles the main window's own events and the fight-control events behind it. These include
 * moving, maximizing and closing the window, enabling the fight buttons, opening modal dialogs,
 * and reordering point entries by drag and drop. The window shares the FIGHT model with the
 * secondary windows sb and inc, and pushes clock, injury, activity, winner, advantage and match
 * data into its own controls and both of those windows. Some updates also go out through UdpSend
 * and BKUP. Drag and drop uses the fields isDown, isDragging, startPoint and realDragSource: a
 * press arms it, a move past the system drag distance starts it, and a drop or release clears it.
 * The various *Mem fields hold the last value shown or sent, so repeated timer ticks with an
 * unchanged text cause no extra updates.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace BrivaTec
{
    /// <summary>
    /// Logique d'interaction pour MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        #region "WINDOW EVENT"
        /// <summary>
        /// Every mouse press on the window ends with SetSetup. A left press first runs DragMove,
        /// which returns only when the button is released, so SetSetup runs after the move. Any
        /// exception, such as DragMove refusing when the left button is no longer down, is only
        /// written to debug output.
        /// </summary>
        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (e.ChangedButton == MouseButton.Left)
                    DragMove();

                this.SetSetup();
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// The confirmation box appears only when no debugger is attached. Answering No cancels the
        /// close and leaves sb and inc open; otherwise both are closed along with this window.
        /// IsMainCommand is set on both of them before the question is asked, whatever the answer
        /// turns out to be.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            this.sb.IsMainCommand = true;
            this.inc.IsMainCommand = true;

			// PAS DE MESSAGEBOX EN MODE DEBUG
            if (!Debugger.IsAttached)
            {
                MessageBoxResult mr = MessageBox.Show("Do you really want to exit?", "Warning", MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (mr == MessageBoxResult.No)
                    e.Cancel = true;
                else
                {
                    if (this.sb != null)
                        this.sb.Close();

                    if (this.inc != null)
                        this.inc.Close();
                }
            }
            else
            {
                if (this.sb != null)
                    this.sb.Close();

                if (this.inc != null)
                    this.inc.Close();
            }
        }
        #endregion

        #region "FIGHT"
        #region "BUTTON MODIF"
        /// <summary>
        /// Enables the challenge, scoring, warning, caution, break, clock, round, end-of-match and
        /// start/stop buttons for both sides. Nothing in this handler disables any of them again.
        /// </summary>
        private void Unlock_Click(object sender, RoutedEventArgs e)
        {
            this.btn_Achallenge.IsEnabled = true;
            this.btn_Aplus1.IsEnabled = true;
            this.btn_Aplus2.IsEnabled = true;
            this.btn_Aplus4.IsEnabled = true;
            this.btn_Aplus5.IsEnabled = true;

            this.btn_AwngMinus.IsEnabled = true;
            this.btn_AwngPlus.IsEnabled = true;

            this.btn_ActnMinus.IsEnabled = true;
            this.btn_ActnPlus.IsEnabled = true;

            this.btn_Bchallenge.IsEnabled = true;
            this.btn_Bplus1.IsEnabled = true;
            this.btn_Bplus2.IsEnabled = true;
            this.btn_Bplus4.IsEnabled = true;
            this.btn_Bplus5.IsEnabled = true;
            this.btn_break.IsEnabled = true;

            this.btn_BwngMinus.IsEnabled = true;
            this.btn_BwngPlus.IsEnabled = true;

            this.btn_BctnMinus.IsEnabled = true;
            this.btn_BctnPlus.IsEnabled = true;

            this.btn_clockMinus.IsEnabled = true;
            this.btn_clockPlus.IsEnabled = true;

            this.btn_endOfMatch.IsEnabled = true;
            this.btn_alt_endOfMatch.IsEnabled = true;

            this.btn_round1.IsEnabled = true;
            this.btn_round2.IsEnabled = true;

            this.btn_startStop.IsEnabled = true;
        }
        #endregion
        #endregion

        #region "GARRORIX.BUMPER"
        /// <summary>
        /// Opens a non-modal ChallengeBumper owned by this window and stores it in cb. Each click
        /// creates a fresh window, so cb refers only to the most recently opened one.
        /// </summary>
        private void Bumper_Click(object sender, RoutedEventArgs e)
        {
            this.cb = new ChallengeBumper();
            this.cb.Owner = this;
            this.cb.Show();
        }
        #endregion

        #region "DIVERS"
        /// <summary>
        /// The first else pairs with the maximized test and the second with the Grid test. A left
        /// double click therefore toggles between maximized and normal only when the original
        /// source's type name is the WPF Grid, that is, a bare area of the layout. Any other
        /// left-click source only has its type name written to debug output. SetSetup runs for
        /// every button.
        /// </summary>
        private void Window_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
                if (e.OriginalSource.ToString() == "System.Windows.Controls.Grid")
                    if (this.WindowState == WindowState.Maximized)
                        this.WindowState = WindowState.Normal;
                    else
                        this.WindowState = WindowState.Maximized;
                else
                    Debug.WriteLine(e.OriginalSource.ToString());

            this.SetSetup();
        }

        /// <summary>
        /// Shared by the four team and name text boxes. It focuses the box that raised the event
        /// and selects all its text, so typing replaces the old value. A sender whose Name is not
        /// one of the four cases is ignored.
        /// </summary>
        private void tbx_Select(object sender, MouseEventArgs e)
        {
            TextBox tbx = (TextBox)sender;

            switch (tbx.Name)
            {
                case "tbx_Ateam":
                    this.tbx_Ateam.Focus();
                    this.tbx_Ateam.SelectAll();
                    break;
                case "tbx_Aname":
                    this.tbx_Aname.Focus();
                    this.tbx_Aname.SelectAll();
                    break;
                case "tbx_Bteam":
                    this.tbx_Bteam.Focus();
                    this.tbx_Bteam.SelectAll();
                    break;
                case "tbx_Bname":
                    this.tbx_Bname.Focus();
                    this.tbx_Bname.SelectAll();
                    break;
            }
        }

        /// <summary>
        /// Hands keyboard focus to the start/stop button, which takes it away from whichever text
        /// box held it.
        /// </summary>
        private void tbx_UnSelect(object sender, MouseEventArgs e)
        {
            this.btn_startStop.Focus();
        }

        private void tbx_TextChanged(object sender, TextChangedEventArgs e)
        {
        }

        /// <summary>
        /// Sends an NLST directory listing over FTP, using passive mode, binary transfer and
        /// keep-alive. It reads the reply line by line, showing each entry in its own message box
        /// and adding it to a local list. The reader, the response stream and the response are
        /// closed in that order once the stream ends.
        /// </summary>
        private void UpdateFlags()
        {
            FtpWebRequest request = WebRequest.Create("ftp://flags-host.example") as FtpWebRequest;
            request.Method = WebRequestMethods.Ftp.ListDirectory; // "NLST"
            request.Credentials = new NetworkCredential("YOUR_FTP_USER", "YOUR_FTP_PASSWORD");
            request.UsePassive = true;
            request.UseBinary = true;
            request.KeepAlive = true;

            FtpWebResponse response = request.GetResponse() as FtpWebResponse;
            Stream ftpStream = response.GetResponseStream();

            List<string> lines = new List<string>();
            StreamReader sr = new StreamReader(ftpStream);
            while (!sr.EndOfStream)
            {
                var line = sr.ReadLine();
                MessageBox.Show(line);
                lines.Add(line);
            }

            sr.Close();
            ftpStream.Close();
            response.Close();
        }
        #endregion

        #region "DRAG AND DROP"
        /// <summary>
        /// Arms a possible drag. A press whose source is the panel itself, its background, is
        /// ignored. A press on one of its children sets isDown and records startPoint in panel
        /// coordinates, which the move handler measures from.
        /// </summary>
        private void stp_points_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.Source == stp_points)
            {
                return;
            }
            isDown = true;
            startPoint = e.GetPosition(stp_points);
        }

        /// <summary>
        /// Same arming as for stp_points, measured in stp_alt_points coordinates. Both panels share
        /// isDown and startPoint.
        /// </summary>
        private void stp_alt_points_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.Source == stp_alt_points)
            {
                return;
            }
            isDown = true;
            startPoint = e.GetPosition(stp_alt_points);
        }

        /// <summary>
        /// Clears the drag flags and releases the mouse capture only when a move actually started a
        /// drag, which is when realDragSource was set. Exceptions are only logged.
        /// </summary>
        private void stp_points_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (realDragSource != null)
                {
                    isDown = false;
                    isDragging = false;
                    realDragSource.ReleaseMouseCapture();
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Same release logic for the alt panel, using the same shared fields.
        /// </summary>
        private void stp_alt_points_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (realDragSource != null)
                {
                    isDown = false;
                    isDragging = false;
                    realDragSource.ReleaseMouseCapture();
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// A drag starts once the pointer is farther from startPoint than the system minimum on
        /// either axis. For example, with a minimum of 4, moving X from 10 to 15 starts it, while
        /// moving to 14 does not. The element moved is the parent of the element under the pointer;
        /// it captures the mouse. DoDragDrop blocks until the drop ends and carries e.Source under
        /// the "UIElement" format, with dummyDragSource as the drag origin.
        /// </summary>
        private void stp_points_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (isDown)
            {
                if ((isDragging == false) &&
                    ((Math.Abs(e.GetPosition(stp_points).X - startPoint.X) > SystemParameters.MinimumHorizontalDragDistance) ||
                    (Math.Abs(e.GetPosition(stp_points).Y - startPoint.Y) > SystemParameters.MinimumVerticalDragDistance)))
                {
                    isDragging = true;
                    realDragSource = ((FrameworkElement)(e.Source)).Parent as UIElement;
                    realDragSource.CaptureMouse();
                    DragDrop.DoDragDrop(dummyDragSource,
                                         new DataObject("UIElement", e.Source, true),
                                         DragDropEffects.Move);
                }
            }
        }

        /// <summary>
        /// Same drag start as stp_points_PreviewMouseMove, with distances measured in
        /// stp_alt_points coordinates.
        /// </summary>
        private void stp_alt_points_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (isDown)
            {
                if ((isDragging == false) &&
                    ((Math.Abs(e.GetPosition(stp_alt_points).X - startPoint.X) > SystemParameters.MinimumHorizontalDragDistance) ||
                    (Math.Abs(e.GetPosition(stp_alt_points).Y - startPoint.Y) > SystemParameters.MinimumVerticalDragDistance)))
                {
                    isDragging = true;
                    realDragSource = ((FrameworkElement)(e.Source)).Parent as UIElement;
                    realDragSource.CaptureMouse();
                    DragDrop.DoDragDrop(dummyDragSource,
                                         new DataObject("UIElement", e.Source, true),
                                         DragDropEffects.Move);
                }
            }
        }

        /// <summary>
        /// Offers the Move effect only when the data carries the "UIElement" format. Other data
        /// leaves Effects as it was.
        /// </summary>
        private void stp_points_DragEnter(object sender, DragEventArgs e)
        {
            if (!e.Data.GetDataPresent("UIElement"))
            {
                return;
            }
            e.Effects = DragDropEffects.Move;
        }

        private void stp_alt_points_DragEnter(object sender, DragEventArgs e)
        {
            if (!e.Data.GetDataPresent("UIElement"))
            {
                return;
            }
            e.Effects = DragDropEffects.Move;
        }

        /// <summary>
        /// The drop target is taken as the grandparent of the element under the pointer, expected
        /// to be a direct child of stp_points. Its index becomes the insertion point for
        /// realDragSource.
        /// </summary>
        private void stp_points_Drop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent("UIElement"))
            {
                UIElement src = ((FrameworkElement)(e.Source)).Parent as UIElement;
                src = ((FrameworkElement)src).Parent as UIElement;

                // newIndex starts one below the target index and is raised again unless it equals
                // Count - 1. Inside the loop i never reaches Count, so a target at index 3 gives
                // 2, then 3. A target that is not found gives -1, then 0, so the element goes to
                // the front.
                int newIndex = -1;
                int i = 0;
                foreach (UIElement child in stp_points.Children)
                {
                    if (child.Equals(src))
                    {
                        newIndex = (i - 1);
                        break;
                    }
                    i++;
                }

                try
                {
                    // realDragSource is removed before it is inserted, so the index applies to the
                    // list without it. An exception from Remove or Insert is only logged.
                    if (newIndex != stp_points.Children.Count - 1) newIndex++;
                    stp_points.Children.Remove(realDragSource);
                    stp_points.Children.Insert(newIndex, realDragSource);
                }
                catch (Exception ex)
                {
                    Debug.WriteLine(ex.Message);
                }

                // Resets the shared drag state so the next press starts a new drag.
                isDown = false;
                isDragging = false;
                realDragSource.ReleaseMouseCapture();
                realDragSource = null;

                // Rebuilds the whole point sequence into a new FightPoints set. x numbers ORDER
                // continuously across all three loops. t holds the previous point's clock and
                // starts at -1.
                FightPoints pnts = new FightPoints();
                int x = 0;
                int t = -1;
                // When CurrentRound is at or beyond the number of rounds, points whose RoundID
                // differs from the current round's IDDB are numbered before the panel's points.
                // Otherwise the third loop numbers them after the panel's points.
                if (FIGHT.CurrentRound >= FIGHT.RoundsList.Count)
                {
                    foreach (FightPoints p in FIGHT.FightPointsList.Where(f => f.RoundID != FIGHT.RoundsList[FIGHT.CurrentRound - 1].IDDB))
                    {
                        x++;
                        p.ORDER = x;

                        // A point whose clock is below the previous point's positive clock opens
                        // the modal pointTime dialog with that previous clock and the first
                        // round's Duration. The point then takes this.time as it stands after the
                        // dialog closes. For example, a previous clock of 45 followed by 30 opens
                        // the dialog with 45. A previous clock of 0, or the starting -1, never
                        // opens it.
                        if (t > 0 && t > p.Clock)
                        {
                            pointTime pntTime = new pointTime(t, FIGHT.RoundsList[0].Duration);
                            pntTime.Owner = this;
                            pntTime.ShowDialog();
                            p.Clock = this.time;
                        }
                        t = p.Clock;
                        pnts.AddFightPoints(p);
                    }
                }

                // Each child is cast to Viewbox, and its point ID comes from the Name with the
                // vbx_ prefix removed, so vbx_17 gives 17. The ID then looks up the point in
                // FightPointsList. A name that is not vbx_ followed by digits makes
                // Convert.ToInt32 throw.
                foreach (Viewbox b in stp_points.Children)
                {
                    x++;
                    int id = Convert.ToInt32(b.Name.Replace("vbx_", ""));
                    FightPoints p = FIGHT.FightPointsList.FirstOrDefault(f => f.ID == id);
                    p.ORDER = x;

                    // The same out-of-order clock check as above, except that the dialog's second
                    // value is the current fight clock in whole seconds.
                    if (t > 0 && t > p.Clock)
                    {
                        pointTime pntTime = new pointTime(t, Convert.ToInt32(FIGHT.Clock.TotalSeconds));
                        pntTime.Owner = this;
                        pntTime.ShowDialog();
                        p.Clock = this.time;
                    }

                    t = p.Clock;
                    pnts.AddFightPoints(p);
                }

                // The panel's points were numbered first here, so the points of other rounds
                // follow them and continue the same x and t.
                if (FIGHT.CurrentRound < FIGHT.RoundsList.Count)
                {
                    foreach (FightPoints p in FIGHT.FightPointsList.Where(f => f.RoundID != FIGHT.RoundsList[FIGHT.CurrentRound - 1].IDDB))
                    {
                        x++;
                        p.ORDER = x;

                        if (t > 0 && t > p.Clock)
                        {
                            pointTime pntTime = new pointTime(t, Convert.ToInt32(FIGHT.Clock.TotalSeconds));
                            pntTime.Owner = this;
                            pntTime.ShowDialog();
                            p.Clock = this.time;
                        }

                        t = p.Clock;
                        pnts.AddFightPoints(p);
                    }
                }

                // The renumbered set goes to MoveFightPoints, and UpdateScore then redraws the
                // score from the new order.
                FIGHT.MoveFightPoints(pnts);
                this.UpdateScore();
            }
        }

        /// <summary>
        /// Identical reordering to stp_points_Drop, applied to the children of stp_alt_points. The
        /// panel drop target, the moved element and the renumbering all come from the alt panel.
        /// </summary>
        private void stp_alt_points_Drop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent("UIElement"))
            {
                UIElement src = ((FrameworkElement)(e.Source)).Parent as UIElement;
                src = ((FrameworkElement)src).Parent as UIElement;

                int newIndex = -1;
                int i = 0;
                foreach (UIElement child in stp_alt_points.Children)
                {
                    if (child.Equals(src))
                    {
                        newIndex = (i - 1);
                        break;
                    }
                    i++;
                }

                try
                {
                    if (newIndex != stp_alt_points.Children.Count - 1) newIndex++;
                    stp_alt_points.Children.Remove(realDragSource);
                    stp_alt_points.Children.Insert(newIndex, realDragSource);
                }
                catch (Exception ex)
                {
                    Debug.WriteLine(ex.Message);
                }

                isDown = false;
                isDragging = false;
                realDragSource.ReleaseMouseCapture();
                realDragSource = null;

                FightPoints pnts = new FightPoints();
                int x = 0;
                int t = -1;
                if (FIGHT.CurrentRound >= FIGHT.RoundsList.Count)
                {
                    foreach (FightPoints p in FIGHT.FightPointsList.Where(f => f.RoundID != FIGHT.RoundsList[FIGHT.CurrentRound - 1].IDDB))
                    {
                        x++;
                        p.ORDER = x;

                        if (t > 0 && t > p.Clock)
                        {
                            pointTime pntTime = new pointTime(t, FIGHT.RoundsList[0].Duration);
                            pntTime.Owner = this;
                            pntTime.ShowDialog();
                            p.Clock = this.time;
                        }
                        t = p.Clock;
                        pnts.AddFightPoints(p);
                    }
                }

                foreach (Viewbox b in stp_alt_points.Children)
                {
                    x++;
                    int id = Convert.ToInt32(b.Name.Replace("vbx_", ""));
                    FightPoints p = FIGHT.FightPointsList.FirstOrDefault(f => f.ID == id);
                    p.ORDER = x;

                    if (t > 0 && t > p.Clock)
                    {
                        pointTime pntTime = new pointTime(t, Convert.ToInt32(FIGHT.Clock.TotalSeconds));
                        pntTime.Owner = this;
                        pntTime.ShowDialog();
                        p.Clock = this.time;
                    }

                    t = p.Clock;
                    pnts.AddFightPoints(p);
                }

                if (FIGHT.CurrentRound < FIGHT.RoundsList.Count)
                {
                    foreach (FightPoints p in FIGHT.FightPointsList.Where(f => f.RoundID != FIGHT.RoundsList[FIGHT.CurrentRound - 1].IDDB))
                    {
                        x++;
                        p.ORDER = x;

                        if (t > 0 && t > p.Clock)
                        {
                            pointTime pntTime = new pointTime(t, Convert.ToInt32(FIGHT.Clock.TotalSeconds));
                            pntTime.Owner = this;
                            pntTime.ShowDialog();
                            p.Clock = this.time;
                        }

                        t = p.Clock;
                        pnts.AddFightPoints(p);
                    }
                }

                FIGHT.MoveFightPoints(pnts);
                this.UpdateScore();
            }
        }


        /// <summary>
        /// Point buttons are named btn_ followed by the point ID, and that ID selects the point
        /// shown in the modal PointDetail. UpdateScore runs after the dialog closes. An ID with no
        /// match gives index -1, and the list indexer throws.
        /// </summary>
        private void btn_Points_Click(object sender, RoutedEventArgs e)
        {
            Button btn = (Button)sender;
            PointDetail pd = new PointDetail(this.FIGHT, this.FIGHT.FightPointsList[this.FIGHT.FightPointsList.FindIndex(f => f.ID == int.Parse(btn.Name.Replace("btn_", "")))]);
            pd.Owner = this;
            pd.ShowDialog();

            this.UpdateScore();
        }

        /// <summary>
        /// A right press asks before deleting, quoting the point value and its clock. On Yes,
        /// RemoveFightPoints receives the ID parsed again from the button name, and the score is
        /// redrawn.
        /// </summary>
        private void btn_Points_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            Button btn = (Button)sender;
            FightPoints fp = this.FIGHT.FightPointsList[this.FIGHT.FightPointsList.FindIndex(f => f.ID == int.Parse(btn.Name.Replace("btn_", "")))];

            MessageBoxResult mr = MessageBox.Show("Do you really want to delete the point " + fp.Point + " at time " + fp.Clock, "Warning", MessageBoxButton.YesNo, MessageBoxImage.Question);
            if (mr == MessageBoxResult.Yes)
            {
                this.FIGHT.RemoveFightPoints(Convert.ToInt32(btn.Name.Replace("btn_", "")));
                this.UpdateScore();
            }
        }
        
		/// <summary>
		/// A single click on the clock label opens the Clock dialog modally for FIGHT.
		/// </summary>
		private void lbl_clock_Click(object sender, MouseButtonEventArgs e)
        {
            Clock clk = new Clock(FIGHT);
            clk.Owner = this;
            clk.ShowDialog();
        }

        /// <summary>
        /// This label needs a double click (ClickCount 2) before the same Clock dialog opens.
        /// </summary>
        private void tbk_actinj_Click(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount == 2)
            {
                Clock clk = new Clock(FIGHT);
                clk.Owner = this;
                clk.ShowDialog();
            }
        }
        #endregion

        /// <summary>
        /// BKUP runs after the modal Connection dialog closes, whatever was done in it.
        /// </summary>
        private void SetupConnection_Click(object sender, RoutedEventArgs e)
        {
            Connection conn = new Connection();
            conn.Owner = this;
            conn.ShowDialog();

            this.BKUP();
        }

        /// <summary>
        /// Opens the Setup dialog modally; nothing is refreshed when it closes.
        /// </summary>
        private void Setup_Click(object sender, RoutedEventArgs e)
        {
            Setup setup = new Setup();
            setup.Owner = this;
            setup.ShowDialog();
        }



        /// <summary>
        /// Flips the shared Setups.Instance.DemoMode flag, and UpdateDemo applies the new state.
        /// </summary>
        private void Demo_Click(object sender, RoutedEventArgs e)
        {
            Setups.Instance.DemoMode = !Setups.Instance.DemoMode;
            this.UpdateDemo();
        }

		/// <summary>
		/// Builds three vertical gradients, at angle 90, that fade from full to half opacity
		/// through ScA. One is neutral grey, and one each comes from the color strings of
		/// FightersList[0] and FightersList[1]. Winner 1 paints the banner and A's score with A's
		/// gradient and B's score neutral, winner 2 the reverse, and 0 makes all three neutral. Any
		/// other value leaves these backgrounds unchanged. Warnings and cautions of both sides are
		/// then reset to zero and redrawn before the banner appears.
		/// </summary>
		public void SbWinner(string victory)
        {
            Color stop1 = (Color)ColorConverter.ConvertFromString("#4d4d4d");
            Color stop2 = (Color)ColorConverter.ConvertFromString("#4d4d4d");
            stop1.ScA = 1.0f;
            stop2.ScA = 0.5f;
            LinearGradientBrush gradientBckNeutral = new LinearGradientBrush(stop1, stop2, 90);

            Color colorA1 = (Color)ColorConverter.ConvertFromString(FIGHT.FightersList[0].Color);
            Color colorA2 = (Color)ColorConverter.ConvertFromString(FIGHT.FightersList[0].Color);
            colorA1.ScA = 1.0f;
            colorA2.ScA = 0.5f;
            LinearGradientBrush gradientBckA = new LinearGradientBrush(colorA1, colorA2, 90);

            Color colorB1 = (Color)ColorConverter.ConvertFromString(FIGHT.FightersList[1].Color);
            Color colorB2 = (Color)ColorConverter.ConvertFromString(FIGHT.FightersList[1].Color);
            colorB1.ScA = 1.0f;
            colorB2.ScA = 0.5f;
            LinearGradientBrush gradientBckB = new LinearGradientBrush(colorB1, colorB2, 90);

            switch (FIGHT.Winner)
            {
                case 0:
                    this.sb.grd_winner.Background = gradientBckNeutral;
                    this.sb.blbl_Ascore.Background = gradientBckNeutral;
                    this.sb.blbl_Bscore.Background = gradientBckNeutral;
                    break;
                case 1:
                    this.sb.grd_winner.Background = gradientBckA;
                    this.sb.blbl_Ascore.Background = gradientBckA;
                    this.sb.blbl_Bscore.Background = gradientBckNeutral;
                    break;
                case 2:
                    this.sb.grd_winner.Background = gradientBckB;
                    this.sb.blbl_Ascore.Background = gradientBckNeutral;
                    this.sb.blbl_Bscore.Background = gradientBckB;
                    break;
            }

            FIGHT.Awarning = 0;
            FIGHT.Acautions = 0;
            FIGHT.Bwarning = 0;
            FIGHT.Bcautions = 0;
            this.UpdateWarnings();
            this.UpdateCautions();


            this.sb.tbk_victory.Text = victory;
            // The victory text is set before the animation starts, so it appears already filled
            // in. The banner is hidden between bouts, so it is shown before it fades in.
            this.sb.grd_winnerBackground.Visibility = Visibility.Visible;
            this.sb.grd_winner.Visibility = Visibility.Visible;
            this.sb.sbWINin.Begin();
            // Switches the activity and injury displays with the "win" key once the banner
            // animation has started.
            this.UpdateActivityInjury("win");
        }

        /// <summary>
        /// Routes a time to the display that belongs to the given control name; an unknown name
        /// does nothing. Each case stores ts in FIGHT and in its matching *Mem field, formats it
        /// and writes the text to the main window and sb. UDP and BKUP follow only when the text
        /// differs from the last one sent.
        /// </summary>
        public void SetClock(string who, TimeSpan ts)
        {
            string clock = null;

            switch (who)
            {
                case "lbl_clock":
                    if (!FIGHT.BreakingTime)
                    {
                        FIGHT.Clock = ts;
                        this.ClockMem = ts;
                        // m:ss.f turns 65.3 seconds into 1:05.3. The text boxes keep the tenths,
                        // while sb and inc get 1:05 after the last two characters are removed.
                        clock = FIGHT.Clock.ToString(@"m\:ss\.f");
                        this.tbx_clock.Text = clock;
                        this.tbx_alt_clock.Text = clock;

                        // REMOVE la seconde décimal
                        clock = clock.Remove(clock.Length - 2);

                        sb.lbl_clock.Content = clock;
                        inc.lbl_clock.Content = clock;


                        // The comparison uses the text without tenths, so UdpSend and BKUP fire at
                        // most once per displayed second rather than on every tick.
                        if (this.UDPmem != clock)
                        {
                            this.UDPmem = clock;
                            UdpSend("clk", ";corr", null);
                            this.BKUP();
                        }
                    }
                    else
                    {
                        FIGHT.Break = ts;
                        this.BreakMem = ts;
                        // Shows the break time remaining, the BreakDuration setting minus the
                        // elapsed FIGHT.Break. For example, 60 and 12.4 seconds give 47.6, shown
                        // as 47 on sb and inc.
                        clock = (TimeSpan.FromSeconds(BrivaTec.Properties.Settings.Default.BreakDuration) - FIGHT.Break).ToString(@"ss\.f");
                        this.tbx_clock.Text = clock;
                        this.tbx_alt_clock.Text = clock;

                        // REMOVE la seconde décimal
                        clock = clock.Remove(clock.Length - 2);

                        sb.lbl_clock.Content = clock;
                        inc.lbl_clock.Content = clock;

                        if (this.UDPmem != clock)
                        {
                            this.UDPmem = clock;
                            UdpSend("brk", ";corr", null);
                            this.BKUP();
                        }
                    }
                    break;
                case "tbk_Ainjury":
                    FIGHT.Ainjury = ts;
                    this.AinjuryMem = ts;
                    // GetAItime formats A's injury time. Displays update only when that text
                    // differs from AinjMem. The sb clock and label change only while AinjuryShow
                    // is set, and the label is rewritten only if it does not already read
                    // BLEEDING.
                    clock = GetAItime("ai");
                    if (AinjMem != clock)
                    {
                        AinjMem = clock;
                        if (FIGHT.AinjuryShow)
                        {
                            sb.lbl_AtimeClock.Content = clock;
                            if ((string)sb.lbl_AtimeLabel.Content != "BLEEDING")
                                sb.lbl_AtimeLabel.Content = "BLEEDING";
                        }
                        this.tbk_Ainjury.Text = "Bleeding";
                        this.tbx_Ainjury.Text = clock;
                        this.tbx_alt_Ainjury.Text = clock;

                        if (this.UDPaInjmem != clock)
                        {
                            this.UDPaInjmem = clock;
                            UdpSend("ij1", ";corr", null);
                            this.BKUP();
                        }
                    }
                    break;
                case "tbk_Binjury":
                    FIGHT.Binjury = ts;
                    this.BinjuryMem = ts;
                    // Same flow as A's injury, using B's fields, BinjuryShow and the ij2 message.
                    clock = this.GetAItime("bi");
                    if (BinjMem != clock)
                    {
                        BinjMem = clock;
                        if (FIGHT.BinjuryShow)
                        {
                            sb.lbl_BtimeClock.Content = clock;
                            if ((string)sb.lbl_BtimeLabel.Content != "BLEEDING")
                                sb.lbl_BtimeLabel.Content = "BLEEDING";
                        }
                        this.tbk_Binjury.Text = "Bleeding";
                        this.tbx_Binjury.Text = clock;
                        this.tbx_alt_Binjury.Text = clock;

                        if (this.UDPbInjmem != clock)
                        {
                            this.UDPbInjmem = clock;
                            UdpSend("ij2", ";corr", null);
                            this.BKUP();
                        }
                    }
                    break;
                case "tbk_Aactivity":
                    FIGHT.Aactivity = ts;
                    this.AactivityMem = ts;
                    // ss is the seconds component, so 7 seconds gives "07" and compares as 7.
                    // Displays change only while that value is within ActivityTimeDuration and
                    // differs from the last one shown. This case sends no UDP and calls no BKUP;
                    // it calls UpdateActivityInjury with ac1.
                    clock = FIGHT.Aactivity.ToString("ss");
                    if (Convert.ToInt32(clock) <= FIGHT.ActivityTimeDuration)
                    {
                        if (clock != this.UDPaActmem)
                        {
                            this.UDPaActmem = clock;
                            this.tbk_Aactivity.Text = "Activity";
                            this.tbx_Aactivity.Text = clock;
                            sb.lbl_AtimeClock.Content = clock;
                            this.UpdateActivityInjury("ac1");
                        }
                    }
                    break;
                case "tbk_Bactivity":
                    FIGHT.Bactivity = ts;
                    this.BactivityMem = ts;
                    // Same activity flow for B, which ends in UpdateActivityInjury with ac2.
                    clock = FIGHT.Bactivity.ToString("ss");
                    if (Convert.ToInt32(clock) <= FIGHT.ActivityTimeDuration)
                    {
                        if (clock != this.UDPbActmem)
                        {
                            UDPbActmem = clock;
                            this.tbk_Bactivity.Text = "Activity";
                            this.tbx_Bactivity.Text = clock;
                            sb.lbl_BtimeClock.Content = clock;
                            this.UpdateActivityInjury("ac2");
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Stores the number, sport and round in FIGHT and writes them to the main text boxes, to
        /// sb (including lbl_nm_fightNumber) and to inc. No UDP message or BKUP follows from here.
        /// </summary>
        public void SetMatchInfos(Int32 fightNumber, String sport, String round)
        {
            FIGHT.FightNumber = fightNumber;
            FIGHT.Sport = sport;
            FIGHT.Round = round;
            
			this.tbx_fightNumber.Text = FIGHT.FightNumber.ToString();
            sb.lbl_fightNumber.Content = FIGHT.FightNumber;
            sb.lbl_nm_fightNumber.Content = FIGHT.FightNumber;
            inc.lbl_fightNumber.Content = FIGHT.FightNumber;

            this.tbx_sport.Text = FIGHT.Sport;
            sb.lbl_sport.Content = FIGHT.Sport;
            inc.lbl_sport.Content = FIGHT.Sport;

            this.tbx_round.Text = FIGHT.Round;
            sb.lbl_round.Content = FIGHT.Round;
            inc.lbl_round.Content = FIGHT.Round;
        }

        /// <summary>
        /// Only a triple click (ClickCount 3) opens MatchInfos, and BKUP runs after it closes.
        /// </summary>
        private void tbk_matchInfos_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount == 3)
            {
                MatchInfos mi = new MatchInfos(FIGHT);
                mi.Owner = this;
                mi.ShowDialog();
                this.BKUP();
            }
        }

        /// <summary>
        /// Swaps the advantage between 1 and 2; any other value, such as 0, stays as it is. All
        /// main and sb indicators are hidden first, and then only the holder's are shown, so at
        /// most one side is visible. The avt message is sent in every case.
        /// </summary>
        private void btn_avantage_Click(object sender, RoutedEventArgs e)
        {
            switch (FIGHT.Avantage)
            {
                case 1:
                    FIGHT.Avantage = 2;
                    break;
                case 2:
                    FIGHT.Avantage = 1;
                    break;
            }

            this.grd_Aavantage.Visibility = Visibility.Hidden;
            this.grd_Bavantage.Visibility = Visibility.Hidden;
            this.grd_alt_Aavantage.Visibility = Visibility.Hidden;
            this.grd_alt_Bavantage.Visibility = Visibility.Hidden;

            sb.grd_Aavantage.Visibility = Visibility.Hidden;
            sb.grd_Bavantage.Visibility = Visibility.Hidden;

            switch (FIGHT.Avantage)
            {
                case 1:
                    this.grd_Aavantage.Visibility = Visibility.Visible;
                    this.grd_alt_Aavantage.Visibility = Visibility.Visible;
                    
                    sb.grd_Aavantage.Visibility = Visibility.Visible;
                    break;
                case 2:
                    this.grd_Bavantage.Visibility = Visibility.Visible;
                    this.grd_alt_Bavantage.Visibility = Visibility.Visible;
                    
                    sb.grd_Bavantage.Visibility = Visibility.Visible;
                    break;
            }

            UdpSend("avt", ";corr", null);
        }

        /// <summary>
        /// After the Clock dialog closes, GetClock is read back into both text boxes and into sb
        /// without its last two characters, the tenths, matching SetClock.
        /// UpdateActivityInjury(null) then refreshes the activity and injury displays.
        /// </summary>
        private void btn_clockSettings_Click(object sender, RoutedEventArgs e)
        {
            Clock clk = new Clock(FIGHT);
            clk.Owner = this;
            clk.ShowDialog();

            this.tbx_clock.Text = this.GetClock();
            this.tbx_alt_clock.Text = this.GetClock();
            sb.lbl_clock.Content = this.GetClock().Remove(this.GetClock().Length - 2);

            this.UpdateActivityInjury(null);
        }
    }
}
