/*
 * Turns the operator's keyboard and mouse input on the scoring console into changes to the shared
 * FIGHT model. Each edit also reaches the twin control in the main or alternate layout and the
 * scoreboard window sb, and is sent out with UdpSend under a short section code. Time entries are
 * parsed into TimeSpan values and copied into the matching Mem fields. Flags are drawn from local
 * SVG files through SharpVectors, or from a JPEG under ArenaURL, on all three views at once. Other
 * handlers move between matches (preload, ready, select), route Space and Alt+B to
 * btn_startStopAction, and count cautions and warnings before calling BKUP.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Threading;
using Newtonsoft.Json;
using System.Net.Sockets;
using System.Diagnostics;

using SharpVectors.Renderers.Wpf;
using SharpVectors.Converters;

namespace BrivaTec
{
    /// <summary>
    /// Logique d'interaction pour MainWindow.xaml
    /// </summary>

    public partial class MainWindow : Window
    {
        #region Event Handlers
        /// <summary>
        /// Handles Return in any of the paired text boxes. Each box name shares its branch with its
        /// "alt" twin, so an edit from either layout updates the same FIGHT field, both boxes and
        /// the matching scoreboard controls, then sends that section's UDP code. Other keys, and
        /// box names not listed, do nothing.
        /// </summary>
        private void tbx_KeyDown(object sender, KeyEventArgs e)
        {
            TextBox tb = (TextBox)sender;
            if (e.Key == Key.Return)
            {
                // Shared output for the TimeSpan parses in the time cases; each case overwrites it
                // before reading it.
                TimeSpan c;
                switch (tb.Name)
                { 
                    // FIGHT
                    case "tbx_Ateam":
                    case "tbx_alt_Ateam":
                        this.FIGHT.FightersList[0].TeamAlternateName = tb.Text;
                        this.sb.lbl_Ateam.Content = tb.Text;
                        this.sb.tbk_nm_Ateam.Text = tb.Text;
                        // The team name is stored and shown on every Return. The flag path, the
                        // twin box and the UDP message follow only when exactly three characters
                        // are typed: "FRA" gives TeamUrl "/assets/img/flags/4x3/fra" plus
                        // LogoFormatExtension, and loads the flag from the stem "fra".
                        if (tb.Text.Length == 3)
                        {
                            try
                            {
                                this.FIGHT.FightersList[0].TeamUrl = "/assets/img/flags/4x3/" + tb.Text.ToLower() + this.FIGHT.LogoFormatExtension;
                                // LoadFlags catches its own exceptions, so this catch only matters
                                // for the TeamUrl assignment above it.
                                LoadFlags(1, tb.Text.ToLower());
                            }
                            catch (Exception ex)
                            {
                                Debug.WriteLine(ex.Message);
                            }
                            this.tbx_Ateam.Text = tb.Text;
                            this.tbx_alt_Ateam.Text = tb.Text;
                            // Keeping focus and selecting all leaves the whole entry highlighted,
                            // so the next value typed replaces it; every case below does the same.
                            tb.Focus(); tb.SelectAll();
                            // The team message goes out only while Load is true, whereas a name
                            // change below sends wt1 every time.
                            if (this.Load) this.UdpSend("wt1", null, null);
                        }
                        break;
                    case "tbx_Aname":
                    case "tbx_alt_Aname":
                        this.FIGHT.FightersList[0].DisplayName = tb.Text;
                        // Unlike the team name, a fighter name is copied to both boxes whatever
                        // its length.
                        this.tbx_Aname.Text = tb.Text;
                        this.tbx_alt_Aname.Text = tb.Text; 
                        this.sb.tbk_Aname.Text = tb.Text;
                        this.sb.tbk_nm_Aname.Text = tb.Text;
                        tb.Focus(); tb.SelectAll();
                        this.UdpSend("wt1", null, null); 
                        break;
                    // Same steps as fighter A, applied to FightersList[1] with the B-side controls
                    // and the wt2 code.
                    case "tbx_Bteam":
                    case "tbx_alt_Bteam":
                        this.FIGHT.FightersList[1].TeamAlternateName = tb.Text;
                        this.sb.lbl_Bteam.Content = tb.Text;
                        this.sb.tbk_nm_Bteam.Text = tb.Text;
                        if (tb.Text.Length == 3)
                        {
                            try
                            {
                                this.FIGHT.FightersList[1].TeamUrl = "/assets/img/flags/4x3/" + tb.Text.ToLower() + this.FIGHT.LogoFormatExtension;
                                LoadFlags(2, tb.Text.ToLower());
                            }
                            catch (Exception ex)
                            {
                                Debug.WriteLine(ex.Message);
                            }
                            this.tbx_Bteam.Text = tb.Text;
                            this.tbx_alt_Bteam.Text = tb.Text;
                            tb.Focus(); tb.SelectAll();
                            if (this.Load) this.UdpSend("wt2", null, null);
                        }
                        break;
                    case "tbx_Bname":
                    case "tbx_alt_Bname": 
                        this.FIGHT.FightersList[1].DisplayName = tb.Text;
                        this.tbx_Bname.Text = tb.Text;
                        this.tbx_alt_Bname.Text = tb.Text;
                        this.sb.tbk_Bname.Text = tb.Text;
                        this.sb.tbk_nm_Bname.Text = tb.Text;
                        tb.Focus(); tb.SelectAll();
                        this.UdpSend("wt2", null, null); 
                        break;
                    case "tbx_fightNumber":
                    case "tbx_alt_fightNumber": 
                        // Text that is not a whole number is ignored, and the old number stays.
                        if (!int.TryParse(tb.Text, out int fightNumber)) break;
                        this.FIGHT.FightNumber = fightNumber;
                        this.tbx_fightNumber.Text = tb.Text;
                        this.tbx_alt_fightNumber.Text = tb.Text;
                        this.sb.lbl_fightNumber.Content = tb.Text;
                        this.sb.lbl_nm_fightNumber.Content = tb.Text;
                        tb.Focus(); tb.SelectAll();
                        this.UdpSend("mch", null, null);
                        break;
                    // Sport and round are free text with no check, and each sends mch, like the
                    // fight number.
                    case "tbx_sport":
                    case "tbx_alt_sport": 
                        this.FIGHT.Sport = tb.Text;
                        this.tbx_sport.Text = tb.Text;
                        this.tbx_alt_sport.Text = tb.Text;
                        this.sb.lbl_sport.Content = tb.Text;
                        this.sb.tbk_nm_sport.Text = tb.Text;
                        tb.Focus(); tb.SelectAll(); 
                        this.UdpSend("mch", null, null);
                        break;
                    case "tbx_round":
                    case "tbx_alt_round":
                        this.FIGHT.Round = tb.Text;
                        this.tbx_round.Text = tb.Text;
                        this.tbx_alt_round.Text = tb.Text;
                        this.sb.lbl_round.Content = tb.Text;
                        this.sb.tbk_nm_round.Text = tb.Text;
                        tb.Focus(); tb.SelectAll(); 
                        this.UdpSend("mch", null, null);
                        break;

                    case "tbx_Aactivity":
                    case "tbx_alt_Aactivity":
                        // Activity input is plain seconds: "45" becomes "0:0:45", that is 45
                        // seconds. On a failed parse nothing changes and nothing is sent. Both
                        // FIGHT.Aactivity and AactivityMem receive the new time.
                        if(TimeSpan.TryParse("0:0:" + tb.Text, out c))
                        {
                            this.FIGHT.Aactivity = c;
                            this.AactivityMem = c;
                            this.sb.lbl_AtimeClock.Content = tb.Text;
                            tb.Focus(); tb.SelectAll();
                            this.UdpSend("ac1", null, null);
                        }
                        break;
                    case "tbx_Ainjury":
                    case "tbx_alt_Ainjury":
                        // Injury input is minutes and seconds: "1:30" becomes "0:1:30", 90
                        // seconds, while a bare "45" becomes "0:45" and is read as 45 minutes. The
                        // text is shown on the same scoreboard label that the activity case uses.
                        if (TimeSpan.TryParse("0:" + tb.Text, out c))
                        {
                            this.FIGHT.Ainjury = c;
                            this.AinjuryMem = c;
                            this.sb.lbl_AtimeClock.Content = tb.Text;
                            tb.Focus(); tb.SelectAll();
                            this.UdpSend("ij1", null, null);
                        }
                        break;
                    case "tbx_Bactivity":
                    case "tbx_alt_Bactivity":
                        // Fighter B's activity time, with the same seconds-only format as fighter
                        // A and the ac2 code.
                        if (TimeSpan.TryParse("0:0:" + tb.Text, out c))
                        {
                            this.FIGHT.Bactivity = c;
                            this.BactivityMem = c;
                            this.sb.lbl_BtimeClock.Content = tb.Text;
                            tb.Focus(); tb.SelectAll();
                            this.UdpSend("ac2", null, null);
                        }
                        break;
                    case "tbx_Binjury":
                    case "tbx_alt_Binjury":
                        // Fighter B's injury time, with the same minutes-and-seconds format as
                        // fighter A and the ij2 code.
                        if (TimeSpan.TryParse("0:" + tb.Text, out c))
                        {
                            this.FIGHT.Binjury = c;
                            this.BinjuryMem = c;
                            this.sb.lbl_BtimeClock.Content = tb.Text;
                            tb.Focus(); tb.SelectAll();
                            this.UdpSend("ij2", null,null);
                        }
                        break;

                    // CLOCK
                    case "tbx_clock":
                    case "tbx_alt_clock":
                        try
                        {
                            // Outside a break this box edits the match clock; during a break it
                            // edits the break time, with a different input format.
                            if (!this.FIGHT.BreakingTime)
                            {
                                // Match clock input is minutes and seconds: "1:00" becomes
                                // "0:1:00", 60 seconds.
                                if (TimeSpan.TryParse("0:" + tb.Text, out c))
                                {
                                    // In count-down mode the typed value is treated as time left
                                    // and subtracted from the total: with 3 rounds and a
                                    // current-round Duration of 120, typing "1:00" sets Clock to
                                    // 360 − 60 = 300 seconds. The duration is read from the
                                    // current round, with CurrentRound counted from 1. Otherwise
                                    // the typed time is stored as it is.
                                    if (this.FIGHT.CountDown) this.FIGHT.Clock = TimeSpan.FromSeconds(this.FIGHT.RoundsList.Count * this.FIGHT.RoundsList[this.FIGHT.CurrentRound - 1].Duration) - c;
                                    else this.FIGHT.Clock = c;
                                    this.ClockMem = this.FIGHT.Clock;

                                    // Both boxes are rewritten from GetClock, so they show the
                                    // formatted clock rather than the raw input. The scoreboard
                                    // label takes that same text minus its last two characters.
                                    tb.Text = GetClock();
                                    this.tbx_alt_clock.Text = GetClock();
                                    this.sb.lbl_clock.Content = tb.Text.Substring(0, tb.Text.Length - 2);

                                    tb.Focus(); tb.SelectAll();
                                    this.UdpSend("clk", ";corr", null);
                                }
                            }
                            else
                            {
                                // Break input is plain seconds, "0:00:" + text. The stored value
                                // is the full break minus the typed seconds: with BreakDuration 60
                                // and "20" typed, Break and BreakMem both become 40 seconds.
                                TimeSpan timeSpan = TimeSpan.FromSeconds(this.FIGHT.BreakDuration);
                                if (TimeSpan.TryParse("0:00:" + tb.Text, out c))
                                {
                                    this.FIGHT.Break = timeSpan - c;
                                    this.BreakMem = timeSpan - c;
                                    // The scoreboard shows the seconds left, which are the
                                    // seconds typed.
                                    this.sb.lbl_clock.Content = c.ToString(@"%s");
                                    tb.Focus(); tb.SelectAll();
                                    this.UdpSend("brk", ";corr", null);
                                }
                            }

                        }
                        catch (Exception ex)
                        {
                            // Any exception in the clock branch, for example from indexing
                            // RoundsList, is only written to debug output. Values assigned before
                            // the throw stay as they are.
                            Debug.WriteLine(ex.Message);
                        }
                        break;
                    default: break;
                }
            }
        }
        /// <summary>
        /// Shows a flag for side 1 (FightersList[0]) or side 2 (FightersList[1]) on the main,
        /// alternate and scoreboard views. url is the file stem used for the SVG path; TeamUrl
        /// decides the branch and builds the bitmap address. Any other side value draws nothing,
        /// and every exception is caught and written to debug output.
        /// </summary>
        private void LoadFlags(int side, string url)
        {
            try
            {
                Boolean vector = false;
                Boolean bitmap = false;
                switch (side)
                {
                    case 1: 
                    // A non-empty TeamUrl selects the SVG drawing path below.
                    if (FIGHT.FightersList[0].TeamUrl != "") vector = true;
                        else if (this.FIGHT.FightersList[0].TeamUrl.Substring(this.FIGHT.FightersList[0].TeamUrl.Length - 4).ToLower() == ".jpg") 
                        { bitmap = true; }
                    break;
                    case 2: 
                        if (FIGHT.FightersList[1].TeamUrl != "") vector = true;
                        else if (this.FIGHT.FightersList[1].TeamUrl.Substring(this.FIGHT.FightersList[1].TeamUrl.Length - 4).ToLower() == ".jpg") 
                        { bitmap = true; }
                        break;
                }

                if (vector)
                {
                    // SaveXaml and SaveZaml are turned off so the SharpVectors reader only
                    // converts the SVG in memory and writes no converted copies to disk.
                    FileSvgReader converter = new FileSvgReader(new WpfDrawingSettings());
                    converter.SaveXaml = false;
                    converter.SaveZaml = false;
                    DrawingGroup drawingGroup = null;
                    switch (side)
                    {
                        case 1:
                            // Hides this side's JPEG grids in all three views, so the vector flag
                            // is not drawn over an older bitmap.
                            this.grd_Ajpg.Visibility = Visibility.Hidden;
                            this.grd_alt_Ajpg.Visibility = Visibility.Hidden;
                            this.sb.grd_Ajpg.Visibility = Visibility.Hidden;
                            Debug.WriteLine(Setups.Instance.ArenaURL + FIGHT.FightersList[0].TeamUrl);
                            if (FIGHT.FightersList[0].TeamUrl != "") {
                                // The SVG is read from the relative path "Images/Flags/<url>.svg",
                                // with the stem lowercased again; both branches of this test read
                                // the same file.
                                drawingGroup = converter.Read("Images/Flags/" + url.ToLower() + ".svg");
                            }
                            else drawingGroup = converter.Read("Images/Flags/" + url.ToLower() + ".svg");
                            break;

                        case 2:
                            this.grd_Bjpg.Visibility = Visibility.Hidden;
                            this.grd_alt_Bjpg.Visibility = Visibility.Hidden;
                            this.sb.grd_Bjpg.Visibility = Visibility.Hidden;
                            Debug.WriteLine(Setups.Instance.ArenaURL + FIGHT.FightersList[1].TeamUrl);
                            if (FIGHT.FightersList[1].TeamUrl != "") {
                                drawingGroup = converter.Read("Images/Flags/" + url.ToLower() + ".svg");
                            }
                            else drawingGroup = converter.Read("Images/Flags/" + url.ToLower() + ".svg");
                            break;
                    }
                    // A single DrawingGroup is rendered on four canvases: main, alternate, and two
                    // on the scoreboard. Only the main-window canvas is made visible here; the
                    // other three keep their current visibility.
                    if (drawingGroup != null)
                    {
                        switch (side)
                        {
                            case 1:
                                svg_Ateam.RenderDiagrams(drawingGroup);
                                this.svg_alt_Ateam.RenderDiagrams(drawingGroup);
                                this.sb.svg_Ateam.RenderDiagrams(drawingGroup);
                                this.sb.svg_nm_Ateam.RenderDiagrams(drawingGroup);
                                this.svg_Ateam.Visibility = Visibility.Visible;
                                break;
                            case 2:
                                this.svg_Bteam.RenderDiagrams(drawingGroup);
                                this.svg_alt_Bteam.RenderDiagrams(drawingGroup);
                                this.sb.svg_Bteam.RenderDiagrams(drawingGroup);
                                this.sb.svg_nm_Bteam.RenderDiagrams(drawingGroup);
                                this.svg_Bteam.Visibility = Visibility.Visible;
                                break;
                        }
                    }
                }

                // The bitmap branch hides the SVG grids and loads the image from ArenaURL followed
                // by TeamUrl as an absolute URI. One BitmapImage is shared by the three Image
                // controls, stretched with Fill to each control's size regardless of aspect ratio.
                if (bitmap)
                {
                    switch (side)
                    {
                        case 1:
                            this.grd_Asvg.Visibility = Visibility.Hidden;
                            this.grd_alt_Asvg.Visibility = Visibility.Hidden;
                            this.sb.grd_Asvg.Visibility = Visibility.Hidden;
                            BitmapImage bitmap1 = new System.Windows.Media.Imaging.BitmapImage();
                            // Properties set between BeginInit and EndInit are applied together
                            // when EndInit runs. A combined address that is not an absolute URI
                            // makes the Uri constructor throw, and the outer catch absorbs it.
                            bitmap1.BeginInit();
                                string URL1 = Setups.Instance.ArenaURL + FIGHT.FightersList[0].TeamUrl; 
                                bitmap1.UriSource = new Uri(URL1, UriKind.Absolute);
                            bitmap1.EndInit();
                            this.img_Ateam.Stretch = Stretch.Fill;
                            this.img_Ateam.Source = bitmap1;
                            this.img_alt_Ateam.Stretch = Stretch.Fill;
                            this.img_alt_Ateam.Source = bitmap1;
                            this.sb.img_Ateam.Stretch = Stretch.Fill;
                            this.sb.img_Ateam.Source = bitmap1;
                            break;
                        case 2:
                            this.grd_Bsvg.Visibility = Visibility.Hidden;
                            this.grd_alt_Bsvg.Visibility = Visibility.Hidden;
                            this.sb.grd_Bsvg.Visibility = Visibility.Hidden;
                            BitmapImage bitmap2 = new System.Windows.Media.Imaging.BitmapImage();
                            bitmap2.BeginInit();
                                string URL2 = Setups.Instance.ArenaURL + FIGHT.FightersList[1].TeamUrl;
                                bitmap2.UriSource = new Uri(URL2, UriKind.Absolute);
                            bitmap2.EndInit();
                            this.img_Bteam.Stretch = Stretch.Fill;
                            this.img_Bteam.Source = bitmap2;
                            this.img_alt_Bteam.Stretch = Stretch.Fill;
                            this.img_alt_Bteam.Source = bitmap2;
                            this.sb.img_Bteam.Stretch = Stretch.Fill;
                            this.sb.img_Bteam.Source = bitmap2;
                            break;
                    }

                }
            } catch (Exception ex)
            {
                Debug.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Makes the first click into an unfocused box select its whole content. Marking the event
        /// handled stops the normal mouse-down from placing the caret and clearing that selection.
        /// Once the box has focus, clicks pass through so text can still be edited in place.
        /// </summary>
        private void tbx_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            TextBox tb = sender as TextBox;
            if (tb != null)
            {
                if (!tb.IsKeyboardFocusWithin)
                {
                    e.Handled = true;
                    tb.Focus();
                    tb.SelectAll();
                }
            }
        }


        /// <summary>
        /// Space anywhere except in a text box starts or stops the clock through
        /// btn_startStopAction. It is marked handled at the preview stage so a focused button does
        /// not also react to it. Inside a text box Space types normally.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Space)
            {
                if (e.Source is TextBox)
                {
                }
                else
                {
                    e.Handled = true;
                    btn_startStopAction();
                }
            }
        }

        /// <summary>
        /// Correction buttons step activity or injury time by one second. Minus drops to zero when
        /// less than a second is left (0.4 s becomes 0). Plus adds a second while the value is
        /// below ActivityTimeDuration or InjuryTimeDuration, and sets it to that limit once it is
        /// at or above it.
        /// </summary>
        private void btn_ActivityInjuryCorr_Click(object sender, RoutedEventArgs e)
        {
            Button btn = (Button)sender;
            switch (btn.Name)
            {
                case "btn_AactivityMinus":
                    if (this.FIGHT.Aactivity < TimeSpan.FromSeconds(1)) this.FIGHT.Aactivity = TimeSpan.Zero;
                    else this.FIGHT.Aactivity -= TimeSpan.FromSeconds(1);
                    break;
                case "btn_AactivityPlus":
                    if (this.FIGHT.Aactivity < TimeSpan.FromSeconds(this.FIGHT.ActivityTimeDuration))
                        this.FIGHT.Aactivity += TimeSpan.FromSeconds(1);
                    else this.FIGHT.Aactivity = TimeSpan.FromSeconds(this.FIGHT.ActivityTimeDuration);
                    break;
                case "btn_AinjuryMinus":
                    if (this.FIGHT.Ainjury < TimeSpan.FromSeconds(1)) this.FIGHT.Ainjury = TimeSpan.Zero;
                    else this.FIGHT.Ainjury -= TimeSpan.FromSeconds(1);
                    break;
                case "btn_AinjuryPlus":
                    if (this.FIGHT.Ainjury < TimeSpan.FromSeconds(this.FIGHT.InjuryTimeDuration))
                        this.FIGHT.Ainjury += TimeSpan.FromSeconds(1);
                    else this.FIGHT.Ainjury = TimeSpan.FromSeconds(this.FIGHT.InjuryTimeDuration);
                    break;


                case "btn_BactivityMinus":
                    if (this.FIGHT.Bactivity < TimeSpan.FromSeconds(1)) this.FIGHT.Bactivity = TimeSpan.Zero;
                    else this.FIGHT.Bactivity -= TimeSpan.FromSeconds(1);
                    break;
                case "btn_BactivityPlus":
                    if (this.FIGHT.Bactivity < TimeSpan.FromSeconds(this.FIGHT.ActivityTimeDuration))
                        this.FIGHT.Bactivity += TimeSpan.FromSeconds(1);
                    else this.FIGHT.Bactivity = TimeSpan.FromSeconds(this.FIGHT.ActivityTimeDuration);
                    break;
                case "btn_BinjuryMinus":
                    if (this.FIGHT.Binjury < TimeSpan.FromSeconds(1)) this.FIGHT.Binjury = TimeSpan.Zero;
                    else this.FIGHT.Binjury -= TimeSpan.FromSeconds(1);
                    break;
                case "btn_BinjuryPlus":
                    if (this.FIGHT.Binjury < TimeSpan.FromSeconds(this.FIGHT.InjuryTimeDuration))
                        this.FIGHT.Binjury += TimeSpan.FromSeconds(1);
                    else this.FIGHT.Binjury = TimeSpan.FromSeconds(this.FIGHT.InjuryTimeDuration);
                    break;
            }
            // All four Mem copies are refreshed after any button, not only the one that changed,
            // so every copy matches FIGHT before UpdateActivityInjury redraws.
            this.AactivityMem = this.FIGHT.Aactivity;
            this.BactivityMem = this.FIGHT.Bactivity;
            this.AinjuryMem = this.FIGHT.Ainjury;
            this.BinjuryMem = this.FIGHT.Binjury;
            UpdateActivityInjury(null);
        }

        private void Load_Empty_Matches_Click(object sender, RoutedEventArgs e)
        {
            LoadDefaultMatch();
        }

        private void Force_Start_Match_Click(object sender, RoutedEventArgs e)
        {
            // Sets the expected start to two seconds after the current local time.
            this.FIGHT.ExpectedStartTime = DateTime.Now.AddSeconds(2);
        }

        private void Clear_flags_Click(object sender, RoutedEventArgs e)
        {
            MessageBox.Show("NCY");
        }

        private void Exit_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Toggles between the main and alternate layouts and stores the choice in
        /// Setups.Instance.AlternateUI. UpdateScore runs after either switch.
        /// </summary>
        private void UI_Click(object sender, RoutedEventArgs e)
        {
            if (this.grd_mainUI.Visibility == Visibility.Visible)
            {
                Setups.Instance.AlternateUI = true;
                this.grd_mainUI.Visibility = Visibility.Hidden;
                this.grd_alternateUI.Visibility = Visibility.Visible;
            } else
            {
                Setups.Instance.AlternateUI = false;
                this.grd_alternateUI.Visibility = Visibility.Hidden;
                this.grd_mainUI.Visibility = Visibility.Visible;
            }
            UpdateScore();
        }

        #endregion

        /// <summary>
        /// Each click on an alternate caution rectangle advances that fighter's cautions through 0,
        /// 1, 2, 3 and back to 0. Any other rectangle name changes no count but still triggers
        /// UpdateCautions and BKUP.
        /// </summary>
        private void rct_ctn_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Rectangle rct = (Rectangle)sender;
            switch (rct.Name)
            {
                case "rct_alt_Actn":
                    if (this.FIGHT.Acautions < 3) this.FIGHT.Acautions++;
                    else this.FIGHT.Acautions = 0;
                    break;
                case "rct_alt_Bctn":
                    if (this.FIGHT.Bcautions < 3) this.FIGHT.Bcautions++;
                    else this.FIGHT.Bcautions = 0;
                    break;
            }
            UpdateCautions();
            BKUP();
        }

        /// <summary>
        /// Hides the scoreboard's next-match panel and rebuilds the console from FIGHT, with
        /// EmptyUI running before FillUI.
        /// </summary>
        private void DisableNewMatch_Click(object sender, RoutedEventArgs e)
        {
            this.sb.grd_nextMatch.Visibility = Visibility.Hidden;
            EmptyUI();
            FillUI();
        }

        /// <summary>
        /// Preloads the upcoming match. Both flags use the lowercased TeamAlternateName as the SVG
        /// file stem. The button swaps to MatchReady and the scoreboard shows its next-match panel.
        /// The codes pre, mch, clk, wt1 and ref are sent in that order, then scores, cautions and
        /// warnings are redrawn.
        /// </summary>
        private void btn_preLoadMatch_Click(object sender, RoutedEventArgs e)
        {
            // TeamAlternateName must not be null here, since ToLower on null throws before
            // LoadFlags is reached and nothing catches it in this handler.
            LoadFlags(1, FIGHT.FightersList[0].TeamAlternateName.ToLower());
            LoadFlags(2, FIGHT.FightersList[1].TeamAlternateName.ToLower());
            this.btn_preLoadMatch.Visibility = Visibility.Hidden;
            this.btn_MatchReady.Visibility = Visibility.Visible;
            this.sb.grd_nextMatch.Visibility = Visibility.Visible;
            UdpSend("pre", null, null);
            UdpSend("mch", null, null);
            UdpSend("clk", null, null);
            UdpSend("wt1", null, null);
            UdpSend("ref", null, null);
            UpdateScore();
            UpdateCautions();
            UpdateWarnings();
        }

        /// <summary>
        /// Requires a non-empty ArenaURL. ArenaFights opens as a modal dialog owned by this window;
        /// after it closes, InitNewMatch, FillUI and FillSB run whatever happened in the dialog. On
        /// an exception the cursor override is reset to the arrow, and the message is shown only
        /// when a debugger is attached.
        /// </summary>
        private void btn_selectAnotherMatch_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Setups.Instance.ArenaURL != null && Setups.Instance.ArenaURL != "")
                {
                    ArenaFights af = new ArenaFights();
                    af.Owner = this;
                    af.ShowDialog();
                    InitNewMatch();
                    FillUI();
                    FillSB();
                }
                else MessageBox.Show("Please set server connection first.");
            } catch (Exception ex)
            {
                Mouse.OverrideCursor = Cursors.Arrow;
                if (Debugger.IsAttached) MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Loads the default match and hides the scoreboard's next-match panel; the console's own
        /// panel is left as it is.
        /// </summary>
        private void btn_selectANewMatch_Click(object sender, RoutedEventArgs e)
        {
            LoadDefaultMatch();
            this.sb.grd_nextMatch.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Confirms the prepared match. It hides the next-match panels in both windows, runs
        /// InitNewMatch, then clears and refills the console in that order.
        /// </summary>
        private void btn_MatchReady_Click(object sender, RoutedEventArgs e)
        {
            this.grd_nextMatch.Visibility = Visibility.Hidden;
            this.sb.grd_nextMatch.Visibility = Visibility.Hidden;
            InitNewMatch();
            EmptyUI();
            FillUI();
        }

        /// <summary>
        /// Clears the console and shows both next-match panels, offering MatchReady in place of the
        /// preload button.
        /// </summary>
        private void EnableNewMatch_Click(object sender, RoutedEventArgs e)
        {
            EmptyUI();
            this.btn_preLoadMatch.Visibility = Visibility.Hidden;
            this.btn_MatchReady.Visibility = Visibility.Visible;
            this.grd_nextMatch.Visibility = Visibility.Visible;
            this.sb.grd_nextMatch.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// An access key that no other element has handled, and that has no scope or target, starts
        /// or stops the clock.
        /// </summary>
        private void btnHelp_AccessKeyPressed(object sender, AccessKeyPressedEventArgs e)
        {
            if (!e.Handled && e.Scope == null && e.Target == null)
            {
                btn_startStopAction();
            }
        }

        /// <summary>
        /// While Alt is held, WPF reports Key.System in Key and the pressed letter in SystemKey, so
        /// Alt+B is tested through SystemKey. The equality requires Alt alone, without Ctrl or
        /// Shift.
        /// </summary>
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (Keyboard.Modifiers == ModifierKeys.Alt && e.SystemKey == Key.B)
            {
                btn_startStopAction();
            }
        }

        /// <summary>
        /// Each click adds one warning with no upper limit or wrap-around, unlike cautions; other
        /// rectangle names only trigger UpdateWarnings and BKUP.
        /// </summary>
        private void rct_wng_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Rectangle rct = (Rectangle)sender;
            switch (rct.Name)
            {
                case "rct_alt_Awng":
                    this.FIGHT.Awarning++;
                    break;
                case "rct_alt_Bwng":
                    this.FIGHT.Bwarning++;
                    break;
            }
            UpdateWarnings();
            BKUP();
        }
    }
}
