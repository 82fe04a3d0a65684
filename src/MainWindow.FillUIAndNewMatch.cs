/*
 * Prepares the operator control panels and every display for a fight, working on the main and
 * alternate controllers, the scoreboard window `sb` and the incrustation window `inc`.
 * InitNewMatch hides the controls with EmptyUI and loads `FIGHT` and `FIGHTS` from saved settings.
 * It then copies the fight's details to every display, resets the winner display and sends UDP
 * notices. When the fight has a future expected start time, a 0.1-second countdown timer keeps the
 * controls hidden and calls FillUI once that time passes, which reveals the controls the fight's
 * options allow. The remaining click handlers show, hide, maximize or toggle parts of the two
 * display windows.
 */
using Newtonsoft.Json;
using System;
using System.IO.Ports;
using System.Net.Sockets;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace BrivaTec
{
    public partial class MainWindow : Window
    {
        #region BRIVATEC FUNCTIONS
        #region FillUI
        /// <summary>
        /// Makes the control panels visible and sets the round buttons from `FIGHT.CurrentRound`.
        /// The current round's button is disabled and the other is enabled. The break button shows
        /// in round 1 and is hidden in round 2. Apart from `btn_force` and the round-2 break
        /// buttons, it only shows controls and never hides them, so optional groups left hidden by
        /// EmptyUI stay hidden when their option is off.
        /// </summary>
        private void FillUI() /* Affiche la barre de commandes */
        {
            // Only rounds 1 and 2 are handled; any other value, such as 3, leaves every round and
            // break button with the enabled state and visibility it already had.
            switch (FIGHT.CurrentRound)
            {
                case 1: // round 1
                    btn_round1.IsEnabled = false;
                    btn_round2.IsEnabled = true;
                    btn_break.IsEnabled = true;
                    btn_break.Visibility = Visibility.Visible;
                    // alternate scoreboard
                    btn_alt_round1.IsEnabled = false;
                    btn_alt_round2.IsEnabled = true;
                    btn_alt_break.IsEnabled = true;
                    btn_alt_break.Visibility = Visibility.Visible;
                    break;
                case 2: // round 2
                    btn_round1.IsEnabled = true;
                    btn_round2.IsEnabled = false;
                    btn_break.IsEnabled = true;
                    // In round 2 the break button stays enabled but is hidden, so it cannot be
                    // clicked until round 1 is selected again.
                    btn_break.Visibility = Visibility.Hidden;
                    // alternate scoreboard
                    btn_alt_round1.IsEnabled = true;
                    btn_alt_round2.IsEnabled = false;
                    btn_alt_break.IsEnabled = true;
                    btn_alt_break.Visibility = Visibility.Hidden;
                    break;
            }
            btn_round1.Visibility = Visibility.Visible;
            btn_round2.Visibility = Visibility.Visible;
            btn_endOfMatch.Visibility = Visibility.Visible;
            // `btn_force` is shown by the countdown tick while a start time is pending; hiding it
            // here means it disappears once the countdown ends and the panel is filled.
            btn_force.Visibility = Visibility.Hidden;
            btn_Achallenge.Visibility = Visibility.Visible;
            btn_Aplus1.Visibility = Visibility.Visible;
            btn_Aplus2.Visibility = Visibility.Visible;
            btn_Aplus4.Visibility = Visibility.Visible;
            btn_Aplus5.Visibility = Visibility.Visible;
            tbx_Aname.Visibility = Visibility.Visible;
            tbk_Ascore.Visibility = Visibility.Visible;
            tbx_Ateam.Visibility = Visibility.Visible;
            btn_Bchallenge.Visibility = Visibility.Visible;
            btn_Bplus1.Visibility = Visibility.Visible;
            btn_Bplus2.Visibility = Visibility.Visible;
            btn_Bplus4.Visibility = Visibility.Visible;
            btn_Bplus5.Visibility = Visibility.Visible;
            tbx_Bname.Visibility = Visibility.Visible;
            tbk_Bscore.Visibility = Visibility.Visible;
            tbx_Bteam.Visibility = Visibility.Visible;
            tbx_fightNumber.Visibility = Visibility.Visible;
            tbx_sport.Visibility = Visibility.Visible;
            tbx_round.Visibility = Visibility.Visible;
            /* Controlleur du scoreboard principal */
            btn_clockMinus.Visibility = Visibility.Visible;
            btn_clockPlus.Visibility = Visibility.Visible;
            tbx_clock.Visibility = Visibility.Visible;
            btn_clockSettings.Visibility = Visibility.Visible;
            btn_startStop.Visibility = Visibility.Visible;
            grd_Ascore.Visibility = Visibility.Visible;
            grd_Bscore.Visibility = Visibility.Visible;
            stp_points.Visibility = Visibility.Visible;
            // Caution controls for both fighters, including the alternate scoreboard ellipses, are
            // revealed only when the fight uses cautions.
            if (FIGHT.Cautions == true)
            {
                btn_ActnPlus.Visibility = Visibility.Visible;
                btn_ActnMinus.Visibility = Visibility.Visible;
                elp_Actn1.Visibility = Visibility.Visible;
                elp_Actn2.Visibility = Visibility.Visible;
                elp_Actn3.Visibility = Visibility.Visible;
                elp_alt_Actn1.Visibility = Visibility.Visible;
                elp_alt_Actn2.Visibility = Visibility.Visible;
                elp_alt_Actn3.Visibility = Visibility.Visible;
                btn_BctnPlus.Visibility = Visibility.Visible;
                btn_BctnMinus.Visibility = Visibility.Visible;
                elp_Bctn1.Visibility = Visibility.Visible;
                elp_Bctn2.Visibility = Visibility.Visible;
                elp_Bctn3.Visibility = Visibility.Visible;
                elp_alt_Bctn1.Visibility = Visibility.Visible;
                elp_alt_Bctn2.Visibility = Visibility.Visible;
                elp_alt_Bctn3.Visibility = Visibility.Visible;
            }
            // Warning controls have no alternate-scoreboard counterparts in this block; only the
            // main panel's buttons and rectangles are revealed.
            if (FIGHT.Warnings == true)
            {
                btn_AwngPlus.Visibility = Visibility.Visible;
                btn_AwngMinus.Visibility = Visibility.Visible;
                rct_Awng1.Visibility = Visibility.Visible;
                rct_Awng2.Visibility = Visibility.Visible;
                btn_BwngPlus.Visibility = Visibility.Visible;
                btn_BwngMinus.Visibility = Visibility.Visible;
                rct_Bwng1.Visibility = Visibility.Visible;
                rct_Bwng2.Visibility = Visibility.Visible;
            }
            // Activity-time controls for A and B on both controllers appear only when the fight
            // enables activity time.
            if (FIGHT.ActivityTime == true)
            {
                btn_AactivityShowHide.Visibility = Visibility.Visible;
                btn_AactivityReset.Visibility = Visibility.Visible;
                btn_AactivityMinus.Visibility = Visibility.Visible;
                btn_AactivityPlus.Visibility = Visibility.Visible;
                tbk_Aactivity.Visibility = Visibility.Visible;
                tbx_Aactivity.Visibility = Visibility.Visible;
                // alternate scoreboard
                btn_alt_Aactivity.Visibility = Visibility.Visible;
                btn_alt_AactivityReset.Visibility = Visibility.Visible;
                tbx_alt_Aactivity.Visibility = Visibility.Visible;
                // B
                btn_BactivityShowHide.Visibility = Visibility.Visible;
                btn_BactivityReset.Visibility = Visibility.Visible;
                btn_BactivityMinus.Visibility = Visibility.Visible;
                btn_BactivityPlus.Visibility = Visibility.Visible;
                tbk_Bactivity.Visibility = Visibility.Visible;
                tbx_Bactivity.Visibility = Visibility.Visible;
                // alternate scoreboard
                btn_alt_Bactivity.Visibility = Visibility.Visible;
                btn_alt_BactivityReset.Visibility = Visibility.Visible;
                tbx_alt_Bactivity.Visibility = Visibility.Visible;
            }
            // Injury controls are enabled by duration rather than by a flag: any value above zero
            // shows them, while zero or a negative value keeps them hidden.
            if (FIGHT.InjuryTimeDuration > 0)
            {
                btn_AinjuryShowHide.Visibility = Visibility.Visible;
                btn_AinjuryReset.Visibility = Visibility.Visible;
                tbk_Ainjury.Visibility = Visibility.Visible;
                tbx_Ainjury.Visibility = Visibility.Visible;
                // alternate scoreboard
                btn_alt_Ainjury.Visibility = Visibility.Visible;
                btn_alt_AinjuryReset.Visibility = Visibility.Visible;
                tbx_alt_Ainjury.Visibility = Visibility.Visible;
                // A
                btn_AinjuryMinus.Visibility = Visibility.Visible;
                btn_AinjuryPlus.Visibility = Visibility.Visible;
                // B
                btn_BinjuryShowHide.Visibility = Visibility.Visible;
                btn_BinjuryReset.Visibility = Visibility.Visible;
                tbk_Binjury.Visibility = Visibility.Visible;
                tbx_Binjury.Visibility = Visibility.Visible;
                // alternate scoreboard
                btn_alt_Binjury.Visibility = Visibility.Visible;
                btn_alt_BinjuryReset.Visibility = Visibility.Visible;
                tbx_alt_Binjury.Visibility = Visibility.Visible;
                // B
                btn_BinjuryMinus.Visibility = Visibility.Visible;
                btn_BinjuryPlus.Visibility = Visibility.Visible;
            }

            /* Controlleur du scoreboard secondaire */
            svg_alt_Ateam.Visibility = Visibility.Visible;
            svg_alt_Bteam.Visibility = Visibility.Visible;
            btn_alt_round1.Visibility = Visibility.Visible;
            btn_alt_round2.Visibility = Visibility.Visible;
            btn_alt_endOfMatch.Visibility = Visibility.Visible;
            btn_alt_Achallenge.Visibility = Visibility.Visible;
            btn_alt_Aplus1.Visibility = Visibility.Visible;
            btn_alt_Aplus2.Visibility = Visibility.Visible;
            btn_alt_Aplus4.Visibility = Visibility.Visible;
            btn_alt_Aplus5.Visibility = Visibility.Visible;
            tbx_alt_Aname.Visibility = Visibility.Visible;
            tbk_alt_Ascore.Visibility = Visibility.Visible;
            tbx_alt_Ateam.Visibility = Visibility.Visible;
            btn_alt_Bchallenge.Visibility = Visibility.Visible;
            btn_alt_Bplus1.Visibility = Visibility.Visible;
            btn_alt_Bplus2.Visibility = Visibility.Visible;
            btn_alt_Bplus4.Visibility = Visibility.Visible;
            btn_alt_Bplus5.Visibility = Visibility.Visible;
            tbx_alt_Bname.Visibility = Visibility.Visible;
            tbk_alt_Bscore.Visibility = Visibility.Visible;
            tbx_alt_Bteam.Visibility = Visibility.Visible;
            tbx_alt_fightNumber.Visibility = Visibility.Visible;
            tbx_alt_sport.Visibility = Visibility.Visible;
            tbx_alt_round.Visibility = Visibility.Visible;
            tbx_alt_clock.Visibility = Visibility.Visible;
            btn_alt_clockSettings.Visibility = Visibility.Visible;
            btn_alt_startStop.Visibility = Visibility.Visible;
            grd_alt_Ascore.Visibility = Visibility.Visible;
            grd_alt_Bscore.Visibility = Visibility.Visible;
            stp_alt_points.Visibility = Visibility.Visible;
            svg_alt_Ateam.Visibility = Visibility.Visible;
            svg_alt_Bteam.Visibility = Visibility.Visible;
            rct_alt_Actn.Visibility = Visibility.Visible;
            rct_alt_Bctn.Visibility = Visibility.Visible;
            // WPF clamps opacity to the 0 to 1 range, so 100 renders the clock background fully
            // opaque.
            sb.grd_clockBackground.Opacity = 100;
        }
        #endregion FillUI

        #region InitNewMatch
        /// <summary>
        /// Loads the current fight and pushes it to every display. `Load` is false for the whole
        /// body and becomes true only at the end, so code that checks it can tell that a load is in
        /// progress. Controls are revealed here only through the countdown path; when there is no
        /// countdown, the panels stay as EmptyUI left them.
        /// </summary>
        public void InitNewMatch() // permet de passer à la fiche suivante ou de réafficher la même fiche
        {
            Load = false;
            /* Load initial */
            EmptyUI();
            // A default `Fight` is used when the saved Fight setting is empty; otherwise the
            // setting's JSON replaces it.
            FIGHT = new Fight();
            if (Properties.Settings.Default.Fight != "")
                FIGHT = JsonConvert.DeserializeObject<Fight>(Properties.Settings.Default.Fight);
            // `FIGHTS` is deserialized unconditionally from the Fights setting, and as a single
            // `Fight` object rather than a collection.
            FIGHTS = JsonConvert.DeserializeObject<Fight>(Properties.Settings.Default.Fights);
            // Both activity-played flags are cleared for the new fight.
            AactPlayed = false;
            BactPlayed = false;
            // Stores the starting clock, break, activity and injury values of this fight in the
            // *Mem fields.
            ClockMem = FIGHT.Clock;
            BreakMem = FIGHT.Break;
            AactivityMem = FIGHT.Aactivity;
            AinjuryMem = FIGHT.Ainjury;
            BactivityMem = FIGHT.Bactivity;
            BinjuryMem = FIGHT.Binjury;
            // The same clock text is written to both controllers.
            String temp = GetClock();
            // main scoreboard
            tbx_clock.Text = temp;
            // alternate scoreboard
            tbx_alt_clock.Text = temp;
            // LEDs scorebourd
            temp = temp.Remove(temp.Length - 2);
            sb.lbl_clock.Content = temp;

            // fight number
            // main scoreboard
            tbx_fightNumber.Text = FIGHT.FightNumber.ToString();
            // alternate scoreboard
            tbx_alt_fightNumber.Text = FIGHT.FightNumber.ToString();
            // LEDs scoreboard
            sb.lbl_fightNumber.Content = FIGHT.FightNumber;
            // event's sheet scoreboard
            sb.lbl_nm_fightNumber.Content = FIGHT.FightNumber;
            // incrustation
            inc.lbl_fightNumber.Content = FIGHT.FightNumber;

            // sport
            // main scoreboard
            tbx_sport.Text = FIGHT.Sport;
            // alternate scoreboard
            tbx_alt_sport.Text = FIGHT.Sport;
            // LEDs scoreboard
            sb.lbl_sport.Content = FIGHT.Sport;
            // event's sheet scoreboard
            tbk_nm_sport.Text = FIGHT.Sport;
            // The event-sheet sport text is set both on this window's `tbk_nm_sport` and on the
            // scoreboard window's copy.
            sb.tbk_nm_sport.Text = FIGHT.Sport;
            // incrustation
            inc.lbl_sport.Content = FIGHT.Sport;

            // round
            // main scoreboard
            tbx_round.Text = FIGHT.Round;
            // alternate scoreboard
            tbx_alt_round.Text = FIGHT.Round;
            // LEDs scoreboard
            sb.lbl_round.Content = FIGHT.Round;
            // event's sheet scoreboard
            tbk_nm_round.Text = FIGHT.Round;
            // As with the sport, the round text goes to the event sheet on both windows.
            sb.tbk_nm_round.Text = FIGHT.Round;
            // incrustation
            inc.lbl_round.Content = FIGHT.Round;

            // fighter A
            // main scoreboard
            tbx_Aname.Text = FIGHT.FightersList[0].DisplayName;
            // alternate scoreboard
            tbx_alt_Aname.Text = FIGHT.FightersList[0].DisplayName;
            // LEDs scoreboard
            sb.tbk_Aname.Text = FIGHT.FightersList[0].DisplayName;
            // event's sheet scorboard
            tbk_nm_Aname.Text = FIGHT.FightersList[0].DisplayName;
            sb.tbk_nm_Aname.Text = FIGHT.FightersList[0].DisplayName;


            // fighter B
            // main scoreboard
            tbx_Bname.Text = FIGHT.FightersList[1].DisplayName;
            // alternate scoreboard
            tbx_alt_Bname.Text = FIGHT.FightersList[1].DisplayName;
            // LEDs scoreboard
            sb.tbk_Bname.Text = FIGHT.FightersList[1].DisplayName;
            // event's sheet scorboard
            tbk_nm_Bname.Text = FIGHT.FightersList[1].DisplayName;
            sb.tbk_nm_Bname.Text = FIGHT.FightersList[1].DisplayName;

            // teams
            // main scoreboard A
            tbx_Ateam.Text = FIGHT.FightersList[0].TeamAlternateName;
            // alternate scorebpoard A
            tbx_alt_Ateam.Text = FIGHT.FightersList[0].TeamAlternateName;
            // LEDs scoreboard
            sb.lbl_Ateam.Content = FIGHT.FightersList[0].TeamAlternateName;
            // event's sheet scorboard
            tbk_nm_Ateam.Text = FIGHT.FightersList[0].TeamAlternateName;
            sb.tbk_nm_Ateam.Text = FIGHT.FightersList[0].TeamAlternateName;

            // main scoreboard B
            tbx_Bteam.Text = FIGHT.FightersList[1].TeamAlternateName;
            // alternate scorebpoard B
            tbx_alt_Bteam.Text = FIGHT.FightersList[1].TeamAlternateName;
            // LEDs scoreboard
            sb.lbl_Bteam.Content = FIGHT.FightersList[1].TeamAlternateName;
            // event's sheet scorboard
            tbk_nm_Bteam.Text = FIGHT.FightersList[1].TeamAlternateName;
            sb.tbk_nm_Bteam.Text = FIGHT.FightersList[1].TeamAlternateName;

            // Flags are chosen from the lowercased team text just written to the text boxes, with
            // 1 for side A and 2 for side B. The main and alternate boxes hold the same text, and
            // each pair is loaded separately.
            LoadFlags(1, tbx_Ateam.Text.ToLower());
            LoadFlags(2, tbx_Bteam.Text.ToLower());
            LoadFlags(1, tbx_alt_Ateam.Text.ToLower());
            LoadFlags(2, tbx_alt_Bteam.Text.ToLower());


            /* Load timers and countdowns */
            sb.sbWINin.Stop();
            sb.grd_clockBackground.Opacity = 100;
            sb.grd_winnerBackground.Visibility = Visibility.Hidden;
            sb.grd_winner.Visibility = Visibility.Hidden;
            sb.blbl_Ascore.Visibility = Visibility.Visible;
            sb.tbk_Ascore.Visibility = Visibility.Visible;
            sb.blbl_Bscore.Visibility = Visibility.Visible;
            sb.tbk_Bscore.Visibility = Visibility.Visible;
            // The injury timers of both fighters are stopped, so no injury countdown carries over
            // into the new fight.
            timerAinjury.Stop();
            timerBinjury.Stop();
            // A countdown is shown only when a start time was set, meaning it differs from
            // `DateTime.MinValue`, and that time is still in the future; a past start time goes
            // straight to the else branch.
            if (FIGHT.ExpectedStartTime != DateTime.MinValue && FIGHT.ExpectedStartTime > DateTime.Now)
            {
                TimeSpan ts = FIGHT.ExpectedStartTime - DateTime.Now;
                // The "mm\:ss" format drops hours; for example, 1 h 05 min 30 s shows as "05:30".
                sb.lbl_cdownClock.Content = ts.ToString("mm\\:ss");
                sb.grd_cdownClock.Visibility = Visibility.Visible;
                sb.grd_cdownTitle.Visibility = Visibility.Visible;
                // The timer is a local variable that the tick lambda captures, so the lambda can
                // stop it itself. Background priority keeps the timer from delaying UI rendering.
                DispatcherTimer timer = new DispatcherTimer(DispatcherPriority.Background) { Interval = TimeSpan.FromSeconds(0.1) };
                timer.IsEnabled = true;
                timer.Tick += (s, e) =>
                {
                    if (FIGHT.ExpectedStartTime >= DateTime.Now)
                    {
                        TimeSpan ts2 = FIGHT.ExpectedStartTime - DateTime.Now;
                        // `btn_force` is made visible on every tick while the start time is still
                        // ahead.
                        btn_force.Visibility = Visibility.Visible;
                        // Ticks come every 0.1 s, but the label, event-sheet text and "esd" UDP
                        // notice are refreshed only when the displayed mm:ss text changes, roughly
                        // once every ten ticks.
                        if (((string)sb.lbl_cdownClock.Content) != ts2.ToString("mm\\:ss"))
                        {
                            sb.lbl_cdownClock.Content = ts2.ToString("mm\\:ss");
                            sb.tbk_nm_starts.Text = "NEXT MATCH STARTS IN " + ts2.ToString("mm\\:ss");
                            // While counting down, the event sheet replaces the round and sport
                            // with the "NEXT MATCH STARTS IN" line.
                            sb.tbk_nm_round.Visibility = Visibility.Hidden;
                            sb.tbk_nm_sport.Visibility = Visibility.Hidden;
                            sb.tbk_nm_starts.Visibility = Visibility.Visible;
                            UdpSend("esd", null, null);
                        }
                    }
                    else
                    {
                        // Once the start time has passed, the controls are revealed, the countdown
                        // grids are hidden, "esd" is sent with "StopEnd", and the timer stops, so
                        // this branch runs once.
                        FillUI();
                        sb.grd_cdownClock.Visibility = Visibility.Hidden;
                        sb.grd_cdownTitle.Visibility = Visibility.Hidden;
                        UdpSend("esd", "StopEnd", null);
                        timer.Stop();
                    }
                };
                // This runs before the timer's first tick, so the controls remain hidden for the
                // whole countdown and appear only when the tick branch calls FillUI.
                EmptyUI();
            }
            else
                UdpSend("mch", null, null);
            // The clock, "wt1" and "ref" notices are sent on both paths.
            UdpSend("clk", null, null);
            UdpSend("wt1", null, null);
            UdpSend("ref", null, null);

            // update interfaces
            UpdateScore();
            UpdateWarnings();
            UpdateCautions();
            UpdateActivityInjury(null);
            UpdateDemo();

            // load is finished
            Load = true;
        }
        #endregion InitNewMatch
        #region INFOS AFFICHAGE
        /// <summary>
        /// Delegates to ShowScoreBoard.
        /// </summary>
        private void Show_ScoreBoard_Click(object sender, RoutedEventArgs e)
        {
            ShowScoreBoard();
        }

        private void Hide_ScoreBoard_Click(object sender, RoutedEventArgs e)
        {
            // The shared setting is cleared before hiding the window, so the scoreboard's shown
            // state stays in step with what is displayed.
            Setups.Instance.ScoreBoardShow = false;
            sb.Hide();
        }

        /// <summary>
        /// The toggle is decided by the background grid alone; the clock and logo grids are always
        /// set to the same visibility as the background.
        /// </summary>
        private void Logo_Fullscreen_Click(object sender, RoutedEventArgs e)
        {
            if (sb.grd_fullScreenBackGround.Visibility == Visibility.Visible)
            {
                sb.grd_fullScreenBackGround.Visibility = Visibility.Hidden;
                sb.grd_fullScreenClock.Visibility = Visibility.Hidden;
                sb.grd_fullScreenLogo.Visibility = Visibility.Hidden;
            }
            else
            {
                sb.grd_fullScreenBackGround.Visibility = Visibility.Visible;
                sb.grd_fullScreenClock.Visibility = Visibility.Visible;
                sb.grd_fullScreenLogo.Visibility = Visibility.Visible;
            }
        }

        private void Maximize_ScoreBoard_Click(object sender, RoutedEventArgs e)
        {
            // Only maximizes the window; it does not change which grids are shown.
            sb.WindowState = WindowState.Maximized;
        }

        private void Show_Incrustation_Click(object sender, RoutedEventArgs e)
        {
            // The incrustation window is shown and hidden with Show and Hide, so its content and
            // state carry over between toggles.
            inc.Show();
        }

        private void Hide_Incrustation_Click(object sender, RoutedEventArgs e)
        {
            inc.Hide();
        }
        #endregion
        #endregion
    }
}
