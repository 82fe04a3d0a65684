/*
 * Handles the score, warning and caution buttons and incoming challenge requests for a fight. It
 * redraws the indicators on the main and alt panels and on the second window held in sb, and for
 * challenges also on cb. The button handlers keep the counters on FIGHT within fixed limits,
 * refresh the matching shapes, and call BKUP, which serializes the fight state into application
 * settings and saves it. UdpRequest takes "cr1" for side A or "cr2" for side B. If cb is active,
 * it lights that side for ten seconds; if not, it starts a challenge animation whose two request
 * storyboards restart each other while FIGHT.ChallengeRunning stays true. When a side reaches two
 * warnings, a storyboard plays, a point is recorded for the other fighter, and the count returns
 * to zero once the storyboard completes.
 */
using Newtonsoft.Json;
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Windows.Controls.Primitives;

using System.Net.Sockets;

namespace BrivaTec
{
    /// <summary>
    /// Logica di interazione per MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Handles a request type of "cr1" (side A, FightersList[0]) or "cr2" (side B,
        /// FightersList[1]). Any other type is logged. When cb is active it still starts the
        /// ten-second clear timer, but it changes no indicator and starts no challenge.
        /// </summary>
        private void UdpRequest(string type)
        {
            // Every request is appended to bumpLog.txt before it is handled. A log that cannot be
            // opened is skipped, so the request is still processed.
            try
            {
                using (StreamWriter file = new StreamWriter(AppDomain.CurrentDomain.BaseDirectory + "\\bumpLog.txt", true))
                {
                    // The timestamp is local time, day first, on a 24-hour clock.
                    file.WriteLine("New Bump Request " + type + " received at " + DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss") + "\n\r");
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message);
            }
            try //Traffico UDP in arrivo dalla Challenge Bumper App
            {
                // The cb branch runs only when cb exists and reports IsActive. The test further
                // down is its exact negation, so each request takes exactly one of the two paths.
                if (cb != null)
                {
                    if (cb.IsActive)
                    {
                        if (type == "cr1")
                        {
                            cb.elp_A.Fill = new SolidColorBrush(Colors.Red);
                            // The grid on sb is shown only when sb exists and cbx_show is ticked.
                            // If the check box is indeterminate, IsChecked is null and reading
                            // Value throws; the catch below then logs the exception.
                            if (sb != null && cb.cbx_show.IsChecked.Value) sb.grd_ChallengeA.Visibility = Visibility.Visible;
                        }
                        if (type == "cr2")
                        {
                            cb.elp_B.Fill = new SolidColorBrush(Colors.Blue);
                            if (sb != null && cb.cbx_show.IsChecked.Value) sb.grd_ChallengeB.Visibility = Visibility.Visible;
                        }
                        // Each request creates its own timer. For example, with requests at 0 s
                        // and 7 s, the first timer ticks at 10 s and clears both sides only 3 s
                        // after the second request.
                        DispatcherTimer clearTimer = new DispatcherTimer(DispatcherPriority.Background);
                        clearTimer.Interval = TimeSpan.FromSeconds(10);
                        // Attaching Tick after enabling the timer still catches the first tick,
                        // because DispatcherTimer raises Tick on this dispatcher thread only after
                        // the current work has returned.
                        clearTimer.IsEnabled = true; //starts the timer
                        // When the timer ticks once, both sides are cleared, not only the side
                        // that made the request.
                        clearTimer.Tick += new EventHandler((s, e) =>
                        {
                            // Stopping the timer here makes it fire only once.
                            clearTimer.Stop();
                            cb.elp_A.Fill = new SolidColorBrush(Colors.White);
                            sb.grd_ChallengeA.Visibility = Visibility.Hidden;
                            cb.elp_B.Fill = new SolidColorBrush(Colors.White);
                            sb.grd_ChallengeB.Visibility = Visibility.Hidden;
                        });
                    }
                }
                // The requesting side's bump activity indicators are reset to white on both
                // panels, whichever path handled the request, unless an exception was thrown
                // above.
                if (type == "cr1")
                {
                    elp_AbumpersActivity.Fill = Brushes.White;
                    elp_alt_AbumpersActivity.Fill = Brushes.White;
                }
                if (type == "cr2")
                {
                    elp_BbumpersActivity.Fill = Brushes.White;
                    elp_alt_BbumpersActivity.Fill = Brushes.White;
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message);
                // The exception text goes to bumpLog.txt as well as to the debug output.
                using (StreamWriter file = new StreamWriter(AppDomain.CurrentDomain.BaseDirectory + "\\bumpLog.txt", true))
                {
                    file.WriteLine("! EXCEPTION ! -> " + ex.Message + "\n\r");
                }
            }

            if (cb == null || cb.IsActive == false)
            {
                // While a challenge is running, further requests start nothing.
                if (FIGHT.ChallengeRunning == false)
                {
                    // A side can start a challenge only when its FIGHT flag, ChallengeA or
                    // ChallengeB, is true.
                    if (((type == "cr1") && (FIGHT.ChallengeA)) || ((type == "cr2") && (FIGHT.ChallengeB)))
                    {
                        // The flag is set before any storyboard starts, because the request
                        // storyboards' Completed handlers restart each other only while it is
                        // true.
                        FIGHT.ChallengeRunning = true;

                        BrushConverter bc = new BrushConverter();
                        // Both colours are parsed from the same Color string and differ only in
                        // alpha.
                        Color colorA = (Color)ColorConverter.ConvertFromString(FIGHT.FightersList[0].Color);
                        Color fadedA = (Color)ColorConverter.ConvertFromString(FIGHT.FightersList[0].Color);

                        // ScA is the scRGB alpha: 1.0 is fully opaque and 0.5 is half transparent.
                        colorA.ScA = 1.0f;
                        fadedA.ScA = 0.5f;

                        // An angle of 90 degrees gives a vertical gradient from the opaque colour
                        // at the top to the half-transparent one at the bottom.
                        LinearGradientBrush backgroundChallengeA = new LinearGradientBrush(colorA, fadedA, 90);
                        // BrushConverter turns the TextColor string, such as a hex colour or a
                        // colour name, into a brush for the banner label.
                        Brush foregroundChallengeA = (Brush)bc.ConvertFromString(FIGHT.FightersList[0].TextColor);

                        // Side B's brushes are built the same way from FightersList[1].
                        Color colorB = (Color)ColorConverter.ConvertFromString(FIGHT.FightersList[1].Color);
                        Color fadedB = (Color)ColorConverter.ConvertFromString(FIGHT.FightersList[1].Color);

                        colorB.ScA = 1.0f;
                        fadedB.ScA = 0.5f;

                        LinearGradientBrush backgroundChallengeB = new LinearGradientBrush(colorB, fadedB, 90);
                        Brush foregroundChallengeB = (Brush)bc.ConvertFromString(FIGHT.FightersList[1].TextColor);

                        // These handlers are detached first, so each stays attached once however
                        // many challenges start.
                        sb.sbChallengeIN.Completed -= SbChallengeIN_Completed;
                        sb.sbChallengeBlink.Completed -= SbChallengeBlink_Completed;
                        sbAchallengeRequest.Completed -= SbAchallengeRequest_Completed;
                        sbBchallengeRequest.Completed -= SbBchallengeRequest_Completed;
                        sbAaltchallengeRequest.Completed -= SbAaltchallengeRequest_Completed;
                        sbBaltchallengeRequest.Completed -= SbBaltchallengeRequest_Completed;
                        sb.sbChallengeIN.Completed += SbChallengeIN_Completed;
                        sb.sbChallengeBlink.Completed += SbChallengeBlink_Completed;
                        sbAchallengeRequest.Completed += SbAchallengeRequest_Completed;
                        sbBchallengeRequest.Completed += SbBchallengeRequest_Completed;
                        sbAaltchallengeRequest.Completed += SbAaltchallengeRequest_Completed;
                        sbBaltchallengeRequest.Completed += SbBaltchallengeRequest_Completed;
                        // Only the requesting side's colours go onto the sb banner. Only that
                        // side's request grids and storyboards are started here; the other side's
                        // storyboard is begun later by this one's Completed handler.
                        switch (type)
                        {
                            case "cr1":
                                sb.grd_challenge.Background = backgroundChallengeA;
                                sb.lbl_challenge.Foreground = foregroundChallengeA;
                                grd_ChallengeArqst.Visibility = Visibility.Visible;
                                grd_alt_ChallengeArqst.Visibility = Visibility.Visible;
                                sbAchallengeRequest.Begin();
                                sbAaltchallengeRequest.Begin();
                                break;
                            case "cr2":
                                sb.grd_challenge.Background = backgroundChallengeB;
                                sb.lbl_challenge.Foreground = foregroundChallengeB;
                                grd_ChallengeBrqst.Visibility = Visibility.Visible;
                                grd_alt_ChallengeBrqst.Visibility = Visibility.Visible;
                                sbBchallengeRequest.Begin();
                                sbBaltchallengeRequest.Begin();
                                break;

                        }
                        sb.lbl_challenge.Content = "CHALLENGE REQUESTED";
                        FIGHT.ChallengeAnimationContinue = true;
                        // A side's out storyboard is begun alongside the banner only while that
                        // side's activity or injury panel is flagged as showing.
                        if (FIGHT.AactivityShow || FIGHT.AinjuryShow) sb.sbAout.Begin();
                        if (FIGHT.BactivityShow || FIGHT.BinjuryShow) sb.sbBout.Begin();
                        sb.sbChallengeIN.Begin();
                    }
                    else FIGHT.ChallengeRunning = false;
                }
            }
        }
        /// <summary>
        /// While ChallengeRunning is true, the A and B request storyboards take turns. A "cr1"
        /// request begins A. When A completes, its handler stops and begins B; when B completes,
        /// this handler stops and begins A, and so on. Once the flag is false, the next storyboard
        /// to complete begins nothing and the cycle ends.
        /// </summary>
        private void SbBchallengeRequest_Completed(object sender, EventArgs e)
        {
            sbAchallengeRequest.Stop();
            if (FIGHT.ChallengeRunning) sbAchallengeRequest.Begin();
        }
        private void SbAchallengeRequest_Completed(object sender, EventArgs e)
        {
            sbBchallengeRequest.Stop();
            if (FIGHT.ChallengeRunning) sbBchallengeRequest.Begin();
        }
        /// <summary>
        /// The same alternation for the alt-panel pair, which cycles independently of the main
        /// pair.
        /// </summary>
        private void SbBaltchallengeRequest_Completed(object sender, EventArgs e)
        {
            sbAaltchallengeRequest.Stop();
            if (FIGHT.ChallengeRunning) sbAaltchallengeRequest.Begin();
        }
        private void SbAaltchallengeRequest_Completed(object sender, EventArgs e)
        {
            sbBaltchallengeRequest.Stop();
            if (FIGHT.ChallengeRunning) sbBaltchallengeRequest.Begin();
        }
        /// <summary>
        /// One Click handler serves every score button on the main and alt panels, and it reads the
        /// side and amount from the button's Name. A name that matches no case falls to the
        /// default, which changes no score but still runs BKUP and UpdateScore.
        /// </summary>
        private void btn_score(object sender, RoutedEventArgs e)
        {
            Button button = (Button)sender;
            switch (button.Name)
            {
                case "btn_Aplus1":
                case "btn_alt_Aplus1":
                    // A +1 stops at ScoreLimit, but the FightPoints entry with Point 1 is added
                    // whether or not the score moved. The clock is cut to whole seconds, so 83.9 s
                    // is stored as 83. RoundsList is indexed with CurrentRound - 1, so round 1
                    // maps to index 0.
                    if (FIGHT.Ascore < ScoreLimit) FIGHT.Ascore++;
                    FIGHT.AddFightPoints(new FightPoints() { Clock = (int)FIGHT.Clock.TotalSeconds, FighterID = FIGHT.FightersList[0].IDDB, Point = 1, RoundID = FIGHT.RoundsList[FIGHT.CurrentRound - 1].IDDB });
                    break;
                case "btn_Aplus2":
                case "btn_Aplus4":
                case "btn_Aplus5":
                case "btn_alt_Aplus2":
                case "btn_alt_Aplus4":
                case "btn_alt_Aplus5":
                    // For "btn_Aplus4" the Replace leaves "4", which parses to 4. For
                    // "btn_alt_Aplus4" the first Replace finds no match, so parsing fails and
                    // gives 0; the second Replace then leaves "4".
                    Int32.TryParse(button.Name.Replace("btn_Aplus", ""), out Int32 pointsA);
                    if (pointsA == 0) Int32.TryParse(button.Name.Replace("btn_alt_Aplus", ""), out pointsA);
                    // As with +1, the score may reach ScoreLimit: with ScoreLimit 10 and a score
                    // of 6, +4 gives 10, while +5 is refused.
                    if (FIGHT.Ascore + pointsA <= ScoreLimit) FIGHT.Ascore = FIGHT.Ascore + pointsA;
                    // The entry is recorded with pointsA even when the addition was refused.
                    FIGHT.AddFightPoints(new FightPoints() { Clock = (int)FIGHT.Clock.TotalSeconds, FighterID = FIGHT.FightersList[0].IDDB, Point = pointsA, RoundID = FIGHT.RoundsList[FIGHT.CurrentRound - 1].IDDB });
                    break;
                // Minus lowers the score, never below zero, and adds no FightPoints entry.
                case "btn_Bminus":
                case "btn_alt_Bminus":
                    if (FIGHT.Bscore > 0) FIGHT.Bscore--;
                    break;
                // The plain Bplus name and Bplus1 both add one point.
                case "btn_Bplus":
                case "btn_Bplus1":
                case "btn_alt_Bplus":
                case "btn_alt_Bplus1":
                    if (FIGHT.Bscore < ScoreLimit) FIGHT.Bscore++;
                    FIGHT.AddFightPoints(new FightPoints() { Clock = (int)FIGHT.Clock.TotalSeconds, FighterID = FIGHT.FightersList[1].IDDB, Point = 1, RoundID = FIGHT.RoundsList[FIGHT.CurrentRound - 1].IDDB });
                    break;
                case "btn_Bplus2":
                case "btn_Bplus4":
                case "btn_Bplus5":
                case "btn_alt_Bplus2":
                case "btn_alt_Bplus4":
                case "btn_alt_Bplus5":
                    // The amount is parsed from the name exactly as for side A.
                    Int32.TryParse(button.Name.Replace("btn_Bplus", ""), out Int32 pointsB);
                    if (pointsB == 0) Int32.TryParse(button.Name.Replace("btn_alt_Bplus", ""), out pointsB);
                    if (FIGHT.Bscore + pointsB <= ScoreLimit) FIGHT.Bscore = FIGHT.Bscore + pointsB;
                    FIGHT.AddFightPoints(new FightPoints() { Clock = (int)FIGHT.Clock.TotalSeconds, FighterID = FIGHT.FightersList[1].IDDB, Point = pointsB, RoundID = FIGHT.RoundsList[FIGHT.CurrentRound - 1].IDDB });
                    break;
                default:
                    break;
            }
            // Saving comes before the display refresh, so the stored state already holds the
            // change if UpdateScore throws.
            BKUP();
            UpdateScore();
        }

        /// <summary>
        /// Warning counts stay between 0 and 2 on each side, and a plus at 2 changes nothing. Going
        /// from 1 to 2 starts the two-warning animation through UpdateWarnings.
        /// </summary>
        private void btn_warnings(object sender, RoutedEventArgs e)
        {
            Button button = (Button)sender;

            // All four warning buttons are disabled before any change. They are enabled again by
            // UpdateWarnings when a count is 1 or both counts are 0, or by the Completed handler
            // once the second-warning animation ends.
            btn_AwngPlus.IsEnabled = false;
            btn_AwngMinus.IsEnabled = false;
            btn_BwngPlus.IsEnabled = false;
            btn_BwngMinus.IsEnabled = false;

            switch (button.Name)
            {
                case "btn_AwngMinus":
                    if (FIGHT.Awarning > 0) FIGHT.Awarning--;
                    break;
                case "btn_AwngPlus":
                    if (FIGHT.Awarning < 2) FIGHT.Awarning++;
                    break;
                case "btn_BwngMinus":
                    if (FIGHT.Bwarning > 0) FIGHT.Bwarning--;
                    break;
                case "btn_BwngPlus":
                    if (FIGHT.Bwarning < 2) FIGHT.Bwarning++;
                    break;
                default:
                    break;
            }

            // The refresh runs before saving, so the point AnimationWarnings may add to FIGHT is
            // included in the saved copy.
            UpdateWarnings();
            BKUP();
        }

        /// <summary>
        /// Caution counts stay between 0 and 3 on each side. Unlike warnings, no buttons are
        /// disabled and no points are recorded here.
        /// </summary>
        private void btn_cautions(object sender, RoutedEventArgs e)
        {
            Button button = (Button)sender;

            switch (button.Name)
            {
                case "btn_ActnMinus":
                    if (FIGHT.Acautions > 0) FIGHT.Acautions--;
                    break;
                case "btn_ActnPlus":
                    if (FIGHT.Acautions < 3) FIGHT.Acautions++;
                    break;
                case "btn_BctnMinus":
                    if (FIGHT.Bcautions > 0) FIGHT.Bcautions--;
                    break;
                case "btn_BctnPlus":
                    if (FIGHT.Bcautions < 3) FIGHT.Bcautions++;
                    break;
                default:
                    break;
            }

            // The cautions are redrawn first, then the score is refreshed, then the state is
            // saved.
            UpdateCautions();
            UpdateScore();
            BKUP();
        }
        
        /// <summary>
        /// FIGHT is written only when its FightNumber is 0 or more. FIGHTS and FIGHTSCLOSED are
        /// written only when their lists are non-empty, so an emptied list leaves the previously
        /// stored string unchanged. Setups.Instance is written on every call.
        /// </summary>
        public void BKUP()
        {
            if (FIGHT != null && FIGHT.FightNumber >= 0) Properties.Settings.Default.Fight = JsonConvert.SerializeObject(FIGHT);
            if (FIGHTS != null && FIGHTS.FightsList.Count > 0) Properties.Settings.Default.Fights = JsonConvert.SerializeObject(FIGHTS);
            if (FIGHTSCLOSED != null && FIGHTSCLOSED.FightsList.Count > 0) Properties.Settings.Default.FightsClosedQueue = JsonConvert.SerializeObject(FIGHTSCLOSED);
            Properties.Settings.Default.Setups = JsonConvert.SerializeObject(Setups.Instance);
            // Save persists all the settings assigned above in one step.
            Properties.Settings.Default.Save();
        }
        
        /// <summary>
        /// Redraws each side's two warning rectangles on both panels and the wng markers on sb from
        /// the counts. The warning buttons are enabled again when either count is 1 or both are 0.
        /// For example, with A at 2 and B at 1, B's case enables them while A's animation is still
        /// playing; with A at 2 and B at 0, they stay disabled until the Completed handler runs.
        /// </summary>
        private void UpdateWarnings()
        {
            switch (FIGHT.Awarning)
            {
                case 0:
                    rct_Awng1.Fill = Brushes.Transparent;
                    rct_Awng2.Fill = Brushes.Transparent;
                    rct_alt_Awng1.Fill = Brushes.Transparent;
                    rct_alt_Awng2.Fill = Brushes.Transparent;
                    sb.wng_A1.Visibility = Visibility.Hidden;
                    sb.wng_A2.Visibility = Visibility.Hidden;
                    break;
                case 1:
                    rct_Awng1.Fill = Brushes.White;
                    rct_Awng2.Fill = Brushes.Transparent;
                    rct_alt_Awng1.Fill = Brushes.White;
                    rct_alt_Awng2.Fill = Brushes.Transparent;
                    sb.wng_A1.Visibility = Visibility.Visible;
                    sb.wng_A2.Visibility = Visibility.Hidden;
                    btn_AwngPlus.IsEnabled = true;
                    btn_AwngMinus.IsEnabled = true;
                    btn_BwngPlus.IsEnabled = true;
                    btn_BwngMinus.IsEnabled = true;
                    break;
                case 2:
                // A count of 3 is drawn like 2, but AnimationWarnings acts only on exactly 2, so
                // no animation or point follows. Bwarning has no case 3, so a B count above 2
                // leaves B's indicators as they were.
                case 3:
                    rct_Awng1.Fill = Brushes.White;
                    rct_Awng2.Fill = Brushes.White;
                    rct_alt_Awng1.Fill = Brushes.White;
                    rct_alt_Awng2.Fill = Brushes.White;
                    sb.wng_A1.Visibility = Visibility.Visible;
                    sb.wng_A2.Visibility = Visibility.Visible;
                    // This is called from each side's case 2, and AnimationWarnings checks both
                    // counts itself.
                    AnimationWarnings();
                    break;
            }
            switch (FIGHT.Bwarning)
            {
                case 0:
                    rct_Bwng1.Fill = Brushes.Transparent;
                    rct_Bwng2.Fill = Brushes.Transparent;
                    rct_alt_Bwng1.Fill = Brushes.Transparent;
                    rct_alt_Bwng2.Fill = Brushes.Transparent;
                    sb.wng_B1.Visibility = Visibility.Hidden;
                    sb.wng_B2.Visibility = Visibility.Hidden;
                    break;
                case 1:
                    rct_Bwng1.Fill = Brushes.White;
                    rct_Bwng2.Fill = Brushes.Transparent;
                    rct_alt_Bwng1.Fill = Brushes.White;
                    rct_alt_Bwng2.Fill = Brushes.Transparent;
                    sb.wng_B1.Visibility = Visibility.Visible;
                    sb.wng_B2.Visibility = Visibility.Hidden;
                    btn_AwngPlus.IsEnabled = true;
                    btn_AwngMinus.IsEnabled = true;
                    btn_BwngPlus.IsEnabled = true;
                    btn_BwngMinus.IsEnabled = true;
                    break;
                case 2:
                    rct_Bwng1.Fill = Brushes.White;
                    rct_Bwng2.Fill = Brushes.White;
                    rct_alt_Bwng1.Fill = Brushes.White;
                    rct_alt_Bwng2.Fill = Brushes.White;
                    sb.wng_B1.Visibility = Visibility.Visible;
                    sb.wng_B2.Visibility = Visibility.Visible;
                    AnimationWarnings();
                    break;
            }
            // With both counts at zero, no animation is pending, so the buttons are enabled here.
            if (FIGHT.Awarning == 0 && FIGHT.Bwarning == 0)
            {
                btn_AwngPlus.IsEnabled = true;
                btn_AwngMinus.IsEnabled = true;
                btn_BwngPlus.IsEnabled = true;
                btn_BwngMinus.IsEnabled = true;
            }
            // This runs after every redraw, including those made from the Completed handlers, so
            // each warning refresh ends with one "wg1" send.
            UdpSend("wg1", null, null);
        }
        /// <summary>
        /// Draws 0 to 3 yellow caution ellipses per side on both panels and the matching ctn
        /// markers on sb. A count outside 0 to 3 matches no case and leaves that side's shapes as
        /// they were.
        /// </summary>
        private void UpdateCautions()
        {
            // Opacity is restored and the caution storyboards are stopped so that a warning
            // animation that has ended does not leave the indicators faded. One still playing for
            // two warnings is left to run, so its Completed handler resets the warning.
            sb.ctn_A1.Opacity = 100;
            sb.ctn_A2.Opacity = 100;
            sb.ctn_B1.Opacity = 100;
            sb.ctn_B2.Opacity = 100;
            if (FIGHT.Awarning != 2) sb.sbAcautions.Stop();
            if (FIGHT.Bwarning != 2) sb.sbBcautions.Stop();
            switch (FIGHT.Acautions)
            {
                case 0:
                    elp_Actn1.Fill = Brushes.Transparent;
                    elp_Actn2.Fill = Brushes.Transparent;
                    elp_Actn3.Fill = Brushes.Transparent;
                    elp_alt_Actn1.Fill = Brushes.Transparent;
                    elp_alt_Actn2.Fill = Brushes.Transparent;
                    elp_alt_Actn3.Fill = Brushes.Transparent;
                    sb.ctn_A1.Visibility = Visibility.Hidden;
                    sb.ctn_A2.Visibility = Visibility.Hidden;
                    sb.ctn_A3.Visibility = Visibility.Hidden;
                    break;
                case 1:
                    elp_Actn1.Fill = Brushes.Yellow;
                    elp_Actn2.Fill = Brushes.Transparent;
                    elp_Actn3.Fill = Brushes.Transparent;
                    elp_alt_Actn1.Fill = Brushes.Yellow;
                    elp_alt_Actn2.Fill = Brushes.Transparent;
                    elp_alt_Actn3.Fill = Brushes.Transparent;
                    sb.ctn_A1.Visibility = Visibility.Visible;
                    sb.ctn_A2.Visibility = Visibility.Hidden;
                    sb.ctn_A3.Visibility = Visibility.Hidden;
                    break;
                case 2:
                    elp_Actn1.Fill = Brushes.Yellow;
                    elp_Actn2.Fill = Brushes.Yellow;
                    elp_Actn3.Fill = Brushes.Transparent;
                    elp_alt_Actn1.Fill = Brushes.Yellow;
                    elp_alt_Actn2.Fill = Brushes.Yellow;
                    elp_alt_Actn3.Fill = Brushes.Transparent;
                    sb.ctn_A1.Visibility = Visibility.Visible;
                    sb.ctn_A2.Visibility = Visibility.Visible;
                    sb.ctn_A3.Visibility = Visibility.Hidden;
                    break;
                case 3:
                    elp_Actn1.Fill = Brushes.Yellow;
                    elp_Actn2.Fill = Brushes.Yellow;
                    elp_Actn3.Fill = Brushes.Yellow;
                    elp_alt_Actn1.Fill = Brushes.Yellow;
                    elp_alt_Actn2.Fill = Brushes.Yellow;
                    elp_alt_Actn3.Fill = Brushes.Yellow;
                    sb.ctn_A1.Visibility = Visibility.Visible;
                    sb.ctn_A2.Visibility = Visibility.Visible;
                    sb.ctn_A3.Visibility = Visibility.Visible;
                    break;
            }
            switch (FIGHT.Bcautions)
            {
                case 0:
                    elp_Bctn1.Fill = Brushes.Transparent;
                    elp_Bctn2.Fill = Brushes.Transparent;
                    elp_Bctn3.Fill = Brushes.Transparent;
                    elp_alt_Bctn1.Fill = Brushes.Transparent;
                    elp_alt_Bctn2.Fill = Brushes.Transparent;
                    elp_alt_Bctn3.Fill = Brushes.Transparent;
                    sb.ctn_B1.Visibility = Visibility.Hidden;
                    sb.ctn_B2.Visibility = Visibility.Hidden;
                    sb.ctn_B3.Visibility = Visibility.Hidden;
                    break;
                case 1:
                    elp_Bctn1.Fill = Brushes.Yellow;
                    elp_Bctn2.Fill = Brushes.Transparent;
                    elp_Bctn3.Fill = Brushes.Transparent;
                    elp_alt_Bctn1.Fill = Brushes.Yellow;
                    elp_alt_Bctn2.Fill = Brushes.Transparent;
                    elp_alt_Bctn3.Fill = Brushes.Transparent;
                    sb.ctn_B1.Visibility = Visibility.Visible;
                    sb.ctn_B2.Visibility = Visibility.Hidden;
                    sb.ctn_B3.Visibility = Visibility.Hidden;
                    break;
                case 2:
                    elp_Bctn1.Fill = Brushes.Yellow;
                    elp_Bctn2.Fill = Brushes.Yellow;
                    elp_Bctn3.Fill = Brushes.Transparent;
                    elp_alt_Bctn1.Fill = Brushes.Yellow;
                    elp_alt_Bctn2.Fill = Brushes.Yellow;
                    elp_alt_Bctn3.Fill = Brushes.Transparent;
                    sb.ctn_B1.Visibility = Visibility.Visible;
                    sb.ctn_B2.Visibility = Visibility.Visible;
                    sb.ctn_B3.Visibility = Visibility.Hidden;
                    break;
                case 3:
                    elp_Bctn1.Fill = Brushes.Yellow;
                    elp_Bctn2.Fill = Brushes.Yellow;
                    elp_Bctn3.Fill = Brushes.Yellow;
                    elp_alt_Bctn1.Fill = Brushes.Yellow;
                    elp_alt_Bctn2.Fill = Brushes.Yellow;
                    elp_alt_Bctn3.Fill = Brushes.Yellow;
                    sb.ctn_B1.Visibility = Visibility.Visible;
                    sb.ctn_B2.Visibility = Visibility.Visible;
                    sb.ctn_B3.Visibility = Visibility.Visible;
                    break;
            }
            // Every caution refresh ends with one "ct1" send.
            UdpSend("ct1", null, null);
        }
        /// <summary>
        /// On a second warning, starts that side's storyboard on sb and records one point for the
        /// other fighter: A's second warning credits FightersList[1] and B's credits
        /// FightersList[0]. Ascore and Bscore are not changed here.
        /// </summary>
        private void AnimationWarnings()
        {
            if (FIGHT.Awarning == 2)
            {
                // The handler is detached first, so it stays attached once however often two
                // warnings are reached.
                sb.sbAcautions.Completed -= SbAwarnings_Completed;
                sb.sbAcautions.Completed += SbAwarnings_Completed;
                sb.sbAcautions.Begin();
                // The entry uses the same whole-second clock and CurrentRound - 1 round index as
                // the score buttons.
                FIGHT.AddFightPoints(new FightPoints() { Clock = (int)FIGHT.Clock.TotalSeconds, FighterID = FIGHT.FightersList[1].IDDB, Point = 1, RoundID = FIGHT.RoundsList[FIGHT.CurrentRound - 1].IDDB });
            }
            if (FIGHT.Bwarning == 2)
            {
                sb.sbBcautions.Completed -= SbBwarnings_Completed;
                sb.sbBcautions.Completed += SbBwarnings_Completed;
                sb.sbBcautions.Begin();
                FIGHT.AddFightPoints(new FightPoints() { Clock = (int)FIGHT.Clock.TotalSeconds, FighterID = FIGHT.FightersList[0].IDDB, Point = 1, RoundID = FIGHT.RoundsList[FIGHT.CurrentRound - 1].IDDB });
            }
        }
        /// <summary>
        /// Runs when A's two-warning storyboard ends. The count is set to 0 before UpdateWarnings,
        /// so that call clears A's indicators instead of starting the animation again. The buttons
        /// disabled by btn_warnings are then enabled.
        /// </summary>
        private void SbAwarnings_Completed(object sender, EventArgs e)
        {
            // Stopping the storyboard lets a later second warning begin it again from the start.
            sb.sbAcautions.Stop();
            FIGHT.Awarning = 0;
            // The score is refreshed before the warning indicators are redrawn.
            UpdateScore();
            UpdateWarnings();
            btn_AwngPlus.IsEnabled = true;
            btn_AwngMinus.IsEnabled = true;
            btn_BwngPlus.IsEnabled = true;
            btn_BwngMinus.IsEnabled = true;
        }
        /// <summary>
        /// The same reset for side B, run when B's two-warning storyboard ends.
        /// </summary>
        private void SbBwarnings_Completed(object sender, EventArgs e)
        {
            sb.sbBcautions.Stop();
            // The count is cleared before UpdateWarnings so that B's case 0 runs rather than case
            // 2.
            FIGHT.Bwarning = 0;
            UpdateScore();
            UpdateWarnings();
            btn_AwngPlus.IsEnabled = true;
            btn_AwngMinus.IsEnabled = true;
            btn_BwngPlus.IsEnabled = true;
            btn_BwngMinus.IsEnabled = true;
        }
    }
}
