/*
 * Lets the operator raise a challenge for side A or B, or end a running one, by setting flags on
 * the fight held by the owning MainWindow; the window itself keeps no state.
 */
using System.Windows;
using System.Windows.Controls;
using System.Security.Cryptography;


namespace BrivaTec
{
    /// <summary>
    /// Logique d'interaction pour ChallengeBumper.xaml
    /// </summary>
    public partial class ChallengeBumper : Window
    {
        public ChallengeBumper()
        {
            InitializeComponent();
        }

        #region events
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }
        #endregion

        #region Buttons action
        private void Button_Click(object sender, RoutedEventArgs e)
        {
			var wnd = Owner as MainWindow;

            var btn = (Button)sender;
            // The button name picks the side, so one handler serves both buttons; any other name
            // does nothing.
            switch (btn.Name)
            {
                case "btn_Aauto":
                    wnd.FIGHT.ChallengeA = true;
                    
                    break;
                case "btn_Bauto":
                    wnd.FIGHT.ChallengeB = true;
                    


                    break;
            }
        }

        private void btn_resetChallenge_Click(object sender, RoutedEventArgs e)
        {
			var wnd = Owner as MainWindow;

			// Only ChallengeRunning is written here; the side flags are not touched.
			wnd.FIGHT.ChallengeRunning = false;
        }
        #endregion
    }
}
