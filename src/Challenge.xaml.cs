/*
 * Runs the small window where the operator handles one side's challenge request: accept or cancel
 * it, then report it won or lost. Every button goes through one click handler. That handler first
 * stops the owner's request animations and hides its request grids. It then branches on the
 * button's XAML name and sends a UDP message keyed by the side number. Closing the window queues
 * the owner's outgoing challenge animation and clears the fight's ChallengeRunning flag, and every
 * handler needs the owner to be a MainWindow.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
namespace BrivaTec
{
    /// <summary>
    /// Interaction logic for challenge.xaml
    /// </summary>
    public partial class Challenge : Window
    {
        /// <summary>
        /// Side number: 1 selects the fight's ChallengeA flag and 2 selects ChallengeB when a loss
        /// is reported, and it is appended to the UDP key.
        /// </summary>
        private int who;
        public  int Who
        {
            get { return who; }
            set
            {
                who = value;
            }
        }
        public Challenge(Fight fight,int who)
        {
            InitializeComponent();
            Who = who;
            // Won and Lost stay hidden until the challenge is accepted, so no result can be
            // reported first.
            btn_challengeWon.Visibility = Visibility.Hidden;
            btn_challengeLost.Visibility = Visibility.Hidden;
        }
        private void Challenge_Click(object sender, RoutedEventArgs e)
        {

            MainWindow wnd = Owner as MainWindow;

            // These steps run for every button before the branch below, so any click ends the
            // request animation for both sides.
            wnd.sb.sbAin.Stop();
            wnd.sb.sbBin.Stop();
            wnd.sb.sbAout.Stop();
            wnd.sb.sbBout.Stop();
            wnd.FIGHT.ChallengeAnimationContinue = false;

            wnd.grd_ChallengeArqst.Visibility = Visibility.Hidden;
            wnd.grd_ChallengeBrqst.Visibility = Visibility.Hidden;

            wnd.grd_alt_ChallengeArqst.Visibility = Visibility.Hidden;
            wnd.grd_alt_ChallengeBrqst.Visibility = Visibility.Hidden;

            Button b = (Button)sender;
            // Routing depends on the Name values set in XAML; a renamed button matches no case,
            // and only the shared steps above run.
            switch (b.Name)
            {
                case "btn_challengeAccepted":
                    btn_challengeWon.Visibility = Visibility.Visible;
                    btn_challengeWon.IsEnabled = true;
                    btn_challengeLost.Visibility = Visibility.Visible;
                    btn_challengeLost.IsEnabled = true;
                    btn_challengeAccepted.IsEnabled = false;
                    btn_challengeCanceled.Visibility = Visibility.Hidden;
                    wnd.sb.lbl_challenge.Content = "CHALLENGE";
                    // With Who 2 the key is "ch2"; the value is ";v;" here, ";r;" on cancel, and
                    // ";v;w" or ";v;l" with the result.
                    wnd.UdpSend("ch" + Who, ";v;", null);

                    break;
                case "btn_challengeCanceled":
                    wnd.sb.lbl_challenge.Content = "CHALLENGE CANCELED";
                    wnd.UdpSend("ch" + Who, ";r;", null);
                    wnd.StopChallengeBlink();
                    // The window closes after one second so the canceled text stays visible first;
                    // the timer stops on its first tick.
                    DispatcherTimer dt = new DispatcherTimer(DispatcherPriority.Background);
                    dt.Interval = TimeSpan.FromSeconds(1);
                    dt.IsEnabled = true;
                    dt.Tick += (object s, EventArgs ev) => { dt.Stop(); Close(); };
                    break;
                case "btn_challengeWon":
                    wnd.sb.lbl_challenge.Content = "CHALLENGE WON";
                    wnd.UdpSend("ch" + Who, ";v;w", null);
                    Close();
                    break;
                case "btn_challengeLost":
                    wnd.sb.lbl_challenge.Content = "CHALLENGE LOST";
                    wnd.UdpSend("ch" + Who, ";v;l", null);
                    // Only a loss clears the side's challenge flag; a win leaves it set, and a Who
                    // other than 1 or 2 changes no flag.
                    switch (Who)
                    {
                        case 1:
                            wnd.FIGHT.ChallengeA = false;
                            break;
                        case 2:
                            wnd.FIGHT.ChallengeB = false;
                            break;
                    }
                    Close();
                    break;
            }
        }

        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
                DragMove();
        }
        private void Window_Closed(object sender, EventArgs e)
        {
            MainWindow wnd = Owner as MainWindow;
            wnd.FIGHT.ChallengeRunning = false;
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            MainWindow wnd = Owner as MainWindow;
            wnd.FIGHT.ChallengeAnimationContinue = false;
            // The outgoing animation starts four seconds after Begin. Closing starts it, not the
            // click handler, so it also runs when the window is closed some other way.
            wnd.sb.sbChallengeOUT.BeginTime = TimeSpan.FromSeconds(4);

            wnd.sb.sbChallengeOUT.Begin();
            // Completed is detached first, so the handler runs once however many windows were
            // opened so far.
            wnd.sb.sbChallengeOUT.Completed -= wnd.SbChallengeOUT_Completed;
            wnd.sb.sbChallengeOUT.Completed += wnd.SbChallengeOUT_Completed;
            wnd.FIGHT.ChallengeRunning = false;
            wnd.Focus();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            // With Alt held, WPF reports the letter in SystemKey rather than Key; the exact Alt
            // match means Ctrl+Alt+B does not trigger the owner's start/stop action.
            if (Keyboard.Modifiers == ModifierKeys.Alt && e.SystemKey == Key.B)
            {
                MainWindow wnd = Owner as MainWindow;
                wnd.btn_startStopAction();
            }
        }
    }
}
