/*
 * Runs the match clock, the break clock and the activity and injury timers of the main window,
 * shows their values on several displays, and exchanges plain-text UDP messages about the match.
 * Each running value is computed as the time since a start timestamp (dtClockMem, dtAactivityMem
 * and the like) plus an offset saved at the last stop (ClockMem, BreakMem, AactivityMem and the
 * like). btn_startStopAction resets the timestamps on start and saves the offsets on stop, so a
 * paused clock resumes where it left off. The tick handlers redraw and send only when the
 * formatted text changes, then call BKUP. UdpListen receives requests on a blocking loop and hands
 * them to the UI thread, where UdpSend builds "type;fields;\r\n" replies.
 */
using Color = BrivaTec.WinnerColor;

namespace BrivaTec {
  /// <summary>
  /// The values of Fight.Winner, named by the side's colour: no winner, side A, side B.
  /// </summary>
  static class WinnerColor {
    /// <summary>
    /// UdpSend switches on these constants against FIGHT.Winner; any other value falls to its
    /// default branch and sends "wmh;noWinner".
    /// </summary>
    public const int None = 0;
    public const int Red = 1;
    public const int White = 2;
  }

  public partial class MainWindow : System.Windows.Window {
    /// <summary>
    /// Fires on every timerTiming interval. It computes either the fight clock or the break clock,
    /// depending on FIGHT.BreakingTime, and ends the period or the break when its limit is reached.
    /// </summary>
    private void TimerTiming_Tick (object sender, System.EventArgs e) {
      if (!FIGHT.BreakingTime) {
        // Elapsed time since the last start plus the value saved at the last stop. Without
        // ClockMem, every restart would begin again from zero.
        FIGHT.Clock = System.DateTime.Now - dtClockMem;
        FIGHT.Clock += ClockMem;
        System.TimeSpan toTest = FIGHT.Clock;
        // Looks one timer interval ahead, so the period is ended on the last tick before the limit
        // rather than one tick after it.
        toTest += timerTiming.Interval;
        // Rounds share one continuous clock, so round n ends at n * Duration. Example: Duration
        // 180, round 1, interval 0.1 s, Clock 179.95 s gives 180.05 >= 180, so EndOfPeriod runs. A
        // Duration of 0 or less never ends the period from here.
        if (toTest.TotalSeconds >= FIGHT.CurrentRound * FIGHT.RoundsList[FIGHT.CurrentRound - 1].Duration
          && FIGHT.RoundsList[FIGHT.CurrentRound - 1].Duration > 0)
          this.EndOfPeriod ()
        ;
        else
        {
          // In countdown mode GetClock returns the remaining match time, otherwise the elapsed
          // time, both as "m:ss.f".
          string temp = GetClock ();

          // Hmem holds the last text that was drawn, so the block below runs only when the tenths
          // digit changes, not on every tick.
          if (Hmem != temp)
          {
            Hmem = temp;

            //=====================================
            // ATIVITY CLOCK A
            //=====================================
            if (FIGHT.AactivityShow)
            {
              // This tests the value from the previous tick before recomputing it. Once it is over
              // ActivityTimeDuration, the timer stops advancing and the else branch runs.
              if (FIGHT.Aactivity.TotalSeconds <= FIGHT.ActivityTimeDuration)
              {
                // Same offset scheme as the fight clock: time since dtAactivityMem plus
                // AactivityMem saved at the last stop.
                FIGHT.Aactivity = System.DateTime.Now - dtAactivityMem;
                FIGHT.Aactivity += AactivityMem;

                // "aa" gives only the seconds field ("ss"), so ToInt32 parses a plain two-digit
                // number such as "07".
                string t = GetAItime ("aa");
                if (! (System.Convert.ToInt32 (t) > FIGHT.ActivityTimeDuration))
                {
                  // UDPaActmem holds the last value passed on, so UpdateActivityInjury runs once
                  // per changed second rather than ten times a second.
                  if (t != UDPaActmem)
                  {
                    UDPaActmem = t;
                    this.UpdateActivityInjury ("ac1");
                  }
                }
              }
              else
              {
                // The flag stops the end-of-activity sound from playing again on every later tick
                // while the activity stays over its limit.
                if (!AactPlayed)
                {
                  AactPlayed = true;
                  System.Media.SoundPlayer simpleSound = new System.Media.SoundPlayer ("Sounds\\endOfActivity.wav");
                  simpleSound.Play ();
                }
              }
            }
            //=====================================
            // ATIVITY CLOCK B
            //=====================================
            if (FIGHT.BactivityShow)
            {
              // Mirror of the A activity block for side B, using dtBactivityMem, BactivityMem,
              // UDPbActmem, BactPlayed and the "ac2" code.
              if (FIGHT.Bactivity.TotalSeconds <= FIGHT.ActivityTimeDuration)
              {
                FIGHT.Bactivity = System.DateTime.Now - dtBactivityMem;
                FIGHT.Bactivity += BactivityMem;

                string t = GetAItime ("ba");
                if (! (System.Convert.ToInt32 (t) > FIGHT.ActivityTimeDuration))
                {
                  if (t != UDPbActmem)
                  {
                    UDPbActmem = t;
                    this.UpdateActivityInjury ("ac2");
                  }
                }
              }
              else
              {
                if (!BactPlayed)
                {
                  BactPlayed = true;
                  System.Media.SoundPlayer simpleSound = new System.Media.SoundPlayer ("Sounds\\endOfActivity.wav");
                  simpleSound.Play ();
                }
              }
            }
            //=====================================
            // FIGHT CLOCK
            //=====================================
            tbx_clock.Text = temp;
            // The operator text boxes always get the full "m:ss.f" text. Only the scoreboard
            // labels below get a shortened form.
            tbx_alt_clock.Text = temp;
            // In countdown mode, when under 10 s of the round are left (by
            // RoundsList[0].Duration), round 2 drops the leading "m:" to show seconds and tenths.
            // Example: 2 rounds of 180 s at Clock 355 s gives "0:05.0" → "05.0". In that last
            // stretch other rounds keep the full text. Otherwise ".f" is cut, e.g. "4:20.0" →
            // "4:20".
            if (FIGHT.CountDown && FIGHT.CurrentRound * FIGHT.RoundsList[0].Duration - FIGHT.Clock.TotalSeconds < 10)
            { if (FIGHT.CurrentRound == 2) temp = temp.Remove (0, 2); }
            else temp = temp.Remove (temp.Length - 2);
            // The labels here show the shortened text. UdpSend reads sb.lbl_clock, so it must be
            // set before the "clk" send below.
            sb.lbl_clock.Content = temp;
            inc.lbl_clock.Content = temp;

            // UDPmem holds the last text sent. The shortened text usually changes once a second,
            // so "clk" and BKUP run about once a second, not on every tenth.
            if (UDPmem != temp)
            {
              UDPmem = temp;
              UdpSend ("clk", null, null);
              BKUP ();
            }
          }
        }
      }
      //=====================================
      // BREAK CLOCK
      //=====================================
      else
      {
        // The break reuses dtClockMem as its start timestamp; btn_startStopAction resets it on
        // every start. BreakMem holds the break time already used before the last stop.
        FIGHT.Break = System.DateTime.Now - dtClockMem;
        FIGHT.Break += BreakMem;
        if (FIGHT.Break.TotalSeconds >= BreakDuration)
        {
          // The round is advanced before EndOfBreak, because EndOfBreak computes the new round's
          // start as (CurrentRound - 1) * Duration.
          FIGHT.CurrentRound++;
          this.EndOfBreak ();
        }
        else
        {
          // Time left of the break, from the stored setting; in count-up mode the elapsed break
          // time is shown instead.
          System.TimeSpan temp = System.TimeSpan.FromSeconds (global::BrivaTec.Properties.Settings.Default.BreakDuration) - FIGHT.Break;
          if (!FIGHT.CountDown) temp = FIGHT.Break;
          // Seconds and tenths, e.g. a 30 s break after 12.4 s shows "17.6". The "s" field holds
          // seconds only, so minutes are not shown.
          string str = temp.ToString (@"s\.f");
          if (Hmem != str)
          {
            Hmem = str;
            tbx_clock.Text = str;
            tbx_alt_clock.Text = str;
            // Cuts ".f" for the scoreboard labels, e.g. "17.6" → "17".
            str = str.Remove (str.Length - 2);
            sb.lbl_clock.Content = str;
            inc.lbl_clock.Content = str;

            // Sends "brk" and calls BKUP only when the shortened text has changed.
            if (UDPmem != str)
            {
              UDPmem = str;
              UdpSend ("brk", null, null);
              BKUP ();
            }
          }
        }
      }
    }

    /// <summary>
    /// Stops the clock and sets it to exactly the end of the current round, so any overshoot
    /// between ticks is discarded.
    /// </summary>
    private void EndOfPeriod () {
      TimingAction ("stop");
      timerTiming.Stop ();

      // Example: round 2 with a Duration of 180 gives 360 s. Storing it in ClockMem means a later
      // start resumes from the round end.
      ClockMem = System.TimeSpan.FromSeconds (FIGHT.CurrentRound * FIGHT.RoundsList[FIGHT.CurrentRound - 1].Duration);
      FIGHT.Clock = ClockMem;
      string temp = GetClock ();

      tbx_clock.Text = temp;
      tbx_alt_clock.Text = temp;
      // Drops ".f" for the scoreboard label, e.g. "3:00.0" → "3:00".
      temp = temp.Remove (temp.Length - 2);

      sb.lbl_clock.Content = temp;
      // The label was set just above, so the "clk" message carries the final time, followed by the
      // ";stopEnd" marker.
      UdpSend ("clk", ";stopEnd", null);
      // A missing or unreadable sound file throws on Play. Catching it here lets the period still
      // end and BKUP still run.
      try {
        System.Media.SoundPlayer simpleSound = new System.Media.SoundPlayer ("Sounds\\endOfPeriod.wav");
        simpleSound.Play ();
      }
      catch (System.Exception ex) {
        System.Diagnostics.Debug.WriteLine (ex.Message);
      }

      // Called last, so it runs only after the clock, labels and message are in their final state.
      BKUP ();
    }

    /// <summary>
    /// Runs when the break time is used up, after TimerTiming_Tick has advanced CurrentRound. It
    /// switches back to fight mode at the start of the new round.
    /// </summary>
    private void EndOfBreak () {
      TimingAction ("stop");
      timerTiming.Stop ();
      UdpSend ("brk", ";stopEnd", null);
      try {
        System.Media.SoundPlayer simpleSound = new System.Media.SoundPlayer ("Sounds\\endOfBreak.wav");
        simpleSound.Play ();
      }
      catch (System.Exception ex) {
        System.Diagnostics.Debug.WriteLine (ex.Message);
      }

      // Clearing the flag makes the next tick and the next start use the fight-clock branch.
      FIGHT.BreakingTime = false;
      grd_mainUI.Background = (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter ().ConvertFrom ("#FF535252");
      // Start of the new round. Example: CurrentRound 2 with a Duration of 180 gives 180 s, shown
      // as "3:00.0".
      ClockMem = System.TimeSpan.FromSeconds ((FIGHT.CurrentRound - 1) * FIGHT.RoundsList[FIGHT.CurrentRound - 1].Duration);
      FIGHT.Clock = ClockMem;

      // Formats the elapsed Clock directly rather than through GetClock, so this text is the
      // count-up value even in countdown mode.
      string temp = FIGHT.Clock.ToString (@"m\:ss\.f");

      tbx_clock.Text = temp;
      tbx_alt_clock.Text = temp;
      temp = temp.Remove (temp.Length - 2);

      sb.lbl_clock.Content = temp;
      inc.lbl_clock.Content = temp;
      UdpSend ("clk", null, null);

      // Both copies of the round 2 button are enabled once the break into round 2 is over.
      btn_round2.IsEnabled = true;
      btn_alt_round2.IsEnabled = true;

      // The UI is refreshed and the score updated before BKUP, so BKUP runs after both.
      this.FillUI ();
      this.UpdateScore ();
      BKUP ();
    }
    //=====================================
    // STARTING/STOPPING TIMER
    //=====================================
    private void TimingAction (string action) {
      // Only "start" and "stop" are handled; any other string changes nothing.
      if ("start" == action) {
        btn_startStop.Content = "Stop";
        btn_alt_startStop.Content = ";";
        // The clock-editing, round, break, end-of-match, challenge and settings buttons are locked
        // while the clock runs. Clock corrections can therefore happen only while stopped.
        btn_clockMinus.IsEnabled = false;
        btn_clockPlus.IsEnabled = false;
        btn_round1.IsEnabled = false;
        btn_round2.IsEnabled = false;
        btn_break.IsEnabled = false;
        btn_endOfMatch.IsEnabled = false;
        btn_alt_endOfMatch.IsEnabled = false;
        btn_Achallenge.IsEnabled = false;
        btn_Bchallenge.IsEnabled = false;
        btn_clockSettings.IsEnabled = false;
        // Both layouts turn light grey while running, as a visible running indicator.
        grd_mainUI.Background = System.Windows.Media.Brushes.LightGray;
        grd_alternateUI.Background = System.Windows.Media.Brushes.LightGray;

        // The clock border gets a vertical gradient, dark at the top and grey at the bottom. The
        // stop branch sets a darker gradient.
        System.Windows.Media.LinearGradientBrush brdColor = new System.Windows.Media.LinearGradientBrush (
          System.Windows.Media.Color.FromArgb (255, 40, 40, 40), System.Windows.Media.Color.FromArgb (255, 128, 128, 128),
          new System.Windows.Point (0.5, 0), new System.Windows.Point (0.5, 1));
        sb.brd_clock.BorderBrush = brdColor;
      }
      else if ("stop" == action) {
        // btn_startStopAction reads this exact "Start" text to decide whether the next press
        // starts or stops the clock.
        btn_startStop.Content = "Start";
        btn_alt_startStop.Content = "4";
        btn_clockMinus.IsEnabled = true;
        btn_clockPlus.IsEnabled = true;
        btn_round1.IsEnabled = true;
        btn_round2.IsEnabled = true;
        // The break button is enabled only when a later round follows, so no break is offered
        // after the last round.
        if (FIGHT.CurrentRound < FIGHT.RoundsList.Count) btn_break.IsEnabled = true;
        btn_endOfMatch.IsEnabled = true;
        btn_alt_endOfMatch.IsEnabled = true;
        btn_Achallenge.IsEnabled = true;
        btn_Bchallenge.IsEnabled = true;
        btn_clockSettings.IsEnabled = true;
        grd_mainUI.Background = (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter ().ConvertFrom ("#FF535252");
        grd_alternateUI.Background = (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter ().ConvertFrom ("#FF535252");

        System.Windows.Media.LinearGradientBrush brdColor = new System.Windows.Media.LinearGradientBrush (
          System.Windows.Media.Color.FromArgb (255, 78, 78, 78), System.Windows.Media.Color.FromArgb (255, 40, 40, 40),
          new System.Windows.Point (0.5, 0), new System.Windows.Point (0.5, 1));
        sb.brd_clock.BorderBrush = brdColor;
      }
    }

    /// <summary>
    /// The click handler only forwards to the public method, so the same toggle can be called
    /// without a click.
    /// </summary>
    private void btn_startStop_Click (object sender, System.Windows.RoutedEventArgs e) {
      btn_startStopAction ();
    }

    public void btn_startStopAction () {
      // The button's text is the only run/stop state checked here; TimingAction switches it to
      // "Stop", so the next call takes the stop branch.
      if ((string)btn_startStop.Content == "Start") {
        TimingAction ("start");

        // All start timestamps are reset to now and the displayed values restored from their saved
        // offsets, so the tick handlers count on from where they stopped.
        dtClockMem = System.DateTime.Now;
        FIGHT.Clock = ClockMem;
        FIGHT.Break = BreakMem;
        FIGHT.Aactivity = AactivityMem;
        dtAactivityMem = System.DateTime.Now;
        FIGHT.Bactivity = BactivityMem;
        dtBactivityMem = System.DateTime.Now;
        timerTiming.Start ();
        // MatchStarted runs once, on the first start of the fight, on a Task thread rather than
        // the UI thread.
        if (!FIGHT.Started)
          System.Threading.Tasks.Task.Factory.StartNew (new System.Action (() => MatchStarted ()));

        FIGHT.Started = true;
        // Sends ";start" for whichever clock is active. UdpSend adds the current label text, e.g.
        // "clk;2:40;start;\r\n".
        if (!FIGHT.BreakingTime)
        {
          UdpSend ("clk", ";start", null);
        }
        else
        {
          UdpSend ("brk", ";start", null);
        }
      }
      else {
        // Stops the UI state and the timer before saving the offsets, so no tick can change the
        // values being saved.
        TimingAction ("stop");
        timerTiming.Stop ();

        // Snapshots of the running values. The next start adds new elapsed time to these.
        ClockMem = FIGHT.Clock;
        BreakMem = FIGHT.Break;
        AactivityMem = FIGHT.Aactivity;
        BactivityMem = FIGHT.Bactivity;

        if (!FIGHT.BreakingTime)
        {
          UdpSend ("clk", ";stop", null);

        }
        else
        {
          UdpSend ("brk", ";stop", null);
        }
      }

      // On either start or stop, the full-screen overlay layers are hidden if they were showing.
      if (sb.grd_fullScreenBackGround.Visibility == System.Windows.Visibility.Visible)
      {
        sb.grd_fullScreenBackGround.Visibility = System.Windows.Visibility.Hidden;
        sb.grd_fullScreenClock.Visibility = System.Windows.Visibility.Hidden;
        sb.grd_fullScreenLogo.Visibility = System.Windows.Visibility.Hidden;
      }
      // Saves after every start or stop.
      BKUP ();
    }
    //=====================================
    // UTILITY
    //=====================================
    private string GetClock () {
      string temp = null;
      // Returns the fight clock as "m:ss.f" text. In countdown mode this is the remaining time of
      // all rounds, taken as RoundsList.Count * RoundsList[0].Duration.
      if (FIGHT.CountDown)
      { // Countdown
        // Example: 2 rounds of 180 s with Clock at 200 s gives 360 − 200 = 160 s, formatted as
        // "2:40.0".
        temp = (System.TimeSpan.FromSeconds (FIGHT.RoundsList.Count * FIGHT.RoundsList[0].Duration) - FIGHT.Clock).ToString (@"m\:ss\.f");
      }
      else temp = FIGHT.Clock.ToString (@"m\:ss\.f"); // Count Up
      return temp;
    }

    private string GetAItime (string who) {
      string temp = null;
      // The codes are "aa"/"ba" for the A/B activity timers and "ai"/"bi" for the A/B injury
      // timers. In countdown mode each gives time left of its duration, otherwise time used.
      switch (who) {
        case "aa":
          // Activity times show the seconds field only. Example: ActivityTimeDuration 30 and
          // Aactivity 12 s in countdown give "18".
          if (FIGHT.CountDown) temp = (System.TimeSpan.FromSeconds (FIGHT.ActivityTimeDuration) - FIGHT.Aactivity).ToString (@"ss");
          else temp = FIGHT.Aactivity.ToString (@"ss");
          break;
        case "ai":
          // Injury times show minutes and seconds. Example: InjuryTimeDuration 120 and Ainjury 45
          // s in countdown give "1:15".
          if (FIGHT.CountDown) temp = (System.TimeSpan.FromSeconds (FIGHT.InjuryTimeDuration) - FIGHT.Ainjury).ToString (@"m\:ss");
          else temp = FIGHT.Ainjury.ToString (@"m\:ss");
          break;
        case "ba":
          if (FIGHT.CountDown) temp = (System.TimeSpan.FromSeconds (FIGHT.ActivityTimeDuration) - FIGHT.Bactivity).ToString (@"ss");
          else temp = FIGHT.Bactivity.ToString (@"ss");
          break;
        case "bi":
          if (FIGHT.CountDown) temp = (System.TimeSpan.FromSeconds (FIGHT.InjuryTimeDuration) - FIGHT.Binjury).ToString (@"m\:ss");
          else temp = FIGHT.Binjury.ToString (@"m\:ss");
          break;
      }
      // Any other code matches no case and returns null.
      return temp;
    }

    //=====================================
    // BUTTONS
    //=====================================
    private void btn_clockMinus_Click (object sender, System.Windows.RoutedEventArgs e) {
      // The step is 1 s, or 10 s when SystemParameters.SwapButtons is true, i.e. when the system's
      // primary and secondary mouse buttons are swapped.
      int decr = 1;
      if (System.Windows.SystemParameters.SwapButtons) decr = 10;

      if (!FIGHT.BreakingTime) //============================================================//fightMODE
        {
        // Clicking the visible activity timers' minus buttons keeps them in step with the fight
        // clock correction.
        if (FIGHT.AactivityShow) btn_AactivityMinus.RaiseEvent (new System.Windows.RoutedEventArgs (System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        if (FIGHT.BactivityShow) btn_BactivityMinus.RaiseEvent (new System.Windows.RoutedEventArgs (System.Windows.Controls.Primitives.ButtonBase.ClickEvent));

        // The clock may not go below the start of the current round, (CurrentRound − 1) *
        // Duration. Example: round 2 with a Duration of 180 and Clock 185 s steps to 184 s, but
        // Clock 181 s is not above 181, so it is clamped instead.
        if (FIGHT.Clock.TotalSeconds > (FIGHT.CurrentRound - 1) * FIGHT.RoundsList[FIGHT.CurrentRound - 1].Duration + decr)
        {
          FIGHT.Clock = FIGHT.Clock.Subtract (System.TimeSpan.FromSeconds (decr));
          string temp = GetClock ();

          tbx_clock.Text = temp;
          tbx_alt_clock.Text = temp;
          sb.lbl_clock.Content = temp.Remove (temp.Length - 2);
          UdpSend ("clk", ";corr", null);
        }
        else
        {
          // Clamps to the round start, and sends ";corr" only if the clock was not already there.
          if (FIGHT.Clock != System.TimeSpan.FromSeconds ((FIGHT.CurrentRound - 1) * FIGHT.RoundsList[FIGHT.CurrentRound - 1].Duration))
          {
            FIGHT.Clock = System.TimeSpan.FromSeconds ((FIGHT.CurrentRound - 1) * FIGHT.RoundsList[FIGHT.CurrentRound - 1].Duration);
            string temp = GetClock ();

            tbx_clock.Text = temp;
            tbx_alt_clock.Text = temp;
            sb.lbl_clock.Content = temp.Remove (temp.Length - 2);
            UdpSend ("clk", ";corr", null);
          }
        }
        // Storing the corrected value in ClockMem means the next start resumes from it.
        ClockMem = FIGHT.Clock;
      }
      else //=========================================================================//breakMODE
      {
        // The test reduces to BreakMem >= decr, so the elapsed break time never goes negative.
        if (FIGHT.BreakDuration - BreakMem.TotalSeconds <= FIGHT.BreakDuration - decr)
        {
          // Taking time off the elapsed break leaves more of it. Example: 30 s break, BreakMem 5 s
          // and decr 1 give 4 s used and show "26.0".
          BreakMem = BreakMem.Subtract (System.TimeSpan.FromSeconds (decr));
          System.TimeSpan temp = System.TimeSpan.FromSeconds (FIGHT.BreakDuration) - BreakMem;
          string str = temp.ToString (@"ss\.f");
          tbx_clock.Text = str;
          tbx_alt_clock.Text = str;
          sb.lbl_clock.Content = str.Remove (str.Length - 2);
          UdpSend ("brk", ";corr", null);
        }
        else
        {
          // If less than one step is left, elapsed break time is clamped to zero, i.e. the full
          // break remains.
          if (BreakMem != System.TimeSpan.Zero)
          {
            BreakMem = System.TimeSpan.Zero;
            System.TimeSpan temp = System.TimeSpan.FromSeconds (FIGHT.BreakDuration) - BreakMem;
            string str = temp.ToString (@"ss\.f");
            tbx_clock.Text = str;
            tbx_alt_clock.Text = str;
            sb.lbl_clock.Content = str.Remove (str.Length - 2);
            UdpSend ("brk", ";corr", null);
          }
        }
      }
      BKUP ();
    }

    private void btn_clockPlus_Click (object sender, System.Windows.RoutedEventArgs e) {
      // Same step rule as btn_clockMinus_Click: 1 s, or 10 s when SystemParameters.SwapButtons is
      // true.
      int incr = 1;
      if (System.Windows.SystemParameters.SwapButtons) incr = 10;
      if (!FIGHT.BreakingTime) //============================================================//fightMODE
        {
        // The activity timers' plus buttons are clicked too, keeping them in step with the fight
        // clock.
        if (FIGHT.AactivityShow) btn_AactivityPlus.RaiseEvent (new System.Windows.RoutedEventArgs (System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        if (FIGHT.BactivityShow) btn_BactivityPlus.RaiseEvent (new System.Windows.RoutedEventArgs (System.Windows.Controls.Primitives.ButtonBase.ClickEvent));

        // The clock may not pass the end of the current round, CurrentRound * Duration. Example:
        // round 1 with a Duration of 180 and Clock 179.5 s cannot add 1 s, so it is clamped to 180
        // s.
        if (FIGHT.Clock.TotalSeconds + incr <= FIGHT.CurrentRound * FIGHT.RoundsList[FIGHT.CurrentRound - 1].Duration)
        {
          FIGHT.Clock += System.TimeSpan.FromSeconds (incr);
          string temp = GetClock ();

          tbx_clock.Text = temp;
          tbx_alt_clock.Text = temp;
          sb.lbl_clock.Content = temp.Remove (temp.Length - 2);
          UdpSend ("clk", ";corr", null);
        }
        else
        {
          // Clamps to the round end, and sends ";corr" only if the clock was not already there.
          if (FIGHT.Clock.TotalSeconds != FIGHT.CurrentRound * FIGHT.RoundsList[FIGHT.CurrentRound - 1].Duration)
          {
            FIGHT.Clock = System.TimeSpan.FromSeconds (FIGHT.CurrentRound * FIGHT.RoundsList[FIGHT.CurrentRound - 1].Duration);
            string temp = GetClock ();

            tbx_clock.Text = temp;
            tbx_alt_clock.Text = temp;
            sb.lbl_clock.Content = temp.Remove (temp.Length - 2);
            UdpSend ("clk", ";corr", null);
          }
        }
        // Kept in ClockMem so the next start counts on from the corrected value.
        ClockMem = FIGHT.Clock;
      }
      else //=========================================================================//breakMODE
      {
        // The test reduces to BreakMem + incr <= BreakDuration, so elapsed break time never
        // exceeds the break length.
        if (FIGHT.BreakDuration - BreakMem.TotalSeconds - incr >= 0)
        {
          BreakMem += System.TimeSpan.FromSeconds (incr);
          System.TimeSpan temp = System.TimeSpan.FromSeconds (FIGHT.BreakDuration) - BreakMem;
          string str = temp.ToString (@"ss\.f");
          tbx_clock.Text = str;
          tbx_alt_clock.Text = str;
          sb.lbl_clock.Content = str.Remove (str.Length - 2);
          UdpSend ("brk", ";corr", null);
        }
        else
        {
          if (BreakMem.TotalSeconds != FIGHT.BreakDuration)
          {
            // Clamps to the full break length, leaving 0 s, which shows as "00.0".
            BreakMem = System.TimeSpan.FromSeconds (FIGHT.BreakDuration);
            string str = (System.TimeSpan.FromSeconds (FIGHT.BreakDuration) - BreakMem).ToString (@"ss\.f");
            tbx_clock.Text = str;
            tbx_alt_clock.Text = str;
            sb.lbl_clock.Content = str.Remove (str.Length - 2);
            UdpSend ("brk", ";corr", null);
          }
        }
      }
      BKUP ();
    }
    //=====================================
    private void TimerAinjury_Tick (object sender, System.EventArgs e) {
      // Elapsed injury time since dtAinjuryMem plus the AinjuryMem offset, recomputed on each
      // timerAinjury tick.
      FIGHT.Ainjury = System.DateTime.Now - dtAinjuryMem;
      FIGHT.Ainjury += AinjuryMem;
      // At the limit the value is saved, ";stopEnd" is sent and the timer stops; the display
      // update below still runs once with the final value.
      if (FIGHT.Ainjury.TotalSeconds >= FIGHT.InjuryTimeDuration) {
        AinjuryMem = FIGHT.Ainjury;
        UdpSend ("ij1", ";stopEnd", null);
        try {
          // A missing or unreadable sound file throws on Play; it is caught so the timer is still
          // stopped.
          System.Media.SoundPlayer simpleSound = new System.Media.SoundPlayer ("Sounds\\endOfInjury.wav");
          simpleSound.Play ();
        }
        catch (System.Exception ex) {
          System.Diagnostics.Debug.WriteLine (ex.Message);
        }
        timerAinjury.Stop ();
      }
      // AinjMem holds the last text drawn, so labels change only when the "m:ss" text changes.
      string temp = GetAItime ("ai");
      if (AinjMem != temp)
      {
        AinjMem = temp;
        // The scoreboard labels are written only when FIGHT.AinjuryShow is set; the window's own
        // text boxes are always updated.
        if (FIGHT.AinjuryShow)
        {
          sb.lbl_AtimeClock.Content = temp;
          if ((string)sb.lbl_AtimeLabel.Content != "BLEEDING")
            sb.lbl_AtimeLabel.Content = "BLEEDING";
        }
        tbk_Ainjury.Text = "Bleeding";
        tbx_Ainjury.Text = temp;
        tbx_alt_Ainjury.Text = temp;

        // UDPaInjmem holds the last value sent, so "ij1" and BKUP run once per changed second.
        if (UDPaInjmem != temp)
        {
          UDPaInjmem = temp;
          UdpSend ("ij1", null, null);
          BKUP ();
        }
      }
    }

    /// <summary>
    /// Mirror of TimerAinjury_Tick for side B, using dtBinjuryMem, BinjuryMem, timerBinjury,
    /// BinjMem, UDPbInjmem and "ij2".
    /// </summary>
    private void TimerBinjury_Tick (object sender, System.EventArgs e) {
      FIGHT.Binjury = System.DateTime.Now - dtBinjuryMem;
      FIGHT.Binjury += BinjuryMem;
      if (FIGHT.Binjury.TotalSeconds >= FIGHT.InjuryTimeDuration) {
        BinjuryMem = FIGHT.Binjury;
        UdpSend ("ij2", ";stopEnd", null);
        try {
          System.Media.SoundPlayer simpleSound = new System.Media.SoundPlayer ("Sounds\\endOfInjury.wav");
          simpleSound.Play ();
        }
        catch (System.Exception ex) {
          System.Diagnostics.Debug.WriteLine (ex.Message);
        }
        timerBinjury.Stop ();
      }
      string temp = GetAItime ("bi");
      if (BinjMem != temp)
      {
        BinjMem = temp;
        if (FIGHT.BinjuryShow)
        {
          sb.lbl_BtimeClock.Content = temp;
          if ((string)sb.lbl_BtimeLabel.Content != "BLEEDING")
            sb.lbl_BtimeLabel.Content = "BLEEDING";
        }
        tbk_Binjury.Text = "Bleeding";
        tbx_Binjury.Text = temp;
        tbx_alt_Binjury.Text = temp;

        if (UDPbInjmem != temp)
        {
          UDPbInjmem = temp;
          UdpSend ("ij2", null, null);
          BKUP ();
        }
      }
    }
    //============================================================================================
    //    UDP
    //============================================================================================
    public void UdpSend (string type, string message = null, System.Net.IPEndPoint ip = null) {
      // The message argument is a suffix, such as ";start", that most types append after their
      // fields. Types with no case send message as it was passed; a null message then sends only
      // ";\r\n".
      try {
        switch (type) {
          case "clk":
            // The value comes from the scoreboard label, so callers set the label first. Example:
            // label "2:40" with ";stop" sends "clk;2:40;stop;\r\n".
            message = type + ";" + sb.lbl_clock.Content + message;
            break;

          case "brk":
            message = type + ";" + sb.lbl_clock.Content + message;
            break;

          case "esd":
            message = type + ";" + sb.lbl_cdownClock.Content + message;
            break;

          case "sc1":
            // One message carries both scores, "sc1;<A>;sc2;<B>".
            message = type + ";" + tbk_Ascore.Text + ";sc2;" + tbk_Bscore.Text + message;
            break;

          case "wg1":
            message = type + ";" + FIGHT.Awarning + ";wg2;" + FIGHT.Bwarning + message;
            break;

          case "ct1":
            message = type + ";" + (FIGHT.Acautions) + ";ct2;" + FIGHT.Bcautions + message;
            break;

          case "mch":
            // Field order: fight number, quoted round, sport, mat name, each fighter's colour and
            // text colour, IDDB, the first round's duration, and cntDown or cntUp.
            message = type + ";" + (FIGHT.FightNumber) + ";'" + FIGHT.Round + " ';" + FIGHT.Sport + ";" + (FIGHT.MatName) + ";" + FIGHT.FightersList[0].Color + ";"
              + FIGHT.FightersList[0].TextColor + ";" + FIGHT.FightersList[1].Color + ";" + FIGHT.FightersList[1].TextColor + ";"
                + (FIGHT.IDDB) + ";" + (FIGHT.RoundsList[0].Duration) + ";" + ((FIGHT.CountDown) ? "cntDown" : "cntUp") + message;
            break;

          case "wt1":
          case "wt2":
            // "wt1" and "wt2" both send the same message with both fighters, each as "name(team)".
            message = "wt1;" + FIGHT.FightersList[0].DisplayName + @"(" + FIGHT.FightersList[0].TeamAlternateName + ");" +
              "wt2;" + FIGHT.FightersList[1].DisplayName + @"(" + FIGHT.FightersList[1].TeamAlternateName + ")" +
              message;
            break;

          case "avt":
            // No ";" separates the type from the value here.
            message = type + FIGHT.Avantage + message;
            break;

          case "wmh":
            string victory = null;
            // A VictoryID below 0 means no victory detail. Otherwise " ;winner-loser name" is
            // appended from RankingPointsList at that index.
            if (FIGHT.VictoryID >= 0)
              victory = ";" + FIGHT.RankingPointsList[FIGHT.VictoryID].Winner + "-"
                + FIGHT.RankingPointsList[FIGHT.VictoryID].Loser + " "
                + FIGHT.RankingPointsList[FIGHT.VictoryID].AlternateName;
            switch (FIGHT.Winner) {
              case Color.None:
                message = type + ";(   )" + victory + message;
                break;

              case Color.Red:
                message = type + ";" + FIGHT.FightersList[0].DisplayName + @"(" + FIGHT.FightersList[0].TeamAlternateName + ")" + victory + message;
                break;

              case Color.White:
                message = type + ";" + FIGHT.FightersList[1].DisplayName + @"(" + FIGHT.FightersList[1].TeamAlternateName + ")" + victory + message;
                break;
              default:
                // An unmatched Winner value drops both the victory detail and the suffix.
                message = type + ";noWinner";
                break;
            }
            break;

          case "mat":
            message = type + global::BrivaTec.Properties.Settings.Default.MatSetup + ";ip;Ver" + message;
            break;

          case "ac1":
          case "ac2":
            switch (type) {
              case "ac1":
                message = "ac1;" + GetAItime ("aa") + message;
                break;

              case "ac2":
                message = "ac2;" + GetAItime ("ba") + message;
                break;
            }
            break;

          case "ij1":
          case "ij2":
            switch (type) {
              case "ij1":
                message = "ij1;" + GetAItime ("ai") + message;
                break;

              case "ij2":
                message = "ij2;" + GetAItime ("bi") + message;
                break;
            }
            break;

          case "ch1":
          case "ch2":
            message = type + message;
            break;

          case "ref":
            // Lists every referee in order as ";role;name(number)". With no referees, only "ref"
            // is sent.
            message = type;
            for (int i = 0; i < FIGHT.RefereesList.Count; i++) {
              message = message + ";" + FIGHT.RefereesList[i].Role + ";" + FIGHT.RefereesList[i].Name + @"(" + FIGHT.RefereesList[i].Number + @")";
            }
            break;

          case "pre":
            message = type + ";";
            break;

          case "ukn":
            // Echoes the unrecognised request text back to the sender.
            message = "!UnkonwnRequest! -> '" + message + "'";
            break;

          case "hel":
            message = "hello !";
            break;

          case "bye":
            message = "bybye !";
            break;
        }
        System.Diagnostics.Debug.WriteLine ("UDPOUT=>" + message);
        // ASCII encoding turns any non-ASCII character, such as an accented name, into '?'.
        byte[] buffer = System.Text.Encoding.ASCII.GetBytes (message + ";\r\n");
        // Without an endpoint the message goes to sending_end_point; replies to requests pass the
        // requester's endpoint instead.
        if (ip == null)
          UDPsck.SendTo (buffer, sending_end_point);
        else UDPsck.SendTo (buffer, ip);
      }
      catch (System.Exception ex) {
        // With no debugger attached, send errors are appended with the date to a log file; under a
        // debugger they go to debug output.
        if (!System.Diagnostics.Debugger.IsAttached) {
          // The path is rooted, so on Windows the file sits at the root of the current drive.
          string path = @"/UWWerror.log";
          // Append to the file, so earlier errors are kept.
          using (System.IO.StreamWriter sw = System.IO.File.AppendText (path)) {
            sw.WriteLine (System.DateTime.Now.ToShortDateString () + "   ->   " + ex.Message);
          }
        }
        else
          System.Diagnostics.Debug.WriteLine (ex.Message);
      }
    }

    private void UdpListen (int port) {
      // The socket always binds port 33000 on all local addresses; the port argument is used only
      // as the destination port for replies.
      System.Net.IPEndPoint ip = new System.Net.IPEndPoint (System.Net.IPAddress.Any, 33000);
      UDPcommands = new System.Net.Sockets.UdpClient (ip);
      // Receive blocks and the loop never exits, so this method must run off the UI thread.
      while (true) {
        byte[] receivedBytes = UDPcommands.Receive (ref ip);
        // The whole datagram is matched as is, with no trimming, so "clock\n" falls to the default
        // case and is answered as unknown.
        string receivedCommand = System.Text.Encoding.ASCII.GetString (receivedBytes, 0, receivedBytes.Length);
        System.Diagnostics.Debug.WriteLine ("UDP RQST from " + ip + "   =>   " + receivedCommand);
        // Receive replaced ip with the sender's endpoint; its address is kept for the reply.
        System.Net.IPAddress senderAddress = ip.Address;
        string type = null, message = null;
        switch (receivedCommand) {
          case "clock":
            type = "clk";
            break;

          case "break":
            type = "brk";
            break;

          case "period":
            type = "prd";
            break;   //not implemented

          case "scores":
            type = "sc1";
            break;

          case "warnings":
            type = "wg1";
            break;

          case "informations":
            type = "mch";
            break;

          case "wrestlers":
            type = "wt1";
            break;

          case "winners":
            type = "win";
            break;   //not implemented

          case "avantages":
            type = "avt";
            break;

          case "winmatch":
            type = "wmh";
            break;

          case "referees":
            type = "ref";
            break;

          case "ident":
            type = "mat";
            break;

          case "ac1":
            type = "ac1";
            break;

          case "ac2":
            type = "ac2";
            break;

          case "ij1":
            type = "ij1";
            break;

          case "ij2":
            type = "ij2";
            break;

          case "cr1":
            type = "cr1";
            System.Diagnostics.Debug.WriteLine ("Challenge Request RED");
            break;

          case "cr2":
            type = "cr2";
            System.Diagnostics.Debug.WriteLine ("Challenge Request BLUE");
            break;

          case "act":
            type = "act";
            System.Diagnostics.Debug.WriteLine ("Bumper activity");
            break;

          default:
            type = "ukn";
            message = receivedCommand;
            break;
        }
        // WPF controls may only be touched on the UI thread, so each action is queued through the
        // Dispatcher. type, message and senderAddress are declared inside the loop, so each queued
        // lambda keeps its own values.
        if (type != null) {
          if (type == "cr1" || type == "cr2")
            System.Windows.Application.Current.Dispatcher.BeginInvoke ((System.Action) (() => UdpRequest (type)));
          else if (type == "act")
            System.Windows.Application.Current.Dispatcher.BeginInvoke ((System.Action) (() => ActivityBumper ()));
          else System.Windows.Application.Current.Dispatcher.BeginInvoke ((System.Action) (() => UdpSend (type, message, new System.Net.IPEndPoint (senderAddress, port))));
        }
      }
    }

    /// <summary>
    /// Handles an "act" datagram: all four bumper indicators are made visible and each one's fill
    /// flips between ForestGreen and DarkGreen, so every press shows a change.
    /// </summary>
    private void ActivityBumper () {
      elp_AbumpersActivity.Visibility = System.Windows.Visibility.Visible;
      // The check compares against the brush object from Brushes.ForestGreen; any other fill,
      // including the first one, becomes ForestGreen.
      if (elp_AbumpersActivity.Fill == System.Windows.Media.Brushes.ForestGreen)
        elp_AbumpersActivity.Fill = System.Windows.Media.Brushes.DarkGreen;
      else elp_AbumpersActivity.Fill = System.Windows.Media.Brushes.ForestGreen;

      elp_BbumpersActivity.Visibility = System.Windows.Visibility.Visible;
      if (elp_BbumpersActivity.Fill == System.Windows.Media.Brushes.ForestGreen)
        elp_BbumpersActivity.Fill = System.Windows.Media.Brushes.DarkGreen;
      else elp_BbumpersActivity.Fill = System.Windows.Media.Brushes.ForestGreen;

      elp_alt_AbumpersActivity.Visibility = System.Windows.Visibility.Visible;
      if (elp_alt_AbumpersActivity.Fill == System.Windows.Media.Brushes.ForestGreen)
        elp_alt_AbumpersActivity.Fill = System.Windows.Media.Brushes.DarkGreen;
      else elp_alt_AbumpersActivity.Fill = System.Windows.Media.Brushes.ForestGreen;

      elp_alt_BbumpersActivity.Visibility = System.Windows.Visibility.Visible;
      if (elp_alt_BbumpersActivity.Fill == System.Windows.Media.Brushes.ForestGreen)
        elp_alt_BbumpersActivity.Fill = System.Windows.Media.Brushes.DarkGreen;
      else elp_alt_BbumpersActivity.Fill = System.Windows.Media.Brushes.ForestGreen;
    }
    //============================================================================================
    //    UDP:=>FIN
    //============================================================================================

    private void Window_Closed (object sender, System.EventArgs e) {
      // State is saved and "bye" sent before the application shuts down.
      BKUP ();
      UdpSend ("bye", null, null);
      System.Windows.Application.Current.Shutdown ();
      Close ();
    }
  }
}
