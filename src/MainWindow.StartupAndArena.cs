/*
 * Startup and arena-server code for the main window. InitSetup opens a UDP broadcast link on a
 * port chosen by the mat setting and starts a background listener. It then restores the stored
 * setups or blanks the scoreboard window sb, asks for a token when an arena address is set, and
 * prepares the full-screen clock, background and logo. EmptySB and FillSB collapse or show groups
 * of scoreboard controls. RefreshFights reads events, mats and open fights from the arena JSON API
 * into one Fight container, and MatchStarted posts a starting notice for the current FIGHT. All of
 * them share the Setups.Instance singleton.
 */
#pragma warning disable 1591

namespace BrivaTec {
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Net.Sockets;
    using System.Runtime.CompilerServices;
    using System.Text;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using System.Windows.Threading;

    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window {

        #region scoreBoard handling
        /// <summary>
        /// Lauching ScoreBoard
        /// </summary>
        private void ShowScoreBoard() {
            // Records the shown state in the shared Setups singleton before the window appears.
            Setups.Instance.ScoreBoardShow = true;
            // Setting Owner before Show makes the scoreboard a WPF owned window, so it stays above
            // the main window and is minimized and closed with it.
            this.sb.Owner = this;
            // Seeds the pool result box with a fixed two-line text: the team pair on the first
            // line and the score on the second, split by the \r\n.
            this.sb.tbk_poolResult.Text = "SUI vs USA\r\n0-0";
            this.sb.Show();
        }
        #endregion scoreBoard handling

        #region initialization

        /// <summary>
        /// Sets up the UDP link, the stored parameters and the full screen display
        /// </summary>
        private void InitSetup() {
            
            // The port is 33000 plus the MatSetup setting. For example, MatSetup 2 gives 33002, so
            // each mat setting uses its own port for both sending and receiving.
            Int32 iPort = 33000;
            iPort += Properties.Settings.Default.MatSetup;
            // Outgoing datagrams go to the broadcast address, so every host on the local subnet
            // listening on this port gets them. The receive endpoint accepts any source address.
            sending_end_point = new IPEndPoint(IPAddress.Broadcast, iPort);
            Receiving_end_point = new IPEndPoint(IPAddress.Any, iPort);
            // The socket must allow broadcast before it sends to IPAddress.Broadcast. Otherwise
            // the send fails with a SocketException.
            UDPsck.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast, 1);
            try {
                // The socket is bound to a given local address only when IpBind is non-empty. A
                // bad address or a failed bind is shown in a message box and startup goes on.
                if (Properties.Settings.Default.IpBind != "")
                    UDPsck.Bind(new IPEndPoint(IPAddress.Parse(Properties.Settings.Default.IpBind), iPort));
            } catch (Exception ex) {
                MessageBox.Show("IPadress configuration is not correct, please update your configuration !\n\n" + ex.Message);
            }
            // The listener runs as a thread-pool task so it does not block the UI thread. It is
            // started whether or not the bind above succeeded.
            Task.Factory.StartNew(() => UdpListen(iPort));

            // Stored setups are kept as a JSON string. They are deserialized into a temporary
            // Setups object and copied into the singleton through SetParameters. An empty string
            // means nothing is stored, and only in that case are the scoreboard elements
            // collapsed.
            if (Properties.Settings.Default.Setups != "") {
                Setups.Instance.SetParameters(JsonConvert.DeserializeObject<Setups>(Properties.Settings.Default.Setups));
            }
            else EmptySB();

            // Get GARRORIX token when an arena URL is configured
            if (Setups.Instance.ArenaURL != null && Setups.Instance.ArenaURL != "http://" && Setups.Instance.ArenaURL != "https://") {
                Setups.Instance.GetNewToken();
                BKUP();
            }

            // All display setup shares one try block. The first exception, such as an unreadable
            // image or SVG file, shows its message and skips every step after it.
            try {
                // The clock is set once right away because the timer's first tick only comes after
                // five seconds.
                sb.lbl_fullscreenClock.Content = DateTime.Now.ToString("HH:mm");
                // The image path is built from the current working directory, so it depends on
                // where the process was started rather than where the executable lives.
                Uri uri = new Uri(Directory.GetCurrentDirectory() + "/Images/uwwbackground.png", UriKind.Absolute);
                sb.img_fullScreenBackground.Source = new BitmapImage(uri);
                // A DispatcherTimer raises Tick on the UI thread, so the handler can write to the
                // label directly. With a five-second interval, the shown minute can lag the real
                // change by up to five seconds.
                var timer = new System.Windows.Threading.DispatcherTimer();
                timer.Interval = TimeSpan.FromSeconds(5);
                // The timer is enabled before the Tick handler is attached. No tick can run in
                // between, because both happen on the UI thread.
                timer.IsEnabled = true;
                timer.Tick += delegate (object s, EventArgs e) {
                    sb.lbl_fullscreenClock.Content = DateTime.Now.ToString("HH:mm");
                };
                
                // The SVG logo is converted to a WPF drawing with SharpVectors. Turning off
                // SaveXaml and SaveZaml keeps the reader from writing converted copies to disk.
                SharpVectors.Converters.FileSvgReader sharpVectorsReader = new SharpVectors.Converters.FileSvgReader(new SharpVectors.Renderers.Wpf.WpfDrawingSettings() );
                sharpVectorsReader.SaveXaml = false;
                sharpVectorsReader.SaveZaml = false;
                // The relative path resolves against the current directory. A null drawing leaves
                // the logo area empty.
                DrawingGroup logo = sharpVectorsReader.Read("Images/garrorixLogo.svg");
                if (logo != null) {
                    sb.svg_fullScreenLogo.RenderDiagrams(logo);
                }

            } catch (Exception ex) {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Fills the ScoreBoard with blank elements
        /// </summary>
        private void EmptySB() {
            // Collapsed removes each control from layout, unlike Hidden, which still reserves its
            // space. A blank scoreboard therefore takes up no room for these elements.
            sb.lbl_Ateam.Visibility = Visibility.Collapsed;
            sb.lbl_Bteam.Visibility = Visibility.Collapsed;
            sb.lbl_AtimeClock.Visibility = Visibility.Collapsed;
            sb.lbl_BtimeClock.Visibility = Visibility.Collapsed;
            sb.lbl_AtimeLabel.Visibility = Visibility.Collapsed;
            sb.lbl_BtimeLabel.Visibility = Visibility.Collapsed;
            sb.lbl_clock.Visibility = Visibility.Collapsed;
            sb.lbl_fightNumber.Visibility = Visibility.Collapsed;
            sb.lbl_round.Visibility = Visibility.Collapsed;
            sb.lbl_sport.Visibility = Visibility.Collapsed;
            sb.grd_Aname.Visibility = Visibility.Collapsed;
            sb.grd_Bname.Visibility = Visibility.Collapsed;
            sb.grd_Atime.Visibility = Visibility.Collapsed;
            sb.grd_Btime.Visibility = Visibility.Collapsed;
            sb.grd_AtimeLabel.Visibility = Visibility.Collapsed;
            sb.grd_BtimeLabel.Visibility = Visibility.Collapsed;
            sb.grd_clockBackground.Visibility = Visibility.Collapsed;
            sb.grd_winner.Visibility = Visibility.Collapsed;
            sb.grd_winnerBackground.Visibility = Visibility.Collapsed;
            sb.blbl_Ascore.Visibility = Visibility.Collapsed;
            sb.blbl_Bscore.Visibility = Visibility.Collapsed;
            // The three ctn_ and two wng_ controls per side are collapsed here, but FillSB does
            // not make them visible again.
            sb.ctn_A1.Visibility = Visibility.Collapsed;
            sb.ctn_A2.Visibility = Visibility.Collapsed;
            sb.ctn_A3.Visibility = Visibility.Collapsed;
            sb.ctn_B1.Visibility = Visibility.Collapsed;
            sb.ctn_B2.Visibility = Visibility.Collapsed;
            sb.ctn_B3.Visibility = Visibility.Collapsed;
            sb.wng_A1.Visibility = Visibility.Collapsed;
            sb.wng_A2.Visibility = Visibility.Collapsed;
            sb.wng_B1.Visibility = Visibility.Collapsed;
            sb.wng_B2.Visibility = Visibility.Collapsed;

            sb.tbk_Aname.Visibility = Visibility.Collapsed;
            sb.tbk_Bname.Visibility = Visibility.Collapsed;
            sb.tbk_Ascore.Visibility = Visibility.Collapsed;
            sb.tbk_Bscore.Visibility = Visibility.Collapsed;
            sb.tbk_victory.Visibility = Visibility.Collapsed;
            // grd_seperator is the name declared on the scoreboard and is used as it stands.
            sb.grd_seperator.Visibility = Visibility.Collapsed;

            sb.grd_fightNumber.Visibility = Visibility.Collapsed;
            sb.grd_top.Visibility = Visibility.Collapsed;
            // Both avantage grids end the blank state collapsed, and FillSB leaves them that way.
            sb.grd_Aavantage.Visibility = Visibility.Collapsed;
            sb.grd_Bavantage.Visibility = Visibility.Collapsed;
        }
        /// <summary>
        /// Fills the ScoreBoard with elements
        /// </summary>
        private void FillSB() {
            // Only a subset is made visible: names, teams, scores, clocks, labels and the top and
            // fight-number grids. The time grids, winner grids, ctn_, wng_ and avantage controls
            // keep whatever visibility they had.
            sb.lbl_Ateam.Visibility = Visibility.Visible;
            sb.lbl_Bteam.Visibility = Visibility.Visible;
            sb.lbl_AtimeClock.Visibility = Visibility.Visible;
            sb.lbl_BtimeClock.Visibility = Visibility.Visible;
            sb.lbl_AtimeLabel.Visibility = Visibility.Visible;
            sb.lbl_BtimeLabel.Visibility = Visibility.Visible;
            sb.lbl_clock.Visibility = Visibility.Visible;
            sb.lbl_fightNumber.Visibility = Visibility.Visible;
            sb.lbl_round.Visibility = Visibility.Visible;
            sb.lbl_sport.Visibility = Visibility.Visible;
            sb.grd_Aname.Visibility = Visibility.Visible;
            sb.grd_Bname.Visibility = Visibility.Visible;
            sb.grd_clockBackground.Visibility = Visibility.Visible;
            sb.blbl_Ascore.Visibility = Visibility.Visible;
            sb.blbl_Bscore.Visibility = Visibility.Visible;

            sb.tbk_Aname.Visibility = Visibility.Visible;
            sb.tbk_Bname.Visibility = Visibility.Visible;
            sb.tbk_Ascore.Visibility = Visibility.Visible;
            sb.tbk_Bscore.Visibility = Visibility.Visible;
            sb.grd_seperator.Visibility = Visibility.Visible;

            sb.grd_fightNumber.Visibility = Visibility.Visible;
            sb.grd_top.Visibility = Visibility.Visible;
        }
        #endregion initialization

        #region api calls
        /// <summary>
        /// Method to test json arena REST call
        /// </summary>
        public void testJsonGARRORIX() {
            // Sends one request with network credentials to a fixed JSON endpoint and reads
            // details of the first listed event.
            WebRequest request = WebRequest.Create("http://staging.arena.example/api/json/sport-event/");
            request.ContentType = "application/json; charset=utf-8";
            request.Credentials = new NetworkCredential("YOUR_USERNAME", "YOUR_PASSWORD");
            HttpWebResponse response = (HttpWebResponse)request.GetResponse();
            System.IO.StreamReader reader = new System.IO.StreamReader(response.GetResponseStream());
            JObject o = JObject.Parse(reader.ReadToEnd());
            // An explicit int cast throws when the totalCount token is absent. A string cast of an
            // absent token gives null, so missing item fields show as empty lines.
            int events = (int)o.SelectToken("events.totalCount");
            string ev1_name = (string)o.SelectToken("events.items[0].fullName");
            string ev1_id = (string)o.SelectToken("events.items[0].id");
            string ev1_logo = (string)o.SelectToken("events.items[0].logo");
            string ev1_category = (string)o.SelectToken("events.items[0].sports[0].name");
            string template = (string)o.SelectToken("events.template");
            int countItem = o.SelectToken("events.items").Count();
            int countSport = o.SelectToken("events.items[0].sports").Count();
            // Of the values read, only the name, id, logo, category and template appear in the
            // message box.
            MessageBox.Show(ev1_name + "\r\n\r\n" + ev1_id + "\r\n\r\n" + ev1_logo + "\r\n\r\n\r\n" + ev1_category + "\r\n\r\n\r\n" + template);
        }

        /// <summary>
        /// Posts the URL text itself, ASCII-encoded, as the body to that same URL and returns the
        /// raw response text. Characters outside ASCII become '?'. For example, a 13-character URL
        /// gives a 13-byte body.
        /// </summary>
        public string testJsonFX(string url) {
            string result = null;
            ASCIIEncoding encoding = new ASCIIEncoding();
            byte[] data = encoding.GetBytes(url);
            WebRequest request = WebRequest.Create(url);
            request.Method = "POST";
            // ContentLength has to be set before the request stream is opened and written.
            request.ContentLength = data.Length;
            request.GetRequestStream().Write(data, 0, data.Length);
            WebResponse FXServ = request.GetResponse();
            StreamReader sr = new StreamReader(FXServ.GetResponseStream());
            result = sr.ReadToEnd();
            return result;
        }

        /// <summary>
        /// Walks every event, then every mat of each event, and for each selected mat fetches that
        /// mat's open fights and adds one Fight per entry to the returned container. Errors in the
        /// first request propagate to the caller. Errors while reading the JSON are caught further
        /// down.
        /// </summary>
        public async Task<Fight> RefreshFights(int mat) {
            Fight fight = new Fight();
                WebRequest eventRqst = WebRequest.Create(Setups.Instance.ArenaURL + "/api/json/scoreboard/sport-event");
                eventRqst.ContentType = "application/json; charset=utf-8";
                // Each request gets a Bearer header with the current value from GetToken.
                eventRqst.Headers.Add("Authorization", "Bearer " + Setups.Instance.GetToken());
                HttpWebResponse eventResp = (HttpWebResponse)eventRqst.GetResponse();
                StreamReader eventSR = new StreamReader(eventResp.GetResponseStream());
                JObject oCompetition = JObject.Parse(eventSR.ReadToEnd());
                try {
                    System.Diagnostics.Debug.WriteLine("eventCount : " + oCompetition.SelectToken("events").Count());
                    // Both loop bounds re-read the array length from the parsed JSON on every
                    // pass.
                    for (int iCompetition = 0; iCompetition < oCompetition.SelectToken("events").Count(); iCompetition++) {
                        System.Diagnostics.Debug.WriteLine("matCount : " + oCompetition.SelectToken("events[" + iCompetition + "].mats").Count());
                        for (int iMat = 0; iMat < oCompetition.SelectToken("events[" + iCompetition + "].mats").Count(); iMat++) {
                            String matID = null;
                            // Mats 1 to 4 select only a mat named "A" to "D" respectively. 99
                            // selects every mat of every event, and any other number selects none.
                            // For example, mat 3 with mats A, B, C uses only C's id. The debug
                            // line prints for every mat checked, match or not.
                            switch (mat) {
                                case 1:
                                    if ((string)oCompetition.SelectToken("events[" + iCompetition + "].mats[" + iMat + "].name") == "A") { matID = (string)oCompetition.SelectToken("events[" + iCompetition + "].mats[" + iMat + "].id"); }
                                    System.Diagnostics.Debug.WriteLine("Mat Ident -> A");
                                    break;
                                case 2:
                                    if ((string)oCompetition.SelectToken("events[" + iCompetition + "].mats[" + iMat + "].name") == "B") { matID = (string)oCompetition.SelectToken("events[" + iCompetition + "].mats[" + iMat + "].id"); }
                                    System.Diagnostics.Debug.WriteLine("Mat Ident -> B");
                                    break;
                                case 3:
                                    if ((string)oCompetition.SelectToken("events[" + iCompetition + "].mats[" + iMat + "].name") == "C") { matID = (string)oCompetition.SelectToken("events[" + iCompetition + "].mats[" + iMat + "].id"); }
                                    System.Diagnostics.Debug.WriteLine("Mat Ident -> C");
                                    break;
                                case 4:
                                    if ((string)oCompetition.SelectToken("events[" + iCompetition + "].mats[" + iMat + "].name") == "D") { matID = (string)oCompetition.SelectToken("events[" + iCompetition + "].mats[" + iMat + "].id"); }
                                    System.Diagnostics.Debug.WriteLine("Mat Ident -> D");
                                    break;
                                case 99:
                                    matID = (string)oCompetition.SelectToken("events[" + iCompetition + "].mats[" + iMat + "].id");
                                    break;
                            }
                            System.Diagnostics.Debug.WriteLine("matID : " + matID);
                            // Only a selected mat triggers the second request, which returns the
                            // open fights for that mat id.
                            if (matID != null) {
                                WebRequest fightRqst = WebRequest.Create(Setups.Instance.ArenaURL + "/api/json/scoreboard/fight/open/" + matID);
                                fightRqst.ContentType = "application/json; charset=utf-8";
                                fightRqst.Headers.Add("Authorization", "Bearer " + Setups.Instance.GetToken());
                                HttpWebResponse fightResp = (HttpWebResponse)fightRqst.GetResponse();
                                StreamReader fightSR = new StreamReader(fightResp.GetResponseStream());
                                JObject oFight = JObject.Parse(fightSR.ReadToEnd());
                                // For each fight, two fighters are added: IDs 1 and 2 from the
                                // fighter1/fighter2 and team1/team2 keys. Their colors come from
                                // the event-level athlete1/athlete2 keys, not from the fight.
                                for (int iFight = 0; iFight < oFight.SelectToken("fights").Count(); iFight++) {
                                    //Setup a new fight
                                    Fight f = new Fight();
                                    //Blocs of data to inject : FightersList(2), RoundsList(2), FightReferees, VictoryTypesArray
                                    for (int i = 1; i < 3; i++) {
                                        //Fighters
                                        f.AddFighters(new Fighters() {
                                            ID = i,
                                            IDDB = (string)oFight.SelectToken("fights[" + iFight + "].fighter" + i + "Id"),
                                            DisplayName = (string)oFight.SelectToken("fights[" + iFight + "].fighter" + i + "DisplayName"),
                                            TeamAlternateName = (string)oFight.SelectToken("fights[" + iFight + "].team" + i + "AlternateName"),
                                            TeamUrl = (string)oFight.SelectToken("fights[" + iFight + "].team" + i + "CountryFlagScoreboard"),
                                            Color = (string)oCompetition.SelectToken("events[" + iCompetition + "].athlete" + i + "Color"),
                                            TextColor = (string)oCompetition.SelectToken("events[" + iCompetition + "].athlete" + i + "TextColor")
                                        });
                                    }
                                    // Exactly two rounds are created, both with the fight's single
                                    // roundDuration and ids from round1Id and round2Id. A missing
                                    // or non-numeric duration throws and ends the whole walk.
                                    for (int i = 1; i < 3; i++) {
                                        //Rounds
                                        f.AddRounds(new Rounds() {
                                            ID = i,
                                            Duration = Convert.ToInt32(oFight.SelectToken("fights[" + iFight + "].roundDuration").ToString()),
                                            IDDB = (string)oFight.SelectToken("fights[" + iFight + "].round" + i + "Id")
                                        });
                                    }
                                    //FightReferees
                                    for (int i = 0; i < oFight.SelectToken("fights[" + iFight + "].fightReferees").Count(); i++) {
                                        // refereeNumber is parsed with int.Parse, so an absent or
                                        // non-numeric value throws. Referees are added in array
                                        // order.
                                        f.AddReferee(new Referees() {
                                            IDDB = (string)oFight.SelectToken("fights[" + iFight + "].fightReferees[" + i + "].id"),
                                            Name = (string)oFight.SelectToken("fights[" + iFight + "].fightReferees[" + i + "].refereeDisplayName"),
                                            Number = int.Parse(oFight.SelectToken("fights[" + iFight + "].fightReferees[" + i + "].refereeNumber").ToString()),
                                            Role = (string)oFight.SelectToken("fights[" + iFight + "].fightReferees[" + i + "].refereeRole")
                                        });
                                    }
                                    //VictoryTypesArray
                                    for (int i = 0; i < oFight.SelectToken("fights[" + iFight + "].victoryTypesArray").Count(); i++) {
                                        // The difference stays 0 when the key is absent or not an
                                        // integer. For example, "5" gives 5 and "n/a" leaves 0.
                                        int superiorityDifference = 0;
                                        JToken superiorityDifferenceOutput = oFight.SelectToken("fights[" + iFight + "].victoryTypesArray[" + i + "].superiorityDifference");
                                        if (superiorityDifferenceOutput != null) {
                                            Int32.TryParse(oFight.SelectToken("fights[" + iFight + "].victoryTypesArray[" + i + "].superiorityDifference").ToString(), out superiorityDifference);
                                        }
                                        // Victory types are numbered by array index starting at 0,
                                        // while fighters and rounds start at 1. Winner and loser
                                        // must parse as integers or the walk stops.
                                        f.AddRankingPoints(new RankingPoints() {
                                            ID = i,
                                            AlternateName = (string)oFight.SelectToken("fights[" + iFight + "].victoryTypesArray[" + i + "].identifier"),
                                            Name = (string)oFight.SelectToken("fights[" + iFight + "].victoryTypesArray[" + i + "].name"),
                                            Winner = int.Parse(oFight.SelectToken("fights[" + iFight + "].victoryTypesArray[" + i + "].winner").ToString()),
                                            Loser = int.Parse(oFight.SelectToken("fights[" + iFight + "].victoryTypesArray[" + i + "].loser").ToString()),
                                            SuperiorityDifference = superiorityDifference
                                        });
                                    }
                                    //Fight itself
                                    f.AgeGroupName = (string)oFight.SelectToken("fights[" + iFight + "].ageGroupName");
                                    // Competition id, name, scoreboard type and branding come from
                                    // the enclosing event. The fight-specific fields come from the
                                    // fight entry.
                                    f.CompetID = (string)oCompetition.SelectToken("events[" + iCompetition + "].id");
                                    f.CompetitionName = (string)oCompetition.SelectToken("events[" + iCompetition + "].name");
                                    f.FightNumber = Convert.ToInt32(oFight.SelectToken("fights[" + iFight + "].fightNumber").ToString());
                                    f.IDDB = (string)oFight.SelectToken("fights[" + iFight + "].id");
                                    // Mat keeps the number that was requested. With 99, every
                                    // fight gets Mat 99, and MatName holds the real letter of its
                                    // mat.
                                    f.Mat = mat;
                                    f.MatIDDB = matID;
                                    f.MatName = (string)oCompetition.SelectToken("events[" + iCompetition + "].mats[" + iMat + "].name");
                                    f.Round = (string)oFight.SelectToken("fights[" + iFight + "].roundFriendlyName");
                                    f.ScoreBoardType = (string)oCompetition.SelectToken("events[" + iCompetition + "].scoreboardType");
                                    f.Sport = (string)oFight.SelectToken("fights[" + iFight + "].weightCategoryShortName");
                                    f.SportEventWeightCategoryId = (string)oFight.SelectToken("fights[" + iFight + "].sportEventWeightCategoryId");
                                    f.SportId = (string)oFight.SelectToken("fights[" + iFight + "].sportId");
                                    // The bool casts here and below throw when the key is absent
                                    // or null, which stops the walk.
                                    f.Need2Refresh = (bool)oFight.SelectToken("fights[" + iFight + "].needsRefresh");
                                    // An empty, null or absent expectedStartDate leaves
                                    // ExpectedStartTime at its default instead of throwing on the
                                    // DateTime cast.
                                    if (!string.IsNullOrEmpty((string)oFight.SelectToken("fights[" + iFight + "].expectedStartDate"))) f.ExpectedStartTime = (DateTime)oFight.SelectToken("fights[" + iFight + "].expectedStartDate");
                                    //Competition itself
                                    f.Branding = (string)oCompetition.SelectToken("events[" + iCompetition + "].branding");
                                    f.IsIndividual = (bool)oCompetition.SelectToken("events[" + iCompetition + "].isIndividualEvent");
                                    f.isTeam = (bool)oCompetition.SelectToken("events[" + iCompetition + "].isTeamEvent");
                                    f.InjuryTimeDuration = Convert.ToInt32(oFight.SelectToken("fights[" + iFight + "].injuryTime").ToString());
                                    f.ActivityTime = (bool)oFight.SelectToken("fights[" + iFight + "].activityTime");
                                    // The activity-time duration is fixed at 30 rather than read
                                    // from the JSON, which only says whether activity time
                                    // applies.
                                    f.ActivityTimeDuration = 30;
                                    f.Warnings = (bool)oFight.SelectToken("fights[" + iFight + "].warnings");
                                    f.Cautions = (bool)oFight.SelectToken("fights[" + iFight + "].cautions");
                                    f.CountDown = (bool)oFight.SelectToken("fights[" + iFight + "].isCountdown");
                                    // Built from the first two fighters. For example, teams "SUI"
                                    // and "USA" with fighters Red and Blue give "(SUI) Red vs
                                    // (USA) Blue".
                                    f.Versus = "(" + f.FightersList[0].TeamAlternateName + ") " + f.FightersList[0].DisplayName + " vs (" + f.FightersList[1].TeamAlternateName + ") " + f.FightersList[1].DisplayName;
                                    fight.AddFight(f);
                                }
                            }
                            matID = null;
                        }
                    }
                } catch (Exception ex) {
                    // Any exception while reading ends the whole walk. Fights already added stay
                    // in the container, and the message goes only to debug output.
                    System.Diagnostics.Debug.WriteLine(ex.Message);
                }
            // The container can be empty, for example when no mat name matched.
            return fight;
        }

        private void MatchStarted() {
            // Nothing is sent in demo mode or when the current fight has an empty database id.
            if (!Setups.Instance.DemoMode) {
                if (FIGHT.IDDB != "") {
                    NetworkCredential credential = new NetworkCredential(Setups.Instance.ArenaID, Setups.Instance.GetClearPassword());
                    // The id is sent both in the URL path and as a UTF-8 form body. For example,
                    // IDDB "42" gives the body "id=42", which is 5 bytes.
                    string data = String.Format("id={0}", FIGHT.IDDB);
                    byte[] postBytes = Encoding.UTF8.GetBytes(data);
                    WebRequest postRequest = WebRequest.Create(Setups.Instance.ArenaURL + String.Format("/api/json/fight/get/{0}/starting", FIGHT.IDDB));
                    postRequest.ContentType = "application/x-www-form-urlencoded";
                    postRequest.Method = "POST";
                    postRequest.Headers.Add("Authorization", "Bearer " + Setups.Instance.GetToken());
                    postRequest.ContentLength = postBytes.Length;
                    Stream postRequestStream = postRequest.GetRequestStream();
                    postRequestStream.Write(postBytes, 0, postBytes.Length);
                    // The request stream is closed before GetResponse so the body is complete when
                    // the request is sent.
                    postRequestStream.Close();
                    // The response is closed unread. A network failure or an error status makes
                    // GetResponse throw a WebException to the caller.
                    WebResponse webResponse = postRequest.GetResponse();
                    webResponse.Close();
                }
            }
        }
        #endregion api calls

    }
}
#pragma warning restore 1591 
