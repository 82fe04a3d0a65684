/*
 * Main scoring window: it holds the current match, keeps the match, injury and activity clocks,
 * shows the scoreboard, overlay and challenge windows, sends state changes over UDP and reports
 * finished matches to a remote server. At construction it builds the UI, restores settings, wires
 * the 10 ms clock timers and then either resumes the saved match or loads a built-in default one.
 * Closed matches that could not be reported are kept in a settings string; at startup they are
 * sent again one at a time through CloseMatch and removed once accepted. Window position and state
 * are written by SetSetup and read back in Window_Loaded, both going through BKUP.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Microsoft.Win32;
using System.Threading.Tasks;
using System.Windows.Threading;
using System.Windows.Markup;
using System.Linq.Expressions;
using Newtonsoft.Json;

namespace BrivaTec
{
    /// <summary>
    /// Logique d'interaction pour MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Scoreboard, overlay and challenge windows are created once with the main window and
        /// reused for its whole lifetime.
        /// </summary>
        public ScoreBoard sb = new ScoreBoard();
        Incrustation inc = new Incrustation();
        ChallengeBumper cb = new ChallengeBumper();
        public int MatchNum;
        /// <summary>
        /// Both limits are read from application settings once, when the window is constructed;
        /// later changes to the settings do not reach these fields until the next start.
        /// </summary>
        private int ScoreLimit = Properties.Settings.Default.ScoreLimit;
        private int BreakDuration = Properties.Settings.Default.BreakDuration;

        #region MEMORY VARIABLES

        // Memory for values (to be sent thru UDP only when values are modified)
        private String Hmem = null;
        /// <summary>
        /// Each of these holds the last string sent for its value; a new value is only sent when it
        /// differs, so a null start makes the first value always go out.
        /// </summary>
        private String AinjMem = null;
        private String BinjMem = null;
        private String UDPmem = null;
        private String UDPaActmem = null;
        private String UDPbActmem = null;
        private String UDPaInjmem = null;
        private String UDPbInjmem = null;

        /// <summary>
        /// Datagram socket over IPv4; its use is not in this code.
        /// </summary>
        Socket UDPsck = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);

        // UDP commands to InitBox
        UdpClient UDPcommands = new UdpClient();
        /// <summary>
        /// Commands go out as broadcast on port 50000, and the receiving endpoint listens on the
        /// same port on any local address.
        /// </summary>
        IPEndPoint sending_end_point = new IPEndPoint(IPAddress.Broadcast, 50000);
        IPEndPoint Receiving_end_point = new IPEndPoint(IPAddress.Any, 50000);

        // Memory for main clock
        DateTime dtClockMem = new DateTime();
        /// <summary>
        /// Each clock is kept as a pair: the DateTime of the last start and the TimeSpan already
        /// elapsed before it, so pausing only needs to add the running span.
        /// </summary>
        TimeSpan ClockMem = new TimeSpan();

        // Timers
        DispatcherTimer timerTiming = new DispatcherTimer();

        // Memory for Ainjury clock
        DateTime dtAinjuryMem = new DateTime();
        TimeSpan AinjuryMem = new TimeSpan();

        // Timers
        DispatcherTimer timerAinjury = new DispatcherTimer();

        // Memory for Binjury clock
        DateTime dtBinjuryMem = new DateTime();
        TimeSpan BinjuryMem = new TimeSpan();

        // Timers
        DispatcherTimer timerBinjury = new DispatcherTimer();

        // Memory for Aactivity clock
        DateTime dtAactivityMem = new DateTime();
        TimeSpan AactivityMem = new TimeSpan();

        // Memory for Bactivity clock
        DateTime dtBactivityMem = new DateTime();
        TimeSpan BactivityMem = new TimeSpan();

        /// <summary>
        /// Flags for the A and B activity clocks, both starting false.
        /// </summary>
        bool AactPlayed = false, BactPlayed = false;

        /// <summary>
        /// Elapsed break time between rounds, measured against BreakDuration.
        /// </summary>
        TimeSpan BreakMem = new TimeSpan();

        // Used for new match delay function
        DispatcherTimer newMatch = new DispatcherTimer();

        // flag used while loading DB
        bool Load = false;
        #endregion

        #region MOUSE DRAG AND DROP

        /// <summary>
        /// Drag state: isDown and isDragging track the press and the drag, startPoint is where the
        /// press began, and realDragSource is the element being moved.
        /// </summary>
        bool needSetTime = false;
        bool isDown;
        public int time = 0;
        bool isDragging;
        Point startPoint;
        UIElement realDragSource;
        /// <summary>
        /// A detached element, never placed in the visual tree, that is kept for the drag logic.
        /// </summary>
        UIElement dummyDragSource = new UIElement();

        #endregion

        // Definition of all classes used in main UI
        public Fight FIGHT = new Fight();
        /// <summary>
        /// FIGHTS holds a list of matches, and FIGHTSCLOSED holds the queue of finished matches
        /// still to be reported; both use Fight as a list container.
        /// </summary>
        public Fight FIGHTS = new Fight();
        public Fight FIGHTSCLOSED = new Fight();

        #region STORYBOARD DEFINITIONS

        public Storyboard sbAactivityBlink = null; // Declares the dummy storyboard for activity blink
        public Storyboard sbBactivityBlink = null; // Declares the dummy storyboard for activity blink
        public Storyboard sbAinjuryBlink = null; // Declares the dummy storyboard for injury blink
        public Storyboard sbBinjuryBlink = null; // Declares the dummy storyboard for injury blink
        public Storyboard sbAchallengeRequest = null; // Declares the dummy storyboard for challengeRequeste blink
        public Storyboard sbBchallengeRequest = null; // Declares the dummy storyboard for challengeRequeste blink
        public Storyboard sbAaltchallengeRequest = null; // Declares the dummy storyboard for challengeRequeste blink
        public Storyboard sbBaltchallengeRequest = null; // Declares the dummy storyboard for challengeRequeste blink
        /// <summary>
        /// Progress bar storyboard, assigned in the constructor like the blink storyboards above.
        /// </summary>
        public Storyboard sbProgressBar = null;

        #endregion

        /// <summary>
        /// Network adapters are listed once, when the window is constructed; adapters added later
        /// are not in this array.
        /// </summary>
        NetworkInterface[] NetAdapters = NetworkInterface.GetAllNetworkInterfaces();

        //auth
        private void auth()
        {
            // Token request: all credentials go in the query string, and the call blocks until the
            // server answers.
            var request = WebRequest.Create("https://auth.scoring.example/oauth/v2/token?grant_type=https://grants.scoring.example/grants/api_key&client_id=YOUR_CLIENT_ID&client_secret=YOUR_CLIENT_SECRET&api_key=YOUR_API_KEY");
            request.ContentType = "application/json; charset=utf-8";

            var response = (HttpWebResponse)request.GetResponse();

            var streamReader = new StreamReader(response.GetResponseStream());
            var results = streamReader.ReadToEnd();

            // The response body is parsed as JSON, and its access_token field is used as the
            // bearer token for the second call.
            var obj = Newtonsoft.Json.Linq.JObject.Parse(results);
            var access_token = (string)obj.SelectToken("access_token");


            //test appli
            var request2 = WebRequest.Create("https://auth.scoring.example/api/json/scoreboard/sport-event");
            request2.ContentType = "application/json; charset=utf-8";
            request2.Headers.Add("Authorization", "Bearer " + access_token);
            var response2 = (HttpWebResponse)request2.GetResponse();
            var streamReader2 = new StreamReader(response2.GetResponseStream());
            var results2 = streamReader2.ReadToEnd();

            var obj2 = Newtonsoft.Json.Linq.JObject.Parse(results2);
            var access_token2 = (string)obj2.SelectToken("access_token");
        }

        public MainWindow()
        {
            // BuildWindow and InitSetup run before anything else, so controls and setups exist
            // before UdpSend, the resource lookups and the match restore use them.
            BuildWindow();

            DataContext = this;

            InitSetup();

            // send a message to make the init box understand if we shouldblink
            UdpSend("hel");

            // Get storyboard resources amd assign them to the declared storyboard
            sbAactivityBlink = this.FindResource("storyAactivityBlink") as Storyboard;
            // FindResource throws if a key is missing, while the "as" cast gives null if the
            // resource is not a Storyboard.
            sbBactivityBlink = this.FindResource("storyBactivityBlink") as Storyboard;
            sbAinjuryBlink = this.FindResource("storyAinjuryBlink") as Storyboard;
            sbBinjuryBlink = this.FindResource("storyBinjuryBlink") as Storyboard;
            sbAchallengeRequest = this.FindResource("StoryAchallengeRequested") as Storyboard;
            sbBchallengeRequest = this.FindResource("StoryBchallengeRequested") as Storyboard;
            sbAaltchallengeRequest = this.FindResource("StoryAaltchallengeRequested") as Storyboard;
            sbBaltchallengeRequest = this.FindResource("StoryBaltchallengeRequested") as Storyboard;
            sbProgressBar = this.FindResource("sbProgressBar") as Storyboard;
            // --INITIALISATION--

            // Initialise counter with Interval, Tick event and its handler method
            timerTiming.Interval = TimeSpan.FromMilliseconds(10);
            // All three clocks tick every 10 ms; the newMatch timer fires once every 7 seconds
            // while it runs.
            timerTiming.Tick += new EventHandler(TimerTiming_Tick);
            timerAinjury.Interval = TimeSpan.FromMilliseconds(10);
            timerAinjury.Tick += new EventHandler(TimerAinjury_Tick);
            timerBinjury.Interval = TimeSpan.FromMilliseconds(10);
            timerBinjury.Tick += new EventHandler(TimerBinjury_Tick); newMatch.Interval = TimeSpan.FromSeconds(7); newMatch.Tick += new EventHandler(NewMatch_Tick);

            // we ask the program to remember the closed matches that were not sent to ARENA yet
            if (Properties.Settings.Default.FightsClosedQueue != "")
                DoFightsClosedQueue();

            // Recall a match if applicable
            if (Properties.Settings.Default.Fight != "" && Properties.Settings.Default.Fight != null)
            {
                // A saved match goes through the same three steps that end LoadDefaultMatch: init,
                // fill the main UI, then fill the scoreboard.
                InitNewMatch();
                FillUI();
                FillSB();
            }

            else
            {
                // With no saved match, a two-wrestler default match is built and backed up.
                LoadDefaultMatch();
            }

            // set the default focus on the start button instead of New Match that would restart and delete the match !
            btn_startStop.Focus();

            // Switch alternateUI setup
            if (Setups.Instance.AlternateUI)
            {
                // Only one of the two layouts is visible at a time; the progress bar grid is shown
                // in both cases.
                grd_mainUI.Visibility = System.Windows.Visibility.Hidden;
                grd_alternateUI.Visibility = System.Windows.Visibility.Visible;
            }

            else
            {
                grd_alternateUI.Visibility = System.Windows.Visibility.Hidden;
                grd_mainUI.Visibility = System.Windows.Visibility.Visible;
            }

            grd_progressbar.Visibility = System.Windows.Visibility.Visible;

        }

        #region WINDOW STATE SETUPS

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Move window to saved position
            Left = Setups.Instance.UiX; Top = Setups.Instance.UiY; WindowState = Setups.Instance.UiState;

            // Shows the scoreBaord if applicable, unless the program was started with "noscoreboard"
            if (Setups.Instance.ScoreBoardShow && ((App)Application.Current).ShowScoreBoard)
                ShowScoreBoard();

            // if it's first use, ask user to do ARENA setups
            if (!Setups.Instance.News)
            {
                // The flag is set and saved before the prompt, so the welcome question appears
                // once even if the user closes the program from the dialog.
                Setups.Instance.News = true; BKUP();
                
                MessageBoxResult result = MessageBox.Show(
                "Welcome in the BETA VERSION of the brand new BrivaTec !\r\nThis is the first time you run the software on this computer, would you like to open the connection setup window ?",
                  "Welcome to BrivaTec",
                  MessageBoxButton.YesNo,
                  MessageBoxImage.Question);

                // Open connection setup window
                if (result == MessageBoxResult.Yes)
                {
                    // ShowDialog blocks until the connection window closes; Owner keeps it centred
                    // on and above this window.
                    Connection newWindow = new Connection(); newWindow.Owner = this; newWindow.ShowDialog();
                }
            }

        }

        #endregion

        #region FIGHTS CLOSED

        /// <summary>
        /// Asks whether to resend queued closed matches; on yes it blocks the UI while sending, and
        /// on no it offers to clear the queue.
        /// </summary>
        private void DoFightsClosedQueue()
        {
            MessageBoxResult result = MessageBox.Show(
            "Some ended matches still need to be sent to Arena. Would you like to do it now ?",
              "Warning",
              MessageBoxButton.YesNo,
              MessageBoxImage.Question);

            // attempt to do it : will block app while not done
            if (result == MessageBoxResult.Yes)
            {
                // JSon deserialize to obtain a Fights List
                FIGHTSCLOSED = JsonConvert.DeserializeObject<Fight>(Properties.Settings.Default.FightsClosedQueue);

                // An exception in the loop stops the remaining sends; matches not yet removed stay
                // in FIGHTSCLOSED.
                try
                {
                    // Each Fight in list is sent to Arena
                    foreach (Fight f in FIGHTSCLOSED.FightsList.ToList())
                    {
                        // Doing procedure Async to be able to wait for answer before doing two things at the same time
                        Task<bool> isClosed = CloseMatch(f);

                        // Wait for answer and if done, delete match from memory and starts over with the next one
                        if (isClosed.Result)
                            FIGHTSCLOSED.RemoveFight(f.FightNumber);
                    }
                }
                catch (Exception ex)
                {
                    Debug.WriteLine(ex.Message);
                }

                // end process message
                MessageBox.Show("Operation ended with " + FIGHTSCLOSED.FightsList.Count + " match closed remaining to send to Arena");

                // cleaning...
                if (FIGHTSCLOSED != null && FIGHTSCLOSED.FightsList.Count == 0)
                {
                    // deletes from memory
                    FIGHTSCLOSED = new Fight();

                    // deletes from file
                    Properties.Settings.Default.FightsClosedQueue = "";
                    // Settings string is cleared only when every queued match was accepted;
                    // otherwise it keeps the earlier saved queue.
                    Properties.Settings.Default.Save();
                }
            }

            // if user decides not to do it, ask to delete them from the queue
            else
            {
                MessageBoxResult result2 = MessageBox.Show(
                "Would like to delete all remaining ended matches ?",
                  "Warning",
                  MessageBoxButton.YesNo,
                  MessageBoxImage.Question);

                if (result2 == MessageBoxResult.Yes)
                {
                    // Declining both prompts leaves the queue in settings, so the first question
                    // comes back at next start.
                    FIGHTSCLOSED = new Fight();
                    Properties.Settings.Default.FightsClosedQueue = "";
                    Properties.Settings.Default.Save();
                }
            }

            // Re-writes the backup file
            BKUP();
        }

        #endregion

        /// <summary>
        /// Builds a placeholder match: two wrestlers, two 180-second rounds and a table of result
        /// types, then backs it up and shows it like a restored match.
        /// </summary>
        void LoadDefaultMatch()
        {
            Fighters WrestlerA = new Fighters();
            // Fighter order matters: CloseMatch maps Winner 1 to the first entry and Winner 2 to
            // the second, sending its IDDB.
            WrestlerA.AddFighter(new Fighters
            {
                DisplayName = "WRESTLER 1",
                FullName = "WRESTLER 1",
                Color = "#FF0000",
                TextColor = "#ffffff",
                ID = 1,
                IDDB = "1",
                TeamAlternateName = "GARRORIX",
            });

            WrestlerA.AddFighter(new Fighters
            {
                DisplayName = "WRESTLER 2",
                FullName = "WRESTLER 2",
                Color = "#0000ff",
                TextColor = "#ffffff",
                ID = 2,
                IDDB = "2",
                TeamAlternateName = "GARRORIX",
            });

            // Both rounds last 180 seconds, so a full default match is 360 seconds of wrestling
            // plus one 30-second break.
            Rounds Rounds = new Rounds();
            Rounds.AddRound(new Rounds
            {
                ID = 1,
                IDDB = "1",
                FullName = "Round 1",
                Duration = 180
            });

            Rounds.AddRound(new Rounds
            {
                ID = 2,
                IDDB = "2",
                FullName = "Round 2",
                Duration = 180
            });

            // Each result type gives ranking points to winner and loser; all entries use ID -1.
            // Example: VPO1 gives 3 to the winner and 1 to the loser.
            RankingPoints RankingPoints = new RankingPoints();
            RankingPoints.AddRankingPoints(new RankingPoints
            {
                ID = -1,
                Name = "VICTORY BY FALL",
                AlternateName = "VFA",
                Winner = 5,
                Loser = 0
            });
            RankingPoints.AddRankingPoints(new RankingPoints
            {
                ID = -1,
                Name = "VICTORY BY INJURY",
                AlternateName = "VIN",
                Winner = 5,
                Loser = 0
            });
            RankingPoints.AddRankingPoints(new RankingPoints
            {
                ID = -1,
                Name = "VICTORY BY 3 CAUTIONS",
                AlternateName = "VCA",
                Winner = 5,
                Loser = 0
            });
            RankingPoints.AddRankingPoints(new RankingPoints
            {
                ID = -1,
                Name = "VICTORY BY TECHNICAL SUPERIORITY",
                AlternateName = "VSU",
                Winner = 4,
                Loser = 0
            });
            RankingPoints.AddRankingPoints(new RankingPoints
            {
                ID = -1,
                Name = "VICTORY BY TECHNICAL SUPERIORITY",
                AlternateName = "VSU1",
                Winner = 4,
                Loser = 1
            });

            RankingPoints.AddRankingPoints(new RankingPoints
            {
                ID = -1,
                Name = "VICTORY BY POINTS",
                AlternateName = "VPO",
                Winner = 3,
                Loser = 0
            });
            RankingPoints.AddRankingPoints(new RankingPoints
            {
                ID = -1,
                Name = "VICTORY BY POINTS",
                AlternateName = "VPO1",
                Winner = 3,
                Loser = 1
            });

            RankingPoints.AddRankingPoints(new RankingPoints
            {
                ID = -1,
                Name = "VICTORY BY FORFEIT",
                AlternateName = "VFO",
                Winner = 5,
                Loser = 0
            });
            RankingPoints.AddRankingPoints(new RankingPoints
            {
                ID = -1,
                Name = "DISQUALIFICATION",
                AlternateName = "DSQ",
                Winner = 5,
                Loser = 0
            });
            RankingPoints.AddRankingPoints(new RankingPoints
            {
                ID = -1,
                Name = "DOUBLE DISQUALIFICATION",
                AlternateName = "2DSQ",
                Winner = 0,
                Loser = 0
            });


            // FightNumber 0 and an empty IDDB mark this match as not linked to a server record.
            FIGHT = new Fight
            {
                IDDB = "",
                FightNumber = 0,
                FightersList = WrestlerA.FightersList,
                RoundsList = Rounds.RoundsList,
                RankingPointsList = RankingPoints.RankingPointList,
                Round = "Tour",
                Sport = "FS 120",
                ActivityTime = true,
                InjuryTimeDuration = 240,
                ActivityTimeDuration = 30,
                BreakDuration = 30,
                CountDown = true,
                Warnings = true,
                Cautions = true,
                CurrentRound = 1

            };
            // BKUP runs before InitNewMatch, so the default match is saved before the UI reads it.
            BKUP();
            InitNewMatch();
            FillUI();
            FillSB();
        }

        /// <summary>
        /// Posts each technical point of the match, then its result, to the server; it returns
        /// false if any reply is not 200 or 201 or if any exception occurs.
        /// </summary>
        public async Task<bool> CloseMatch(Fight f)
        {
            // assuming the main match was closed correctly
            bool response = true;

            // trying to display and implement Fight Points in Arena DB
            try
            {
                // Declares the query that will be sent to give fight points to fights
                foreach (FightPoints fp in f.FightPointsList)
                {
                    // Form body per point. Example: fighter 12, 2 points at second 95 gives
                    // "fighter=12&points=2&second=95", posted to the round's technical-point URL.
                    string FPdata = string.Format("fighter={0}&points={1}&second={2}", fp.FighterID, fp.Point, fp.Clock);
                    byte[] FPbyteArray = Encoding.UTF8.GetBytes(FPdata);
                    HttpWebRequest pointRqst = (HttpWebRequest)WebRequest.Create(Setups.Instance.ArenaURL + "/api/json/technical-point/" + fp.RoundID);
                    pointRqst.ContentType = "application/x-www-form-urlencoded";
                    pointRqst.Method = "POST";
                    // A token is requested from Setups for each request rather than once per
                    // match.
                    pointRqst.Headers.Add("Authorization", "Bearer " + Setups.Instance.GetToken());
                    pointRqst.ContentLength = FPbyteArray.Length;
                    Stream FPdataStream = pointRqst.GetRequestStream();
                    FPdataStream.Write(FPbyteArray, 0, FPbyteArray.Length);
                    FPdataStream.Close();
                    // HttpWebRequest throws WebException on error statuses such as 4xx or 5xx,
                    // which jumps to the catch and skips the remaining points and the result post.
                    HttpWebResponse FPresponse = (HttpWebResponse)pointRqst.GetResponse();

                    // if response other than created or OK, response is wrong
                    if (FPresponse.StatusCode != HttpStatusCode.Created && FPresponse.StatusCode != HttpStatusCode.OK)
                        response = false;

                    Debug.WriteLine("FP = " + FPresponse.StatusCode);
                    FPresponse.Close();
                    Debug.WriteLine("Rqst FP -> " + fp.FighterID + "  /  " + fp.Point);
                }

                // Declares the query that will be sent to the fight
                string FTdata = string.Format("fighter={0}&victoryType={1}&second={2}", f.Winner == 0 ? "" : f.FightersList[f.Winner - 1].IDDB, f.VictoryIDclear, f.Clock.TotalSeconds);
                byte[] FTbyteArray = Encoding.UTF8.GetBytes(FTdata);
                HttpWebRequest fightRqst = (HttpWebRequest)WebRequest.Create(Setups.Instance.ArenaURL + "/api/json/ranking-point/" + f.IDDB);
                fightRqst.ContentType = "application/x-www-form-urlencoded";
                fightRqst.Method = "POST";
                fightRqst.Headers.Add("Authorization", "Bearer " + Setups.Instance.GetToken());
                fightRqst.ContentLength = FTbyteArray.Length;
                Stream FTdataStream = fightRqst.GetRequestStream();
                FTdataStream.Write(FTbyteArray, 0, FTbyteArray.Length);
                FTdataStream.Close();
                HttpWebResponse FTresponse = (HttpWebResponse)fightRqst.GetResponse();
                // Same status rule as the point requests: only Created or OK counts as success.
                if (FTresponse.StatusCode != HttpStatusCode.Created && FTresponse.StatusCode != HttpStatusCode.OK)
                    response = false;

                Debug.WriteLine("FT = " + FTresponse.StatusCode);
                FTresponse.Close();
            }
            catch (Exception ex)
            {
                // Any exception turns the result to false, so DoFightsClosedQueue keeps this match
                // in its queue.
                response = false;
                Debug.WriteLine(ex.Message);
            }

            // return if operation was done successfully
            return response;
        }

        private void SetSetup()
        {
            // Convert.ToInt32 rounds the double position to the nearest integer, with halves going
            // to the even value; Window_Loaded later restores these values.
            Setups.Instance.UiX = Convert.ToInt32(this.Left);
            Setups.Instance.UiY = Convert.ToInt32(this.Top);
            Setups.Instance.UiState = this.WindowState;
            BKUP();
        }
    }
}
