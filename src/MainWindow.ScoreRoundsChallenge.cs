/*
 * Recomputes and redraws both fighters' scores, runs the round, break, challenge and
 * activity/injury buttons, and hands over to the next match at the end of a fight. Almost
 * everything reads and writes the shared FIGHT object, and then mirrors it onto this window's
 * controls and the controls reached through sb and inc. UpdateScore is the hub: the round,
 * double-click and other handlers change FIGHT and then call it, so totals, point buttons and the
 * advantage marker are rebuilt from FightPointsList each time. Changes are announced through
 * UdpSend with short tags such as "sc1", "avt", "ch1" and "ij1". Challenge display is driven by
 * storyboard Completed events, and the next-match panel by the newMatch timer firing
 * NewMatch_Tick.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System.Data;
using System.IO.Ports;
using System.Xml.Serialization;
using System.Net.Sockets;
using Newtonsoft.Json;
using System.Windows.Markup;
using System.Windows.Media.Effects;
using System.Windows.Media.Animation;

namespace BrivaTec
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Rebuilds the whole score display from FIGHT on every call, so callers can add, edit or
        /// remove points and just call it again. It needs at least two entries in FightersList.
        /// When there are points, it also needs CurrentRound between 1 and the number of rounds,
        /// because it reads RoundsList[CurrentRound - 1]. It always ends by sending "sc1".
        /// </summary>
        public void UpdateScore()
        {
            var bc = new BrushConverter();
            // Both colours are parsed from the same string, so they differ only in the alpha set
            // below; a string ColorConverter cannot parse throws here before any control is
            // touched.
            var colorFA = (Color)ColorConverter.ConvertFromString(FIGHT.FightersList[0].Color);
            var colorFA_alt = (Color)ColorConverter.ConvertFromString(FIGHT.FightersList[0].Color);
            // ScA is the float alpha: 1 gives the opaque top of the gradient and 0.5 the
            // half-transparent bottom, since angle 90 runs the brush vertically.
            colorFA.ScA = 1;
            colorFA_alt.ScA = 0.5f;
            var bgA = new LinearGradientBrush(colorFA, colorFA_alt, 90);
            // One brush instance is shared by every A-side control below, so all of them change
            // together when the method runs again.
            var txcA = (Brush)bc.ConvertFromString(FIGHT.FightersList[0].TextColor);
            grd_Ascore.Background = bgA;
            tbk_Ascore.Foreground = txcA;
            grd_alt_Ascore.Background = bgA;
            tbk_alt_Ascore.Foreground = txcA;
            sb.rct_nm_A.Fill = bgA;
            sb.blbl_Ascore.Background = bgA;
            sb.tbk_Ascore.Foreground = txcA;
            sb.rct_Aavantage.Fill = bgA;

            var colorFB = (Color)ColorConverter.ConvertFromString(FIGHT.FightersList[1].Color);
            var colorFB_alt = (Color)ColorConverter.ConvertFromString(FIGHT.FightersList[1].Color);
            colorFB.ScA = 1;
            colorFB_alt.ScA = 0.5f;
            var bgB = new LinearGradientBrush(colorFB, colorFB_alt, 90);
            var txcB = (Brush)bc.ConvertFromString(FIGHT.FightersList[1].TextColor);
            grd_Bscore.Background = bgB;
            tbk_Bscore.Foreground = txcB;
            grd_alt_Bscore.Background = bgB;
            tbk_alt_Bscore.Foreground = txcB;
            sb.rct_nm_B.Fill = bgB;
            sb.blbl_Bscore.Background = bgB;
            sb.tbk_Bscore.Foreground = txcB;
            sb.rct_Bavantage.Fill = bgB;

            // The alternate-layout buttons are recoloured on every call, even when AlternateUI is
            // off, so switching layouts needs no extra step.
            btn_alt_Aplus1.Background = bgA;
            btn_alt_Aplus1.Foreground = txcA;
            btn_alt_Aplus2.Background = bgA;
            btn_alt_Aplus2.Foreground = txcA;
            btn_alt_Aplus4.Background = bgA;
            btn_alt_Aplus4.Foreground = txcA;
            btn_alt_Aplus5.Background = bgA;
            btn_alt_Aplus5.Foreground = txcA;
            btn_alt_Achallenge.Background = bgA;
            btn_alt_Achallenge.Foreground = txcA;
            grd_alt_ChallengeArqst.Background = bgA;

            btn_alt_Bplus1.Background = bgB;
            btn_alt_Bplus1.Foreground = txcB;
            btn_alt_Bplus2.Background = bgB;
            btn_alt_Bplus2.Foreground = txcB;
            btn_alt_Bplus4.Background = bgB;
            btn_alt_Bplus4.Foreground = txcB;
            btn_alt_Bplus5.Background = bgB;
            btn_alt_Bplus5.Foreground = txcB;
            btn_alt_Bchallenge.Background = bgB;
            btn_alt_Bchallenge.Foreground = txcB;
            grd_alt_ChallengeBrqst.Background = bgB;

            // Totals are zeroed before the loop because they are summed fresh from the full point
            // list; without this each call would add onto the last result.
            FIGHT.Ascore = 0;
            FIGHT.Bscore = 0;
            // 0 means no scorer yet, 1 fighter A, 2 fighter B; after the ordered loop it holds
            // whoever scored the latest point.
            var lastScorer = 0;

            // Both panels are cleared because only one of them is refilled, chosen by AlternateUI,
            // and the other must not keep stale buttons.
            stp_points.Children.Clear();
            stp_alt_points.Children.Clear();

            // The points are sorted by ORDER so the buttons appear in scoring order and
            // lastScorer ends on the latest scorer.
            foreach (FightPoints fp in FIGHT.FightPointsList.OrderBy(f => f.ORDER))
            {
                Viewbox vbx = new Viewbox();
                // Each point gets a fresh Viewbox and Button. The old ones leave with the cleared
                // panels, so handlers are never attached twice to the same button.
                vbx.Name = "vbx_" + fp.ID.ToString();
                Button buttonPoints = new Button();
                // Only points with a positive ID get a name; Btn_MouseDoubleClick recovers the ID
                // by stripping "btn_" from this name.
                if (fp.ID > 0) buttonPoints.Name = "btn_" + fp.ID.ToString();
                buttonPoints.Margin = new Thickness(4, 1, 4, 1);
                buttonPoints.MinWidth = 15;
                TextBlock txtBlk = new TextBlock();
                txtBlk.Text = fp.Point.ToString();
                txtBlk.TextAlignment = TextAlignment.Center;
                buttonPoints.Content = txtBlk;
                buttonPoints.Click += new RoutedEventHandler(btn_Points_Click);
                buttonPoints.MouseRightButtonDown += btn_Points_MouseRightButtonDown;
                // A point whose FighterID matches neither fighter still gets a button, but it adds
                // to neither total and does not change lastScorer.
                if (fp.FighterID == FIGHT.FightersList[0].IDDB)
                {
                    buttonPoints.Foreground = txcA;
                    buttonPoints.Background = bgA;
                    FIGHT.Ascore += fp.Point;
                    lastScorer = 1;
                }
                else if (fp.FighterID == FIGHT.FightersList[1].IDDB)
                {
                    buttonPoints.Foreground = txcB;
                    buttonPoints.Background = bgB;
                    FIGHT.Bscore += fp.Point;
                    lastScorer = 2;
                }

                vbx.Child = buttonPoints;
                // Only points of the current round get a button, but the totals above include
                // every round. For example, A with a 2 in round 1 and a 1 in round 2 shows a
                // single "1" button in round 2 and a score of 3.
                if (fp.RoundID == FIGHT.RoundsList[FIGHT.CurrentRound - 1].IDDB)
                {
	                if(!Setups.Instance.AlternateUI) stp_points.Children.Add(vbx);
					else stp_alt_points.Children.Add(vbx);
				}
                // Runs after every point, including ones not shown, so the strip stays scrolled to
                // its newest button.
                scr_pts.ScrollToRightEnd();
            }
            // The tiebreak runs only on a non-zero tie; 0-0 falls through to the else branch and
            // clears any advantage.
            if (FIGHT.Ascore > 0 && FIGHT.Ascore == FIGHT.Bscore)
            {
                // Avantage is reset and then decided by a cascade over the whole fight: more 5s
                // wins, then more 4s, then 2s, then 1s, then fewer cautions, then the last scorer.
                // Each step runs only while Avantage is still 0. Points of any other value are
                // never counted.
                FIGHT.Avantage = 0;
                btn_avantage.Visibility = Visibility.Visible;
                btn_alt_avantage.Visibility = Visibility.Visible;
                var FAp5 = FIGHT.FightPointsList.Where(fpts => fpts.Point == 5 && fpts.FighterID == FIGHT.FightersList[0].IDDB);
                var FBp5 = FIGHT.FightPointsList.Where(fpts => fpts.Point == 5 && fpts.FighterID == FIGHT.FightersList[1].IDDB);
                var FAp4 = FIGHT.FightPointsList.Where(fpts => fpts.Point == 4 && fpts.FighterID == FIGHT.FightersList[0].IDDB);
                var FBp4 = FIGHT.FightPointsList.Where(fpts => fpts.Point == 4 && fpts.FighterID == FIGHT.FightersList[1].IDDB);
                var FAp2 = FIGHT.FightPointsList.Where(fpts => fpts.Point == 2 && fpts.FighterID == FIGHT.FightersList[0].IDDB);
                var FBp2 = FIGHT.FightPointsList.Where(fpts => fpts.Point == 2 && fpts.FighterID == FIGHT.FightersList[1].IDDB);
                var FAp1 = FIGHT.FightPointsList.Where(fpts => fpts.Point == 1 && fpts.FighterID == FIGHT.FightersList[0].IDDB);
                var FBp1 = FIGHT.FightPointsList.Where(fpts => fpts.Point == 1 && fpts.FighterID == FIGHT.FightersList[1].IDDB);

                int AnP5 = FAp5.Count();
                int BnP5 = FBp5.Count();
                int AnP4 = FAp4.Count();
                int BnP4 = FBp4.Count();
                int AnP2 = FAp2.Count();
                int BnP2 = FBp2.Count();
                int AnP1 = FAp1.Count();
                int BnP1 = FBp1.Count();

                // The outer test passes whenever either side has 5s, and the inner comparison
                // leaves Avantage at 0 when the counts are equal, so the next step is tried. For
                // example, A with one 4 and B with two 2s tie at 4-4; neither has a 5, so the 4s
                // step gives Avantage 1.
                if ((AnP5 > 0 || (BnP5 > 0 && AnP5 != BnP5)) && FIGHT.Avantage == 0)
                {
                    if (AnP5 > BnP5) FIGHT.Avantage = 1;
                    else if (BnP5 > AnP5) FIGHT.Avantage = 2;
                }
                if ((AnP4 > 0 || (BnP4 > 0 && AnP4 != BnP4)) && FIGHT.Avantage == 0)
                {
                    if (AnP4 > BnP4) FIGHT.Avantage = 1;
                    else if (BnP4 > AnP4) FIGHT.Avantage = 2;
                }
                if ((AnP2 > 0 || (BnP2 > 0 && AnP2 != BnP2)) && FIGHT.Avantage == 0)
                {
                    if (AnP2 > BnP2) FIGHT.Avantage = 1;
                    else if (BnP2 > AnP2) FIGHT.Avantage = 2;
                }
                if ((AnP1 > 0 || (BnP1 > 0 && AnP1 != BnP1)) && FIGHT.Avantage == 0)
                {
                    if (AnP1 > BnP1) FIGHT.Avantage = 1;
                    else if (BnP1 > AnP1) FIGHT.Avantage = 2;
                }
                // Cautions count against a fighter, so the mapping is inverted: Acautions 2 and
                // Bcautions 1 give Avantage 2.
                if ((FIGHT.Acautions > 0 || (FIGHT.Bcautions > 0 && FIGHT.Acautions != FIGHT.Bcautions)) && FIGHT.Avantage == 0)
                {
                    if (FIGHT.Acautions > FIGHT.Bcautions) FIGHT.Avantage = 2;
                    else if (FIGHT.Bcautions > FIGHT.Acautions) FIGHT.Avantage = 1;
                }
                // The last resort is whoever scored the latest point by ORDER, as tracked in the
                // loop.
                if (FIGHT.Avantage == 0) FIGHT.Avantage = lastScorer;
                // Every marker is hidden first and only the winner's is shown; if Avantage is
                // still 0, all stay hidden.
                grd_Aavantage.Visibility = Visibility.Hidden;
                grd_Bavantage.Visibility = Visibility.Hidden;
                grd_alt_Aavantage.Visibility = Visibility.Hidden;
                grd_alt_Bavantage.Visibility = Visibility.Hidden;
                sb.grd_Aavantage.Visibility = Visibility.Hidden;
                sb.grd_Bavantage.Visibility = Visibility.Hidden;
                switch (FIGHT.Avantage)
                {
                    case 1:
                        grd_Aavantage.Visibility = Visibility.Visible;
                        grd_alt_Aavantage.Visibility = Visibility.Visible;
                        sb.grd_Aavantage.Visibility = Visibility.Visible;
                        break;
                    case 2:
                        grd_Bavantage.Visibility = Visibility.Visible;
                        grd_alt_Bavantage.Visibility = Visibility.Visible;
                        sb.grd_Bavantage.Visibility = Visibility.Visible;
                        break;
                }

                // Sent on every tied recompute, even when the advantage did not change.
                UdpSend("avt");
            }
            else
            {
                // Without a tie the manual advantage buttons are hidden.
                btn_avantage.Visibility = Visibility.Hidden;
                btn_alt_avantage.Visibility = Visibility.Hidden;
                // "avt" is resent only when an advantage was actually cleared, so ordinary score
                // updates do not repeat it.
                if (FIGHT.Avantage != 0)
                {
                    FIGHT.Avantage = 0;
                    grd_Aavantage.Visibility = Visibility.Hidden;
                    grd_Bavantage.Visibility = Visibility.Hidden;
                    grd_alt_Aavantage.Visibility = Visibility.Hidden;
                    grd_alt_Bavantage.Visibility = Visibility.Hidden;
                    sb.grd_Aavantage.Visibility = Visibility.Hidden;
                    sb.grd_Bavantage.Visibility = Visibility.Hidden;
                    UdpSend("avt");
                }
            }

            // Score texts are written after the tiebreak, from the freshly summed totals, to every
            // score display at once.
            tbk_Ascore.Text = FIGHT.Ascore.ToString();
            tbk_alt_Ascore.Text = FIGHT.Ascore.ToString();
            sb.tbk_Ascore.Text = FIGHT.Ascore.ToString();
            inc.lbl_Ascore.Content = FIGHT.Ascore.ToString();
            tbk_Bscore.Text = FIGHT.Bscore.ToString();
            tbk_alt_Bscore.Text = FIGHT.Bscore.ToString();
            sb.tbk_Bscore.Text = FIGHT.Bscore.ToString();
            inc.lbl_Bscore.Content = FIGHT.Bscore.ToString();
            UdpSend("sc1");
        }

        /// <summary>
        /// The sender must be a button named "btn_&lt;ID&gt;" whose ID exists in FightPointsList;
        /// otherwise int.Parse throws, or FindIndex returns -1 and the indexer throws. ShowDialog
        /// blocks until PointDetail closes, and UpdateScore then picks up whatever it changed.
        /// </summary>
        private void Btn_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            Button btn = (Button)sender;
            PointDetail pointdtl = new PointDetail(FIGHT, FIGHT.FightPointsList[FIGHT.FightPointsList.FindIndex(f => f.ID == int.Parse(btn.Name.Replace("btn_", "")))]);
            pointdtl.Owner = this;
            pointdtl.ShowDialog();
            UpdateScore();
        }
             
        /// <summary>
        /// Thin public pass-through so other windows can change a point through this window; it
        /// does not redraw, so callers still need UpdateScore.
        /// </summary>
        public void UpdateFightPoint(FightPoints fp)
        {
            FIGHT.UpdateFightPoint(fp);
        }
        
        /// <summary>
        /// Opens EndOfMatch modally and acts only if it left VictoryID above -1; otherwise the
        /// current fight stays as it is. The next fight comes from the JSON stored in settings, or
        /// is null when that setting is empty. The progress storyboard and newMatch timer then
        /// delay the next-match panel until NewMatch_Tick.
        /// </summary>
        private void btn_endOfMatch_Click(object sender, RoutedEventArgs e)
        {
            EndOfMatch eom = new EndOfMatch(FIGHT);
            eom.Owner = this;
            eom.ShowDialog();
            if (FIGHT.VictoryID > -1)
            {
                EmptyUI();
                if (Properties.Settings.Default.Fight == "")
                {
                    FIGHT = null;
                }
                else
                {
                    FIGHT = JsonConvert.DeserializeObject<Fight>(Properties.Settings.Default.Fight);
                }                
                sbProgressBar.Begin();
                newMatch.Start();
            }
        }

        /// <summary>
        /// Stops its own timer first, so the panel is filled once per Start. With no next fight it
        /// only hides the preload button, but it still shows the next-match panel.
        /// </summary>
        private void NewMatch_Tick(object sender, EventArgs e)
        {
            newMatch.Stop();
            if (FIGHT == null) btn_preLoadMatch.Visibility = Visibility.Hidden;
            else
            {
                tbk_nm_sport.Text = FIGHT.Sport;
                tbk_nm_round.Text = FIGHT.Round;
                tbk_nm_Aname.Text = FIGHT.FightersList[0].DisplayName;
                tbk_nm_Ateam.Text = FIGHT.FightersList[0].TeamAlternateName;
                tbk_nm_Bname.Text = FIGHT.FightersList[1].DisplayName;
                tbk_nm_Bteam.Text = FIGHT.FightersList[1].TeamAlternateName;
                sb.tbk_nm_sport.Text = FIGHT.Sport;
                sb.tbk_nm_round.Text = FIGHT.Round;
                sb.tbk_nm_Aname.Text = FIGHT.FightersList[0].DisplayName;
                sb.tbk_nm_Ateam.Text = FIGHT.FightersList[0].TeamAlternateName;
                sb.tbk_nm_Bname.Text = FIGHT.FightersList[1].DisplayName;
                sb.tbk_nm_Bteam.Text = FIGHT.FightersList[1].TeamAlternateName;
                // The custom format keeps minutes, seconds and tenths, so 125.3 seconds shows as
                // "2:05.3"; whole hours are not shown.
                string timecode = FIGHT.Clock.ToString(@"m\:ss\.f");
                tbx_clock.Text = timecode;
                btn_preLoadMatch.Visibility = Visibility.Visible;
            }
            btn_MatchReady.Visibility = Visibility.Hidden;
            grd_nextMatch.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Switches rounds from either layout's buttons. Round 1 resets the stored clock only when
        /// no round has started yet (CurrentRound below 1), so going back from round 2 keeps the
        /// time. Round 2 stops timing and ends any running break. A button name matching neither
        /// case still clears the break flag and redraws.
        /// </summary>
        private void btn_round_Click(object sender, RoutedEventArgs e)
        {
            Button btnround = (Button)sender;
            switch (btnround.Name)
            {
                case "btn_round1":
                case "btn_alt_round1":
                    if (FIGHT.CurrentRound < 1) ClockMem = TimeSpan.Zero;
                    FIGHT.CurrentRound = 1;
                    break;
                case "btn_round2":
                case "btn_alt_round2":
                    FIGHT.CurrentRound = 2;
                    TimingAction("stop");
                    timerTiming.Stop();
                    if (FIGHT.BreakingTime) EndOfBreak();
                    // Raises the stored clock to at least (rounds - 1) * RoundsList[1].Duration
                    // seconds, so RoundsList must have two or more entries. For example, with 2
                    // rounds of Duration 300, any ClockMem of 300 s or less becomes exactly 300 s.
                    if(ClockMem.TotalSeconds <= (FIGHT.RoundsList.Count-1) * FIGHT.RoundsList[1].Duration) ClockMem = TimeSpan.FromSeconds((FIGHT.RoundsList.Count-1) * FIGHT.RoundsList[1].Duration);
                    break;
            }
            // Cleared after either round button, because EndOfBreak or the round choice has
            // already ended the break.
            FIGHT.BreakingTime = false;
            FIGHT.Clock = ClockMem;
            string timecode = FIGHT.Clock.ToString(@"m\:ss\.f");
            tbx_clock.Text = timecode;
            tbx_alt_clock.Text = timecode;
            // Drops the last two characters, the dot and tenths, so "2:05.3" becomes "2:05" on the
            // sb and inc clocks.
            timecode = timecode.Remove(timecode.Length - 2);
            sb.lbl_clock.Content = timecode;
            inc.lbl_clock.Content = timecode;

            // UpdateScore runs first so the point strip shows the new round's points; FillUI and
            // BKUP follow with the updated state.
            UpdateScore();
            FillUI();
            BKUP();
        }


        /// <summary>
        /// Starts break timing from zero: BreakingTime is set, ClockMem cleared, and dtClockMem
        /// records the start before timerTiming runs. Only the round 2 button is enabled, so the
        /// break ends through btn_round_Click, which calls EndOfBreak.
        /// </summary>
        private void btn_break_Click(object sender, RoutedEventArgs e)
        {
            btn_break.IsEnabled = false;
            btn_break.Visibility = Visibility.Hidden;
            btn_startStop.Content = "Stop";
            btn_alt_startStop.Content = ";";
            grd_mainUI.Background = Brushes.LightGray;
            FIGHT.BreakingTime = true;
            ClockMem = TimeSpan.Zero;
            dtClockMem = DateTime.Now;
            timerTiming.Start();
            btn_round2.IsEnabled = true;
            btn_round1.IsEnabled = false;
            // The sb score labels turn grey for the break; the next UpdateScore repaints them with
            // the fighter colours.
            sb.blbl_Ascore.Background = Brushes.DimGray;
            sb.blbl_Bscore.Background = Brushes.DimGray;
            btn_round1.Visibility = Visibility.Visible;
            // Vertical grey gradient from RGB 40 at the top to RGB 128 at the bottom, used for the
            // clock border during the break.
            LinearGradientBrush brushClk = new LinearGradientBrush(Color.FromArgb(255, 40, 40, 40), Color.FromArgb(255, 128, 128, 128), new Point(0.5, 0), new Point(0.5, 1));
            sb.brd_clock.BorderBrush = brushClk;
        }

        /// <summary>
        /// Starts a challenge for the side named by the sender. It colours the challenge panel in
        /// that fighter's colours, moves any shown activity or injury display out, plays the intro
        /// and sends "ch1" or "ch2". A name matching neither side leaves AorB at 0, so "ch0" is
        /// sent and the panel keeps its previous colours.
        /// </summary>
        private void btn_challenge_Click(object sender, RoutedEventArgs e)
        {
            int AorB = 0;
            FIGHT.ChallengeRunning = true;
            var bc = new BrushConverter();
            var colorFA = (Color)ColorConverter.ConvertFromString(FIGHT.FightersList[0].Color);
            var colorFA_alt = (Color)ColorConverter.ConvertFromString(FIGHT.FightersList[0].Color);
            colorFA.ScA = 1;
            colorFA_alt.ScA = 0.5f;
            var AbgC = new LinearGradientBrush(colorFA, colorFA_alt, 90);
            var AtxC = (Brush)bc.ConvertFromString(FIGHT.FightersList[0].TextColor);
            var colorFB = (Color)ColorConverter.ConvertFromString(FIGHT.FightersList[1].Color);
            var colorFB_alt = (Color)ColorConverter.ConvertFromString(FIGHT.FightersList[1].Color);
            colorFB.ScA = 1;
            colorFB_alt.ScA = 0.5f;
            var BbgC = new LinearGradientBrush(colorFB, colorFB_alt, 90);
            var BtxC = (Brush)bc.ConvertFromString(FIGHT.FightersList[1].TextColor);
            // Intro completion starts the blink, and the blink restarts itself while
            // ChallengeAnimationContinue is true. Both handlers are detached first, so each stays
            // attached once however many challenges are requested.
            sb.sbChallengeIN.Completed -= SbChallengeIN_Completed;
            sb.sbChallengeBlink.Completed -= SbChallengeBlink_Completed;
            sb.sbChallengeIN.Completed += SbChallengeIN_Completed;
            sb.sbChallengeBlink.Completed += SbChallengeBlink_Completed;

            Button btn = (Button)sender;
            switch (btn.Name)
            {
                case "btn_Achallenge":
                case "btn_alt_Achallenge":
                    AorB = 1;
                    sb.grd_challenge.Background = AbgC;
                    sb.lbl_challenge.Foreground = AtxC;
                    break;
                case "btn_Bchallenge":
                case "btn_alt_Bchallenge":
                    AorB = 2;
                    sb.grd_challenge.Background = BbgC;
                    sb.lbl_challenge.Foreground = BtxC;
                    break;
                default: break;
            }
            sb.lbl_challenge.Content = "CHALLENGE REQUESTED";
            FIGHT.ChallengeRunning = true;
            FIGHT.ChallengeAnimationContinue = true;
            // A side's out-storyboard starts only if that side's activity or injury display is
            // currently shown.
            if (FIGHT.AactivityShow || FIGHT.AinjuryShow) sb.sbAout.Begin();
            if (FIGHT.BactivityShow || FIGHT.BinjuryShow) sb.sbBout.Begin();
            sb.sbChallengeIN.Begin();
            // Sent before ShowDialog, because the dialog blocks this handler until it is closed.
            UdpSend("ch" + AorB, ";");
            Challenge challenge = new Challenge(FIGHT, AorB);
            challenge.Owner = this;
            challenge.ShowDialog();
        }

        /// <summary>
        /// Stops only the blink storyboard; ChallengeAnimationContinue is left as it is.
        /// </summary>
        public void StopChallengeBlink()
        {
            sb.sbChallengeBlink.Stop();
        }

        /// <summary>
        /// Same as btn_challenge_Click, but for the requested-challenge buttons, and it does not
        /// begin sbChallengeIN. The intro-then-blink chain therefore starts only if something else
        /// plays the intro.
        /// </summary>
        private void btn_challenge_requested_Click(object sender, RoutedEventArgs e)
        {
            int AorB = 0;
            var bc = new BrushConverter();
            var colorFA = (Color)ColorConverter.ConvertFromString(FIGHT.FightersList[0].Color);
            var colorFA_alt = (Color)ColorConverter.ConvertFromString(FIGHT.FightersList[0].Color);
            colorFA.ScA = 1;
            colorFA_alt.ScA = 0.5f;
            var AbgC = new LinearGradientBrush(colorFA, colorFA_alt, 90);
            var AtxC = (Brush)bc.ConvertFromString(FIGHT.FightersList[0].TextColor);
            var colorFB = (Color)ColorConverter.ConvertFromString(FIGHT.FightersList[1].Color);
            var colorFB_alt = (Color)ColorConverter.ConvertFromString(FIGHT.FightersList[1].Color);
            colorFB.ScA = 1;
            colorFB_alt.ScA = 0.5f;
            var BbgC = new LinearGradientBrush(colorFB, colorFB_alt, 90);
            var BtxC = (Brush)bc.ConvertFromString(FIGHT.FightersList[1].TextColor);
            sb.sbChallengeIN.Completed -= SbChallengeIN_Completed;
            sb.sbChallengeBlink.Completed -= SbChallengeBlink_Completed;
            sb.sbChallengeIN.Completed += SbChallengeIN_Completed;
            sb.sbChallengeBlink.Completed += SbChallengeBlink_Completed;

            Button btn = (Button)sender;
            switch (btn.Name)
            {
                case "btn_AchallengeRequested":
                case "btn_alt_AchallengeRequested":
                    AorB = 1;
                    sb.grd_challenge.Background = AbgC;
                    sb.lbl_challenge.Foreground = AtxC;
                    break;
                case "btn_BchallengeRequested":
                case "btn_alt_BchallengeRequested":
                    AorB = 2;
                    sb.grd_challenge.Background = BbgC;
                    sb.lbl_challenge.Foreground = BtxC;
                    break;
                default: break;
            }
            sb.lbl_challenge.Content = "CHALLENGE REQUESTED";
            FIGHT.ChallengeRunning = true;
            FIGHT.ChallengeAnimationContinue = true;
            if (FIGHT.AactivityShow || FIGHT.AinjuryShow) sb.sbAout.Begin();
            if (FIGHT.BactivityShow || FIGHT.BinjuryShow) sb.sbBout.Begin();
            UdpSend("ch" + AorB, ";");
            Challenge challenge = new Challenge(FIGHT, AorB);
            challenge.Owner = this;
            challenge.ShowDialog();
        }

        /// <summary>
        /// Stop before Begin makes the blink restart from its first frame, even if an earlier blink
        /// was still running.
        /// </summary>
        private void SbChallengeIN_Completed(object sender, EventArgs e)
        {
            sb.sbChallengeIN.Stop();
            sb.sbChallengeBlink.Stop();
            sb.sbChallengeBlink.Begin();
        }

        /// <summary>
        /// Each finished blink starts the next one, so the blinking continues until
        /// ChallengeAnimationContinue turns false.
        /// </summary>
        private void SbChallengeBlink_Completed(object sender, EventArgs e)
        {
            if (FIGHT.ChallengeAnimationContinue) sb.sbChallengeBlink.Begin();
        }

        /// <summary>
        /// Runs when the challenge out-animation ends: the intro storyboard is stopped, the
        /// challenge is marked as no longer running, and the activity/injury displays are refreshed
        /// with no button name.
        /// </summary>
        public void SbChallengeOUT_Completed(object sender, EventArgs e)
        {
            sb.sbChallengeIN.Stop();
            FIGHT.ChallengeRunning = false;
            UpdateActivityInjury(null);
        }


        /// <summary>
        /// Dispatches the activity and injury buttons of both layouts by name. Activity show/hide
        /// toggles both Show and Showed, so Showed remembers the choice for when an injury display
        /// is hidden. Injury show/hide branches on the button's current label, so those literal
        /// strings must match the button content. Every case ends with
        /// UpdateActivityInjury(btn.Name).
        /// </summary>
        private void btn_ActivityInjury_Click(object sender, RoutedEventArgs e)
        {
            Button btn = (Button)sender;
            switch (btn.Name)
            {
                case "btn_AactivityShowHide":
                case "btn_alt_Aactivity":
                    FIGHT.AactivityShow = !FIGHT.AactivityShow;
                    FIGHT.AactivityShowed = !FIGHT.AactivityShowed;
                    break;
                case "btn_AactivityReset":
                case "btn_alt_AactivityReset":
                    // The reset clears the shown time, the stored time and AactPlayed together,
                    // and restarts the DateTime reference at now.
                    FIGHT.Aactivity = TimeSpan.Zero;
                    AactivityMem = TimeSpan.Zero;
                    dtAactivityMem = DateTime.Now;
                    AactPlayed = false;
                    break;
                case "btn_AinjuryShowHide":
                    FIGHT.AinjuryShow = !FIGHT.AinjuryShow;
                    if ((string)btn_AinjuryShowHide.Content == "Show")
                    {
                        // An injury timer that is already running is left alone; otherwise it
                        // resumes from the stored AinjuryMem, with dtAinjuryMem as the new start
                        // reference.
                        if (timerAinjury.IsEnabled) { }
                        else
                        {
                            dtAinjuryMem = DateTime.Now;
                            FIGHT.Ainjury = AinjuryMem;
                            timerAinjury.Start();
                        }
                        UdpSend("ij1", ";start");
                    }
                    else
                    {
                        // On hide, the elapsed time is saved to AinjuryMem so the next show
                        // resumes from it, and A's activity visibility returns to the remembered
                        // Showed value.
                        timerAinjury.Stop();
                        AinjuryMem = FIGHT.Ainjury;
                        FIGHT.AactivityShow = FIGHT.AactivityShowed;
                        UdpSend("ij1", ";stop");
                    }
                    break;
                case "btn_AinjuryStartStop":
                    // Zeroes the injury time and its reference exactly as the reset case below
                    // does; it neither starts nor stops timerAinjury.
                    FIGHT.Ainjury = TimeSpan.Zero;
                    AinjuryMem = TimeSpan.Zero;
                    dtAinjuryMem = DateTime.Now;
                    break;
                case "btn_AinjuryReset":
                case "btn_alt_AinjuryReset":
                    FIGHT.Ainjury = TimeSpan.Zero;
                    AinjuryMem = TimeSpan.Zero;
                    dtAinjuryMem = DateTime.Now;
                    break;
                case "btn_alt_Ainjury":
                    FIGHT.AinjuryShow = !FIGHT.AinjuryShow;
                    // Same show/hide logic as btn_AinjuryShowHide, but it tests the alternate
                    // button's own label text.
                    if ((string)btn_alt_Ainjury.Content == "BLEEDING TIME")
                    {
                        if (timerAinjury.IsEnabled) { }
                        else
                        {
                            dtAinjuryMem = DateTime.Now;
                            FIGHT.Ainjury = AinjuryMem;
                            timerAinjury.Start();
                        }
                        UdpSend("ij1", ";start");
                    }
                    else
                    {
                        timerAinjury.Stop();
                        AinjuryMem = FIGHT.Ainjury;
                        FIGHT.AactivityShow = FIGHT.AactivityShowed;
                        UdpSend("ij1", ";stop");
                    }
                    break;
                case "btn_BactivityShowHide":
				case "btn_alt_Bactivity":
                    FIGHT.BactivityShow = !FIGHT.BactivityShow;
                    FIGHT.BactivityShowed = !FIGHT.BactivityShowed;
                    break;
                case "btn_BactivityReset":
                case "btn_alt_BactivityReset":
                    // B-side mirror of the A cases above, with "ij2" instead of "ij1".
                    FIGHT.Bactivity = TimeSpan.Zero;
                    BactivityMem = TimeSpan.Zero;
                    dtBactivityMem = DateTime.Now;
                    BactPlayed = false;
                    break;
                case "btn_BinjuryShowHide":
                    FIGHT.BinjuryShow = !FIGHT.BinjuryShow;
                    if ((string)btn_BinjuryShowHide.Content == "Show")
                    {
                        if (timerBinjury.IsEnabled) { }
                        else
                        {
                            dtBinjuryMem = DateTime.Now;
                            FIGHT.Binjury = BinjuryMem;
                            timerBinjury.Start();
                        }
                        UdpSend("ij2", ";start");
                    }
                    else
                    {
                        timerBinjury.Stop();
                        BinjuryMem = FIGHT.Binjury;
                        FIGHT.BactivityShow = FIGHT.BactivityShowed;
                        UdpSend("ij2", ";stop");
                    }
                    break;
                case "btn_BinjuryStartStop":
                    FIGHT.Binjury = TimeSpan.Zero;
                    BinjuryMem = TimeSpan.Zero;
                    dtBinjuryMem = DateTime.Now;
                    break;
                case "btn_BinjuryReset":
                case "btn_alt_BinjuryReset":
                    FIGHT.Binjury = TimeSpan.Zero;
                    BinjuryMem = TimeSpan.Zero;
                    dtBinjuryMem = DateTime.Now;
                    break;
                case "btn_alt_Binjury":
                    FIGHT.BinjuryShow = !FIGHT.BinjuryShow;
                    if ((string)btn_alt_Binjury.Content == "BLEEDING TIME")
                    {
                        if (timerBinjury.IsEnabled) { }
                        else
                        {
                            dtBinjuryMem = DateTime.Now;
                            FIGHT.Binjury = BinjuryMem;
                            timerBinjury.Start();
                        }
                        UdpSend("ij2", ";start");
                    }
                    else
                    {
                        timerBinjury.Stop();
                        BinjuryMem = FIGHT.Binjury;
                        FIGHT.BactivityShow = FIGHT.BactivityShowed;
                        UdpSend("ij2", ";stop");
                    }
                    break;
			}
            // Receives the clicked button's name, so the refresh can reflect which control
            // changed.
            UpdateActivityInjury(btn.Name);
        }
    
        /// <summary>
        /// Uses Show rather than ShowDialog, so the main window stays usable while About is open;
        /// Owner keeps About above this window.
        /// </summary>
        private void About_Click(object sender, RoutedEventArgs e)
        {
            About about = new About();
            about.Owner = this;
            about.Show();
        }
    }
}
