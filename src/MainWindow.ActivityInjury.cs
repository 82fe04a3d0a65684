/*
 * Keeps the activity and bleeding timers of corners A and B consistent across the main controls,
 * the btn_alt_/tbx_alt_ controls, the elements reached through sb, and the messages passed to
 * UdpSend. UpdateActivityInjury either re-applies the whole state from the four FIGHT show flags
 * (null argument) or handles one named button, and on every call it then re-syncs captions,
 * colours, text boxes and blink storyboards from those flags. Activity and bleeding share one
 * border and label per corner, and showing one clears the other's flag. The file also toggles the
 * demo grid, opens the match dialogs and then runs InitNewMatch, FillUI and FillSB in that order,
 * and hides all match controls in EmptyUI.
 */
namespace BrivaTec
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using Newtonsoft.Json;
    using System.Diagnostics;
    using System.Windows.Media.Animation;
    using System.Net.Sockets;

    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Takes the name of the control that was pressed, one of the short keys "ac1", "ac2" or
        /// "win", or null for a full refresh. An unknown string matches no case, so only the shared
        /// tail that re-syncs the controls runs. The method never flips a show flag for a show/hide
        /// button; it only reads the flag. The caller must therefore set FIGHT's flag to the wanted
        /// state before calling.
        /// </summary>
        public void UpdateActivityInjury(String btn)
        {
            // The null path rebuilds everything from the current FIGHT flags. It does this without
            // treating any flag as newly changed, apart from the bleeding timer toggle below.
            if (btn == null)
            {
                // Main and alt text boxes get the same GetAItime value for each key ("aa", "ai",
                // "ba", "bi"), so both panels show identical times.
                tbk_Aactivity.Text = "Activity";
                tbx_Aactivity.Text = GetAItime("aa");
                tbx_alt_Aactivity.Text = GetAItime("aa");
                tbk_Ainjury.Text = "Bleeding";
                tbx_Ainjury.Text = GetAItime("ai");
                tbx_alt_Ainjury.Text = GetAItime("ai");
                tbk_Bactivity.Text = "Activity";
                tbx_Bactivity.Text = GetAItime("ba");
                tbx_alt_Bactivity.Text = GetAItime("ba");
                tbk_Binjury.Text = "Bleeding";
                tbx_Binjury.Text = GetAItime("bi");
                tbx_alt_Binjury.Text = GetAItime("bi");

                // Activity uses a yellow border and label. Bleeding, handled next, uses white.
                if (FIGHT.AactivityShow)
                {
                    sb.brd_Atime.BorderBrush = Brushes.Yellow;
                    sb.lbl_AtimeLabel.Foreground = Brushes.Yellow;
                    sb.lbl_AtimeLabel.Content = "ACTIVITY";
                    sb.sbAin.Begin();
                }
                else
                {
                    // The storyboard stops only when neither of A's timers is shown. Only A's
                    // grids are hidden; while sbAin holds, it keeps them visible for bleeding.
                    if (!FIGHT.AactivityShow && !FIGHT.AinjuryShow) sb.sbAin.Stop();
                    sb.grd_Atime.Visibility = Visibility.Hidden;
                    sb.grd_AtimeLabel.Visibility = Visibility.Hidden;
                }

                // This block runs after the activity block. When both of A's flags are true, the
                // white "Bleeding" look overwrites the yellow "ACTIVITY" look.
                if (FIGHT.AinjuryShow)
                {
                    sb.brd_Atime.BorderBrush = Brushes.White;
                    sb.lbl_AtimeLabel.Foreground = Brushes.White;
                    sb.lbl_AtimeLabel.Content = "Bleeding";
                    sb.sbAin.Begin();
                    // Which branch runs depends on the button's current caption. The tail of this
                    // method sets that caption to "Hide" whenever AinjuryShow is true. So with
                    // AinjuryShow true and the caption still "Show", one refresh starts the timer.
                    // A second refresh then finds "Hide" and stops it.
                    if ((string)btn_AinjuryShowHide.Content == "Show")
                    {
                        // Records when counting resumed and restores the bleeding value saved at
                        // the last stop, so the timer continues from where it paused.
                        dtAinjuryMem = DateTime.Now;
                        FIGHT.Ainjury = AinjuryMem;
                        timerAinjury.Start();
                        // UDP send to Presentation () 
                        UdpSend("ij1", ";start");
                    }
                    else
                    {
                        // Saves the current bleeding value into AinjuryMem. A later start reads it
                        // back into FIGHT.Ainjury.
                        timerAinjury.Stop();
                        AinjuryMem = FIGHT.Ainjury;
                        // UDP Stop to Presentation () 
                        UdpSend("ij1", ";stop");
                    }
                }
                else
                {
                    // Same as the activity branch: sbAin stops only when both of A's flags are
                    // off, and only A's grids are hidden.
                    if (!FIGHT.AactivityShow && !FIGHT.AinjuryShow) sb.sbAin.Stop();
                    sb.grd_Atime.Visibility = Visibility.Hidden;
                    sb.grd_AtimeLabel.Visibility = Visibility.Hidden;
                }

                // Same as corner A, using brd_Btime, lbl_BtimeLabel and sbBin.
                if (FIGHT.BactivityShow)
                {
                    sb.brd_Btime.BorderBrush = Brushes.Yellow;
                    sb.lbl_BtimeLabel.Foreground = Brushes.Yellow;
                    sb.lbl_BtimeLabel.Content = "ACTIVITY";
                    sb.sbBin.Begin();
                }
                else
                {
                    // Only B's grids are hidden; A's box is left alone.
                    if (!FIGHT.BactivityShow && !FIGHT.BinjuryShow) sb.sbBin.Stop();
                    sb.grd_Btime.Visibility = Visibility.Hidden;
                    sb.grd_BtimeLabel.Visibility = Visibility.Hidden;
                }

                if (FIGHT.BinjuryShow)
                {
                    sb.brd_Btime.BorderBrush = Brushes.White;
                    sb.lbl_BtimeLabel.Foreground = Brushes.White;
                    sb.lbl_BtimeLabel.Content = "Bleeding";
                    sb.sbBin.Begin();
                    // Same caption-driven start/stop toggle as corner A, using timerBinjury,
                    // BinjuryMem and the "ij2" key.
                    if ((string)btn_BinjuryShowHide.Content == "Show")
                    {
                        dtBinjuryMem = DateTime.Now;
                        FIGHT.Binjury = BinjuryMem;
                        timerBinjury.Start();
                        // UDP send to Presentation () 
                        UdpSend("ij2", ";start");
                    }
                    else
                    {
                        timerBinjury.Stop();
                        BinjuryMem = FIGHT.Binjury;
                        // UDP Stop to Presentation () 
                        UdpSend("ij2", ";stop");
                    }
                }
                else
                {
                    if (!FIGHT.BactivityShow && !FIGHT.BinjuryShow) sb.sbBin.Stop();
                    sb.grd_Btime.Visibility = Visibility.Hidden;
                    sb.grd_BtimeLabel.Visibility = Visibility.Hidden;
                }
            }
            else
            {
                // Each show/hide case for one corner assigns brd_Atime/brd_Btime and the matching
                // label. Because those controls are shared between activity and bleeding, each
                // case also decides which timer keeps the box.
                switch (btn)
                {
                    case "btn_AactivityShowHide":
                    case "btn_alt_Aactivity":

                        if (FIGHT.AactivityShow)
                        {
                            sb.brd_Atime.BorderBrush = Brushes.Yellow;
                            sb.lbl_AtimeLabel.Foreground = Brushes.Yellow;
                            // Stamps the moment activity display began and restores the activity
                            // value saved when it was last hidden.
                            dtAactivityMem = DateTime.Now;
                            FIGHT.Aactivity = AactivityMem;
                            sb.lbl_AtimeLabel.Content = "ACTIVITY";
                            // The box slides in only if bleeding is not already holding it. If
                            // bleeding is holding it, the box is already visible and only its
                            // colour and label change.
                            if (!FIGHT.AinjuryShow)
                            {
                                sb.sbAin.Begin();
                            }
                            // Activity takes over the box, so the bleeding flag is cleared. The
                            // tail then shows bleeding's button as "Show".
                            FIGHT.AinjuryShow = false;
                            // UDP Show to Presentation () 
                            UdpSend("ac1", ";show");
                        }
                        else
                        {
                            // Saves the activity value before the box slides out. The next show
                            // restores it.
                            AactivityMem = FIGHT.Aactivity;
                            sb.sbAout.Begin();
                            // UDP Hide to Presentation () 
                            UdpSend("ac1", ";hide");
                        }

                        break;
                    // Only refreshes the displayed text from GetAItime and notifies UdpSend. FIGHT
                    // values are not changed here.
                    case "btn_AactivityReset":
                    case "btn_alt_AactivityReset":
                        tbk_Aactivity.Text = "Activity";
                        tbx_Aactivity.Text = GetAItime("aa");
                        tbx_alt_Aactivity.Text = GetAItime("aa");
                        // UDP Reset to Presentation () 
                        UdpSend("ac1", ";reset");
                        break;

                    case "btn_AinjuryShowHide":
                    case "btn_alt_Ainjury":
                        // Mirror of the activity case: bleeding takes over the box with a white
                        // border and slides it in only if activity was not already showing.
                        if (FIGHT.AinjuryShow)
                        {
                            sb.brd_Atime.BorderBrush = Brushes.White;
                            sb.lbl_AtimeLabel.Foreground = Brushes.White;
                            sb.lbl_AtimeLabel.Content = "Bleeding";
                            if (!FIGHT.AactivityShow) sb.sbAin.Begin();
                            FIGHT.AactivityShow = false;
                            // UDP Show to Presentation () 
                            UdpSend("ij1", ";show");
                        }
                        else
                        {
                            // Hiding bleeding hands the box back to activity if activity's flag is
                            // still set. In that case the box stays in and is re-coloured yellow
                            // with "ACTIVITY" re-sent. Otherwise it slides out.
                            if (FIGHT.AactivityShow)
                            {
                                sb.brd_Atime.BorderBrush = Brushes.Yellow;
                                sb.lbl_AtimeLabel.Foreground = Brushes.Yellow;
                                dtAactivityMem = DateTime.Now;
                                FIGHT.Aactivity = AactivityMem;
                                sb.lbl_AtimeLabel.Content = "ACTIVITY";
                                FIGHT.AinjuryShow = false;
                                // UDP Show to Presentation () 
                                UdpSend("ac1", ";show");
                            }
                            else sb.sbAout.Begin();
                            // UDP Hide to Presentation () 
                            UdpSend("ij1", ";hide");
                        }

                        break;
                    case "btn_AinjuryStartStop":
                        break;
                    case "btn_AinjuryReset":
                    case "btn_alt_AinjuryReset":
                        tbk_Ainjury.Text = "Bleeding";
                        tbx_Ainjury.Text = GetAItime("ai");
                        tbx_alt_Ainjury.Text = GetAItime("ai");
                        // UDP Reset to Presentation () 
                        UdpSend("ij1", ";reset");
                        break;

                    case "btn_BactivityShowHide":
                    case "btn_alt_Bactivity":
                        // Same as corner A, but sbBactivityBlink is stopped here. The tail begins
                        // it again whenever BactivityShow is still true.
                        if (FIGHT.BactivityShow)
                        {
                            sb.brd_Btime.BorderBrush = Brushes.Yellow;
                            sb.lbl_BtimeLabel.Foreground = Brushes.Yellow;
                            dtBactivityMem = DateTime.Now;
                            FIGHT.Bactivity = BactivityMem;
                            sb.lbl_BtimeLabel.Content = "ACTIVITY";
                            if (!FIGHT.BinjuryShow)
                            {
                                sb.sbBin.Begin();
                                sbBactivityBlink.Stop();
                            }
                            FIGHT.BinjuryShow = false;
                            // UDP Show to Presentation () 
                            UdpSend("ac2", ";show");
                        }
                        else
                        {
                            // Saves B's activity value before sliding out; a later show restores
                            // it into FIGHT.Bactivity.
                            BactivityMem = FIGHT.Bactivity;
                            sb.sbBout.Begin();
                            sbBactivityBlink.Stop();
                            // UDP Hide to Presentation () 
                            UdpSend("ac2", ";hide");
                        }

                        break;
                    case "btn_BactivityReset":
                    case "btn_alt_BactivityReset":
                        tbk_Bactivity.Text = "Activity";
                        tbx_Bactivity.Text = GetAItime("ba");
                        tbx_alt_Bactivity.Text = GetAItime("ba");
                        // UDP Reset to Presentation () 
                        UdpSend("ac2", ";reset");
                        break;

                    case "btn_BinjuryShowHide":
                    case "btn_alt_Binjury":
                        // Same handover rules as corner A's bleeding case, using sbBin/sbBout and
                        // the "ij2" key.
                        if (FIGHT.BinjuryShow)
                        {
                            sb.brd_Btime.BorderBrush = Brushes.White;
                            sb.lbl_BtimeLabel.Foreground = Brushes.White;
                            sb.lbl_BtimeLabel.Content = "Bleeding";
                            if (!FIGHT.BactivityShow) sb.sbBin.Begin();
                            FIGHT.BactivityShow = false;
                            // UDP Show to Presentation () 
                            UdpSend("ij2", ";show");
                        }
                        else
                        {
                            if (FIGHT.BactivityShow)
                            {
                                sb.brd_Btime.BorderBrush = Brushes.Yellow;
                                sb.lbl_BtimeLabel.Foreground = Brushes.Yellow;
                                dtBactivityMem = DateTime.Now;
                                FIGHT.Bactivity = BactivityMem;
                                sb.lbl_BtimeLabel.Content = "ACTIVITY";
                                FIGHT.BinjuryShow = false;
                                // UDP Show to Presentation () 
                                UdpSend("ac2", ";show");
                            }
                            else sb.sbBout.Begin();
                            // UDP Hide to Presentation () 
                            UdpSend("ij2", ";hide");
                        }
                        break;
                    case "btn_BinjuryStartStop":
                        break;
                    case "btn_BinjuryReset":
                    case "btn_alt_BinjuryReset":
                        tbk_Binjury.Text = "Bleeding";
                        tbx_Binjury.Text = GetAItime("bi");
                        tbx_alt_Binjury.Text = GetAItime("bi");
                        // UDP Reset to Presentation () 
                        UdpSend("ij2", ";reset");
                        break;
                    // These keys only forward the key itself through the single-argument UdpSend
                    // overload. No local state changes.
                    case "ac1":
                        UdpSend( "ac1");
                        break;
                    case "ac2":
                        UdpSend( "ac2");
                        break;
                    // Slides out only the corners whose box is currently shown, then clears all
                    // four flags. For example, with only A's activity shown, sbAout begins, sbBout
                    // does not, and the tail then turns all four show buttons gray with "Show".
                    case "win":
                        if (FIGHT.AactivityShow || FIGHT.AinjuryShow) sb.sbAout.Begin();
                        if (FIGHT.BactivityShow || FIGHT.BinjuryShow) sb.sbBout.Begin();
                        FIGHT.AactivityShow = false;
                        FIGHT.BactivityShow = false;
                        FIGHT.AinjuryShow = false;
                        FIGHT.BinjuryShow = false;
                        // UDP Hide to Presentation () 
                        UdpSend( "wmh");
                        break;
                }
            }

            // Shared tail, reached from every path. It makes the control panel and the sb clock
            // labels match the final flag values.
            if (FIGHT.AactivityShow)
            {
                btn_AactivityShowHide.Background = Brushes.Red;
                btn_AactivityShowHide.Content = "Hide";
                btn_AactivityReset.Background = Brushes.Orange;
                tbk_Aactivity.Text = "Activity";
                tbx_Aactivity.Text = GetAItime("aa");
                tbx_alt_Aactivity.Text = GetAItime("aa");
                // A's clock label shows the activity time here. If AinjuryShow is also true, the
                // bleeding block below overwrites it with the "ai" time.
                sb.lbl_AtimeClock.Content = GetAItime("aa");
                sbAactivityBlink.Begin();
            }
            else
            {
                btn_AactivityShowHide.Background = Brushes.Gray;
                btn_AactivityReset.Background = Brushes.Orange;
                btn_AactivityShowHide.Content = "Show";
                sbAactivityBlink.Stop();
            }

            if (FIGHT.AinjuryShow)
            {
                btn_AinjuryShowHide.Background = Brushes.Red;
                btn_AinjuryShowHide.Content = "Hide";
                btn_alt_Ainjury.Content = "HIDE BLEEDING";
                tbk_Ainjury.Text = "Bleeding";
                tbx_Ainjury.Text = GetAItime("ai");
                tbx_alt_Ainjury.Text = GetAItime("ai");
                sb.lbl_AtimeClock.Content = GetAItime("ai");
            }
            else
            {
                btn_AinjuryShowHide.Background = Brushes.Gray;
                btn_AinjuryShowHide.Content = "Show";
                btn_alt_Ainjury.Content = "BLEEDING TIME";
            }

            // The bleeding blink follows whether timerAinjury is running, not the show flag. A
            // shown but paused bleeding timer does not blink.
            if (timerAinjury.IsEnabled) sbAinjuryBlink.Begin();
            else sbAinjuryBlink.Stop();

            // Corner B mirror of the two A blocks above, writing lbl_BtimeClock with "ba" and
            // then, if BinjuryShow, with "bi".
            if (FIGHT.BactivityShow)
            {
                btn_BactivityShowHide.Background = Brushes.Red;
                btn_BactivityShowHide.Content = "Hide";
                btn_BactivityReset.Background = Brushes.Orange;
                tbk_Bactivity.Text = "Activity";
                tbx_Bactivity.Text = GetAItime("ba");
                tbx_alt_Bactivity.Text = GetAItime("ba");
                sb.lbl_BtimeClock.Content = GetAItime("ba");
                sbBactivityBlink.Begin();
            }
            else
            {
                btn_BactivityShowHide.Background = Brushes.Gray;
                btn_BactivityReset.Background = Brushes.Orange;
                btn_BactivityShowHide.Content = "Show";
                sbBactivityBlink.Stop();
            }

            if (FIGHT.BinjuryShow)
            {
                btn_BinjuryShowHide.Background = Brushes.Red;
                btn_BinjuryShowHide.Content = "Hide";
                btn_alt_Binjury.Content = "HIDE BLEEDING";
                tbk_Binjury.Text = "Bleeding";
                tbx_Binjury.Text = GetAItime("bi");
                tbx_alt_Binjury.Text = GetAItime("bi");
                sb.lbl_BtimeClock.Content = GetAItime("bi");
            }
            else
            {
                btn_BinjuryShowHide.Background = Brushes.Gray;
                btn_BinjuryShowHide.Content = "Show";
                btn_alt_Binjury.Content = "BLEEDING TIME";
            }

            // Same rule as for A: the blink tracks timerBinjury.IsEnabled.
            if (timerBinjury.IsEnabled) sbBinjuryBlink.Begin();
            else sbBinjuryBlink.Stop();

            // These run last, so every reset button ends the call gray, whatever colour the blocks
            // above assigned.
            btn_AactivityReset.Background = Brushes.Gray;
            btn_AinjuryReset.Background = Brushes.Gray;
            btn_BactivityReset.Background = Brushes.Gray;
            btn_BinjuryReset.Background = Brushes.Gray;
        }

		/// <summary>
		/// Shows grd_demo when Setups.Instance.DemoMode is set and hides it otherwise. Call it
		/// again after the setting changes.
		/// </summary>
		private void UpdateDemo() {
			if (Setups.Instance.DemoMode)
				grd_demo.Visibility = Visibility.Visible;
			else
				grd_demo.Visibility = Visibility.Hidden;
		}
		
        /// <summary>
        /// Opens the ArenaFights dialog modally, then rebuilds the match state and both displays.
        /// </summary>
        private void Load_Matches_Click(object sender, RoutedEventArgs e) {
            try {
				// A null or empty URL shows a prompt and skips the dialog. A whitespace-only value
				// passes this check.
				if (Setups.Instance.ArenaURL != null && Setups.Instance.ArenaURL != "") {
					ArenaFights arenaFightsDlg = new ArenaFights();
					arenaFightsDlg.Owner = this;
					arenaFightsDlg.ShowDialog();
					// These run after the dialog closes, however it was closed. InitNewMatch comes
					// first so that FillUI and FillSB read the new match.
					InitNewMatch();
					FillUI();
					FillSB();
				} else
					MessageBox.Show("Please set server connection first.");
            } catch (Exception ee) {
                // Resets any cursor override so an error does not leave a custom cursor in place.
                // The message appears only with a debugger attached; otherwise the exception is
                // swallowed.
                Mouse.OverrideCursor = Cursors.Arrow;
                if (Debugger.IsAttached) MessageBox.Show(ee.Message);
            }
        }

        /// <summary>
        /// Same sequence as loading from the server but with the ManualMatch dialog. There is no
        /// URL check and no catch, so exceptions propagate to the caller.
        /// </summary>
        private void Manual_Match_Click(object sender, RoutedEventArgs e)
        {
            ManualMatch manualMatchDlg = new ManualMatch();
            manualMatchDlg.Owner = this;
            manualMatchDlg.ShowDialog();
			InitNewMatch();
            FillUI();
            FillSB();
        }

        /// <summary>
        /// Hides every match control on both panels, including scores, points, clock, round,
        /// activity and bleeding controls, bumper ellipses and advantage grids. It only changes
        /// Visibility: texts, FIGHT values, timers and storyboards are left untouched. Hidden keeps
        /// each element's layout space, so the window's arrangement does not shift.
        /// </summary>
        private void EmptyUI()
        {
            btn_round1.Visibility = Visibility.Hidden;
            btn_round2.Visibility = Visibility.Hidden;
            btn_break.Visibility = Visibility.Hidden;
            btn_endOfMatch.Visibility = Visibility.Hidden;

            btn_Achallenge.Visibility = Visibility.Hidden;
            btn_Aplus1.Visibility = Visibility.Hidden;
            btn_Aplus2.Visibility = Visibility.Hidden;
            btn_Aplus4.Visibility = Visibility.Hidden;
            btn_Aplus5.Visibility = Visibility.Hidden;
            btn_AwngMinus.Visibility = Visibility.Hidden;
            btn_AwngPlus.Visibility = Visibility.Hidden;
            btn_ActnMinus.Visibility = Visibility.Hidden;
            btn_ActnPlus.Visibility = Visibility.Hidden;

            tbx_Aname.Visibility = Visibility.Hidden;
            tbk_Ascore.Visibility = Visibility.Hidden;
            tbx_Ateam.Visibility = Visibility.Hidden;

            rct_Awng1.Visibility = Visibility.Hidden;
            rct_Awng2.Visibility = Visibility.Hidden;
            
            elp_Actn1.Visibility = Visibility.Hidden;
            elp_Actn2.Visibility = Visibility.Hidden;
            elp_Actn3.Visibility = Visibility.Hidden;

            btn_Bchallenge.Visibility = Visibility.Hidden;
            btn_Bplus1.Visibility = Visibility.Hidden;
            btn_Bplus2.Visibility = Visibility.Hidden;
            btn_Bplus4.Visibility = Visibility.Hidden;
            btn_Bplus5.Visibility = Visibility.Hidden;
            btn_BwngMinus.Visibility = Visibility.Hidden;
            btn_BwngPlus.Visibility = Visibility.Hidden;
            btn_BctnMinus.Visibility = Visibility.Hidden;
            btn_BctnPlus.Visibility = Visibility.Hidden;
            
            tbx_Bname.Visibility = Visibility.Hidden;
            tbk_Bscore.Visibility = Visibility.Hidden;
            tbx_Bteam.Visibility = Visibility.Hidden;

            rct_Bwng1.Visibility = Visibility.Hidden;
            rct_Bwng2.Visibility = Visibility.Hidden;

            elp_Bctn1.Visibility = Visibility.Hidden;
            elp_Bctn2.Visibility = Visibility.Hidden;
            elp_Bctn3.Visibility = Visibility.Hidden;

            tbx_fightNumber.Visibility = Visibility.Hidden;
            tbx_sport.Visibility = Visibility.Hidden;
            tbx_round.Visibility = Visibility.Hidden;
            btn_clockMinus.Visibility = Visibility.Hidden;
            btn_clockPlus.Visibility = Visibility.Hidden;
            tbx_clock.Visibility = Visibility.Hidden;
            btn_clockSettings.Visibility = Visibility.Hidden;
            btn_startStop.Visibility = Visibility.Hidden;
            grd_Ascore.Visibility = Visibility.Hidden;
            grd_Bscore.Visibility = Visibility.Hidden;
            stp_points.Visibility = Visibility.Hidden;
            btn_AactivityShowHide.Visibility = Visibility.Hidden;
            btn_AactivityReset.Visibility = Visibility.Hidden;
            tbk_Aactivity.Visibility = Visibility.Hidden;
            btn_AactivityMinus.Visibility = Visibility.Hidden;
            btn_AactivityPlus.Visibility = Visibility.Hidden;
            btn_AinjuryShowHide.Visibility = Visibility.Hidden;
            btn_AinjuryReset.Visibility = Visibility.Hidden;
            tbk_Ainjury.Visibility = Visibility.Hidden;
            btn_AinjuryMinus.Visibility = Visibility.Hidden;
            btn_AinjuryPlus.Visibility = Visibility.Hidden;
            btn_BactivityShowHide.Visibility = Visibility.Hidden;
            btn_BactivityReset.Visibility = Visibility.Hidden;
            tbk_Bactivity.Visibility = Visibility.Hidden;
            btn_BactivityMinus.Visibility = Visibility.Hidden;
            btn_BactivityPlus.Visibility = Visibility.Hidden;
            btn_BinjuryMinus.Visibility = Visibility.Hidden;
            btn_BinjuryPlus.Visibility = Visibility.Hidden;
            btn_BinjuryShowHide.Visibility = Visibility.Hidden;
            btn_BinjuryReset.Visibility = Visibility.Hidden;
            tbk_Binjury.Visibility = Visibility.Hidden;
            svg_Ateam.Visibility = Visibility.Hidden;
            svg_Bteam.Visibility = Visibility.Hidden;
            tbx_Aactivity.Visibility = Visibility.Hidden;
            tbx_Ainjury.Visibility = Visibility.Hidden;
            tbx_Bactivity.Visibility = Visibility.Hidden;
            tbx_Binjury.Visibility = Visibility.Hidden;
            btn_avantage.Visibility = Visibility.Hidden;


            // Same hiding for the btn_alt_/tbx_alt_ counterparts, so both panels end up blank
            // together.
            btn_alt_round1.Visibility = Visibility.Hidden;
            btn_alt_round2.Visibility = Visibility.Hidden;
            btn_alt_break.Visibility = Visibility.Hidden;
            btn_alt_endOfMatch.Visibility = Visibility.Hidden;

            btn_alt_Achallenge.Visibility = Visibility.Hidden;
            btn_alt_Aplus1.Visibility = Visibility.Hidden;
            btn_alt_Aplus2.Visibility = Visibility.Hidden;
            btn_alt_Aplus4.Visibility = Visibility.Hidden;
            btn_alt_Aplus5.Visibility = Visibility.Hidden;
           
            tbx_alt_Aname.Visibility = Visibility.Hidden;
            tbk_alt_Ascore.Visibility = Visibility.Hidden;
            tbx_alt_Ateam.Visibility = Visibility.Hidden;
            
            elp_alt_Actn1.Visibility = Visibility.Hidden;
            elp_alt_Actn2.Visibility = Visibility.Hidden;
            elp_alt_Actn3.Visibility = Visibility.Hidden;

            btn_alt_Bchallenge.Visibility = Visibility.Hidden;
            btn_alt_Bplus1.Visibility = Visibility.Hidden;
            btn_alt_Bplus2.Visibility = Visibility.Hidden;
            btn_alt_Bplus4.Visibility = Visibility.Hidden;
            btn_alt_Bplus5.Visibility = Visibility.Hidden;
            
            tbx_alt_Bname.Visibility = Visibility.Hidden;
            tbk_alt_Bscore.Visibility = Visibility.Hidden;
            tbx_alt_Bteam.Visibility = Visibility.Hidden;

            elp_alt_Bctn1.Visibility = Visibility.Hidden;
            elp_alt_Bctn2.Visibility = Visibility.Hidden;
            elp_alt_Bctn3.Visibility = Visibility.Hidden;

            tbx_alt_fightNumber.Visibility = Visibility.Hidden;
            tbx_alt_sport.Visibility = Visibility.Hidden;
            tbx_alt_round.Visibility = Visibility.Hidden;
            tbx_alt_clock.Visibility = Visibility.Hidden;
            btn_alt_clockSettings.Visibility = Visibility.Hidden;
            btn_alt_startStop.Visibility = Visibility.Hidden;
            grd_alt_Ascore.Visibility = Visibility.Hidden;
            grd_alt_Bscore.Visibility = Visibility.Hidden;
            stp_alt_points.Visibility = Visibility.Hidden;
            btn_alt_Aactivity.Visibility = Visibility.Hidden;
            btn_alt_AactivityReset.Visibility = Visibility.Hidden;
            btn_alt_Ainjury.Visibility = Visibility.Hidden;
            btn_alt_AinjuryReset.Visibility = Visibility.Hidden;
            btn_alt_Bactivity.Visibility = Visibility.Hidden;
            btn_alt_BactivityReset.Visibility = Visibility.Hidden;
            btn_alt_Binjury.Visibility = Visibility.Hidden;
            btn_alt_BinjuryReset.Visibility = Visibility.Hidden;
            svg_alt_Ateam.Visibility = Visibility.Hidden;
            svg_alt_Bteam.Visibility = Visibility.Hidden;
            tbx_alt_Aactivity.Visibility = Visibility.Hidden;
            tbx_alt_Ainjury.Visibility = Visibility.Hidden;
            tbx_alt_Bactivity.Visibility = Visibility.Hidden;
            tbx_alt_Binjury.Visibility = Visibility.Hidden;
            btn_alt_avantage.Visibility = Visibility.Hidden;

            // The bumper-activity ellipses of both corners on both panels.
            elp_AbumpersActivity.Visibility = Visibility.Hidden;
            elp_BbumpersActivity.Visibility = Visibility.Hidden;
            elp_alt_AbumpersActivity.Visibility = Visibility.Hidden;
            elp_alt_BbumpersActivity.Visibility = Visibility.Hidden;

            // Advantage grids of both corners on both panels, plus grd_nextMatch.
            grd_Aavantage.Visibility = Visibility.Hidden;
            grd_Bavantage.Visibility = Visibility.Hidden;
            grd_alt_Aavantage.Visibility = Visibility.Hidden;
            grd_alt_Bavantage.Visibility = Visibility.Hidden;
            grd_nextMatch.Visibility = Visibility.Hidden;
            btn_avantage.Visibility = Visibility.Hidden;

            rct_alt_Actn.Visibility = Visibility.Hidden;
            rct_alt_Bctn.Visibility = Visibility.Hidden;
        }
    }
}
