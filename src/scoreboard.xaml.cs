/*
 * Score display window that looks up its animations by key once and exposes them to its owner. Its
 * position and state are restored from the shared Setups instance on load. They are written back
 * after each mouse press or double-click, followed by the owner's BKUP call. Closing is refused
 * until IsMainCommand is set, and Alt+B runs the owner's start/stop action, so the owner has to be
 * a MainWindow.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Timers;
using System.Diagnostics;
using System.Windows.Media.Effects;

namespace BrivaTec {
  public partial class ScoreBoard : Window {

    /// <summary>
    /// A resource of another type leaves a field null because of the as cast, while a missing key
    /// makes FindResource throw.
    /// </summary>
    public Storyboard sbAin, sbAout, sbBin, sbBout, sbWINin;
    public Storyboard sbAcautions, sbBcautions;
    public Storyboard sbChallengeIN, sbChallengeBlink, sbChallengeOUT;

    /// <summary>
    /// Must be true before Close can succeed, because while it is false Window_Closing cancels
    /// every close request.
    /// </summary>
    public bool IsMainCommand = false;

    public ScoreBoard() {

      InitializeComponent();
      if (!Debugger.IsAttached)
        this.Cursor = Cursors.None;

      sbAin = this.FindResource("StoryAtimeIN") as Storyboard;
      sbAout = this.FindResource("StoryAtimeOUT") as Storyboard;
      sbBin = this.FindResource("StoryBtimeIN") as Storyboard;
      sbBout = this.FindResource("StoryBtimeOUT") as Storyboard;
      sbWINin = this.FindResource("StoryWinIN") as Storyboard;

      sbAcautions = this.FindResource("StoryAcautionsBlink") as Storyboard;
      sbBcautions = this.FindResource("StoryBcautionsBlink") as Storyboard;

      sbChallengeIN = this.FindResource("StoryChallengeIN") as Storyboard;
      sbChallengeBlink = this.FindResource("StoryChallengeBlink") as Storyboard;
      sbChallengeOUT = this.FindResource("StoryChallengeOUT") as Storyboard;

    }

    private void Window_Loaded(object sender, RoutedEventArgs e) {

      this.Left = Setups.Instance.ScoreBoardX;
      this.Top = Setups.Instance.ScoreBoardY;
      this.WindowState = Setups.Instance.ScoreBoardState;

    }

    private void Window_MouseDown(object sender, MouseButtonEventArgs e) {

      if (e.ChangedButton == MouseButton.Left) this.DragMove();

      SetSetup();
    }

    private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e) {

      if (!IsMainCommand)
        e.Cancel = true;

    }

    private void Window_MouseDoubleClick(object sender, MouseButtonEventArgs e) {
      if (e.ChangedButton == MouseButton.Left)
        // The same as the window's Maximize button
        if (this.WindowState == WindowState.Maximized)
          this.WindowState = WindowState.Normal;
        else this.WindowState = WindowState.Maximized;

      SetSetup();
    }

    private void SetSetup() {
      MainWindow owner = this.Owner as MainWindow;
      // Convert.ToInt32 rounds the double coordinates to the nearest integer, with halves going to
      // the even value.
      Setups.Instance.ScoreBoardX = Convert.ToInt32(this.Left);
      Setups.Instance.ScoreBoardY = Convert.ToInt32(this.Top);
      Setups.Instance.ScoreBoardState = this.WindowState;
      owner.BKUP();
    }

    private void Window_KeyDown(object sender, KeyEventArgs e) {

      // With Alt held, WPF reports the letter in SystemKey rather than Key, so B is checked there.
      // Alt combined with any other modifier does not match.
      if (Keyboard.Modifiers == ModifierKeys.Alt && e.SystemKey == Key.B) {
        MainWindow owner = this.Owner as MainWindow;
        owner.btn_startStopAction();
      }
    }

  }

}
