/*
 * Reads command-line arguments to decide whether the scoreboard is shown, then builds the main
 * window with the assembly version in its title.
 */
using System;
using System.Windows;
using System.Reflection;

namespace BrivaTec {

  public partial class App : Application {

    internal bool ShowScoreBoard { get; set; }

    protected override void OnStartup(StartupEventArgs e) {

      this.ShowScoreBoard = true;

      // Only the exact, case-sensitive argument noscoreboard clears the flag, and any other
      // argument is ignored.
      foreach (String s in e.Args) {
        switch (s) {
          case "noscoreboard":
            this.ShowScoreBoard = false;
            break;

          default:
            break;

        }

      }

      base.OnStartup(e);
    }

    private void Application_Startup(object sender, StartupEventArgs e) {

      MainWindow window = new MainWindow();
      window.Title = "GARRORIX timing   " + Assembly.GetExecutingAssembly().GetName().Version.ToString();
      window.Title += "   !!! BETA VERSION !!!";

      window.Show();

    }

  }

}
