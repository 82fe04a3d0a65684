/*
 * A window that lists open bouts per mat and hands the chosen one back through user settings. The
 * constructor fills the mat list with A–D and Any and preselects it from the saved MatSetup. The
 * refresh button asks the owning MainWindow for bouts, stores the result in FightListArena, and
 * RefreshGrid shows the bouts of the selected mat; changing the mat refilters without reloading.
 * RefreshFights builds the same kind of list by querying the arena server directly, event by event
 * and mat by mat. Double-clicking a bout saves it and the whole list as JSON and closes the
 * window.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BrivaTec
{
    /// <summary>
    /// Interaction logic for ArenaFights.xaml
    /// </summary>
    public partial class ArenaFights : Window
    {
        /// <summary>
        /// Container whose FightsList holds every loaded bout; each load replaces it, RefreshGrid
        /// filters it and a double-click saves it.
        /// </summary>
        Fight FightListArena = new Fight();
        public ArenaFights()
        {
            InitializeComponent();
            cbx_mat.Items.Add("A");
            cbx_mat.Items.Add("B");
            cbx_mat.Items.Add("C");
            cbx_mat.Items.Add("D");
            cbx_mat.Items.Add("Any");
            // MatSetup is 1-based (1=A … 5=Any), hence the minus one; a stored 0 gives index -1,
            // meaning nothing is selected.
            cbx_mat.SelectedIndex = Properties.Settings.Default.MatSetup -1;
            dgMatches.Focus();
        }

        private void dgMatches_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // With nothing selected, or a row that is not a Fight, the window stays open.
            Fight f = dgMatches.SelectedItem as Fight;
            if (f == null)
                return;
            // Both are stored as JSON text in the user settings, and Save persists them before the
            // window closes.
            Properties.Settings.Default.Fight = JsonConvert.SerializeObject(f);
            Properties.Settings.Default.Fights = JsonConvert.SerializeObject(FightListArena);
            Properties.Settings.Default.Save();
            Close();
        }
        /// <summary>
        /// Rebuilds FightListArena from the server: one request for the sport events, then one
        /// request per accepted mat for its open fights, each turned into a Fight. Any exception,
        /// such as a failed request or a value that will not convert, stops the whole loop but
        /// keeps the bouts added so far, and the grid is still refreshed.
        /// </summary>
        private void RefreshFights()
        {
            try
            {
                // A fresh container is made before the request, so a failed load shows an empty or
                // partial list rather than the previous one.
                FightListArena = new Fight();
                WebRequest webRequest = WebRequest.Create(Setups.Instance.ArenaURL + "/api/json/scoreboard/sport-event");
                webRequest.ContentType = "application/json; charset=utf-8";
                // The token from Setups is sent as a bearer header on each request.
                webRequest.Headers.Add("Authorization", "Bearer " + Setups.Instance.GetToken());
                

                var webResponse = (HttpWebResponse)webRequest.GetResponse();

                var webStreamReader = new StreamReader(webResponse.GetResponseStream());
                var webJsonResponse = JObject.Parse(webStreamReader.ReadToEnd());

                // If "events" is absent, SelectToken returns null and Count throws, which the
                // outer catch logs.
                for (int iCompetition = 0; iCompetition < webJsonResponse.SelectToken("events").Count(); iCompetition++)
                {
                    for (int iMat = 0; iMat < webJsonResponse.SelectToken("events[" + iCompetition + "].mats").Count(); iMat++)
                    {
                        string matID = null;
                        int matNumber = 0;
                        // Selected index + 1 maps to 1=A … 4=D, 5=Any. For a single mat, matID
                        // is set only when the mat name matches, so other mats are skipped.
                        switch (cbx_mat.SelectedIndex+1)
                        {
                            //1=A;2=B;3=C;4=D;5=Any
                            case 1:
                                if ((string)webJsonResponse.SelectToken("events[" + iCompetition + "].mats[" + iMat + "].name") == "A") 
                                    matID = (string)webJsonResponse.SelectToken("events[" + iCompetition + "].mats[" + iMat + "].id");
                                System.Diagnostics.Debug.WriteLine("Mat Ident -> A");
                                matNumber = 1;
                                break;
                            case 2:
                                if ((string)webJsonResponse.SelectToken("events[" + iCompetition + "].mats[" + iMat + "].name") == "B")
                                    matID = (string)webJsonResponse.SelectToken("events[" + iCompetition + "].mats[" + iMat + "].id");
                                System.Diagnostics.Debug.WriteLine("Mat Ident -> B");
                                matNumber = 2;
                                break;
                            case 3:
                                if ((string)webJsonResponse.SelectToken("events[" + iCompetition + "].mats[" + iMat + "].name") == "C")
                                    matID = (string)webJsonResponse.SelectToken("events[" + iCompetition + "].mats[" + iMat + "].id");
                                System.Diagnostics.Debug.WriteLine("Mat Ident -> C");
                                matNumber = 3;
                                break;
                            case 4:
                                if ((string)webJsonResponse.SelectToken("events[" + iCompetition + "].mats[" + iMat + "].name") == "D")
                                    matID = (string)webJsonResponse.SelectToken("events[" + iCompetition + "].mats[" + iMat + "].id");
                                System.Diagnostics.Debug.WriteLine("Mat Ident -> D");
                                matNumber = 4;
                                break;
                            // Also reached when nothing is selected: SelectedIndex -1 plus one
                            // gives 0, so every mat is taken with matNumber 5.
                            default:
                                matID = (string)webJsonResponse.SelectToken("events[" + iCompetition + "].mats[" + iMat + "].id");
                                matNumber = 5;
                                break;
                        }
                        // "Any" is the last item. Every mat is taken, and matNumber is derived from the
                        // name; 99 marks a mat outside A–D.
                        if (cbx_mat.SelectedIndex == cbx_mat.Items.Count-1)
                        {
                            matID = (string)webJsonResponse.SelectToken("events[" + iCompetition + "].mats[" + iMat + "].id");
                            // This replaces the matNumber 5 set by the default branch; e.g. a mat
                            // named "E" gets 99.
                            switch((string) webJsonResponse.SelectToken("events[" + iCompetition + "].mats[" + iMat + "].name") )
                            {
                                case "A":
                                    matNumber = 1;
                                    break;
                                case "B":
                                    matNumber = 2;
                                    break;
                                case "C":
                                    matNumber = 3;
                                    break;
                                case "D":
                                    matNumber = 4;
                                    break;
                                default:
                                    matNumber = 99;
                                    break;
                            }
                        }

                        // Mats left without an ID are skipped without a request.
                        if (matID != null)
                        {
                            WebRequest webRequestFights = WebRequest.Create(Setups.Instance.ArenaURL+"/api/json/scoreboard/fight/open/" + matID);
                            webRequestFights.ContentType = "application/json; charset=utf-8";
                            webRequestFights.Headers.Add("Authorization", "Bearer " + Setups.Instance.GetToken());
                            

                            var webResponseFights = (HttpWebResponse)webRequestFights.GetResponse();

                            var webStreamReaderFights = new StreamReader(webResponseFights.GetResponseStream());
                            var webJsonResponseFights = JObject.Parse(webStreamReaderFights.ReadToEnd());
                            for (int iFight = 0; iFight < webJsonResponseFights.SelectToken("fights").Count(); iFight++)
                            {

                                Fight f = new Fight();
                                // Fighters 1 and 2 come from the fighter1/fighter2 and team1/team2
                                // fields of the bout; their colours come from the event, so every
                                // bout in an event shares them.
                                for (int i = 1; i < 3; i++)
                                {

                                    Fighters fg = new Fighters();
                                    fg.ID = i;
                                    fg.IDDB = (string)webJsonResponseFights.SelectToken("fights[" + iFight + "].fighter" + i + "Id");
                                    fg.DisplayName = (string)webJsonResponseFights.SelectToken("fights[" + iFight + "].fighter" + i + "DisplayName");
                                    fg.TeamAlternateName = (string)webJsonResponseFights.SelectToken("fights[" + iFight + "].team" + i + "AlternateName");
                                    fg.TeamUrl = (string)webJsonResponseFights.SelectToken("fights[" + iFight + "].team" + i + "CountryFlag");
                                    fg.Color = (string)webJsonResponse.SelectToken("events[" + iCompetition + "].athlete" + i + "Color");
                                    fg.TextColor = (string)webJsonResponse.SelectToken("events[" + iCompetition + "].athlete" + i + "TextColor");
                                    f.AddFighters(fg);

                                }

                                // Two rounds are always made, both with the bout's single
                                // roundDuration; a missing field makes ToString throw and ends the
                                // load.
                                for (int i = 1; i < 3; i++)
                                {

                                    Rounds rd = new Rounds();
                                    rd.ID = i;
                                    rd.Duration = Convert.ToInt32(webJsonResponseFights.SelectToken("fights[" + iFight + "].roundDuration").ToString());
                                    rd.IDDB = (string)webJsonResponseFights.SelectToken("fights[" + iFight + "].round" + i + "Id");
                                    f.AddRounds(rd);

                                }
                                // Each referee entry is copied; int.Parse throws on a
                                // refereeNumber that is not a whole number.
                                for (int i = 0; i < webJsonResponseFights.SelectToken("fights[" + iFight + "].fightReferees").Count(); i++)
                                {

                                    Referees r = new Referees();
                                    r.IDDB = (string)webJsonResponseFights.SelectToken("fights[" + iFight + "].fightReferees[" + i + "].id");
                                    r.Name = (string)webJsonResponseFights.SelectToken("fights[" + iFight + "].fightReferees[" + i + "].refereeDisplayName");
                                    r.Number = int.Parse(webJsonResponseFights.SelectToken("fights[" + iFight + "].fightReferees[" + i + "].refereeNumber").ToString());
                                    r.Role = (string)webJsonResponseFights.SelectToken("fights[" + iFight + "].fightReferees[" + i + "].refereeRole");
                                    f.AddReferee(r);


                                }

                                // Each victory type becomes a RankingPoints entry, with its winner
                                // and loser values parsed as integers.
                                for (int i = 0; i < webJsonResponseFights.SelectToken("fights[" + iFight + "].victoryTypes").Count(); i++)
                                {

                                    RankingPoints r = new RankingPoints();
                                    r.ID = int.Parse(webJsonResponseFights.SelectToken("fights[" + iFight + "].victoryTypes[" + i + "].id").ToString());
                                    r.AlternateName = (string)webJsonResponseFights.SelectToken("fights[" + iFight + "].victoryTypes[" + i + "].alternateName");
                                    r.Name = (string)webJsonResponseFights.SelectToken("fights[" + iFight + "].victoryTypes[" + i + "].name");
                                    r.Winner = int.Parse(webJsonResponseFights.SelectToken("fights[" + iFight + "].victoryTypes[" + i + "].winner").ToString());
                                    r.Loser = int.Parse(webJsonResponseFights.SelectToken("fights[" + iFight + "].victoryTypes[" + i + "].loser").ToString());
                                    f.AddRankingPoints(r);

                                }


                                f.AgeGroupName = (string)webJsonResponseFights.SelectToken("fights[" + iFight + "].audienceName");
                                f.CompetID = (string)webJsonResponse.SelectToken("events[" + iCompetition + "].id"); // CompetitionID
                                f.CompetitionName = (string)webJsonResponse.SelectToken("events[" + iCompetition + "].name");
                                // RemoveFight identifies bouts by this number.
                                f.FightNumber = Convert.ToInt32(webJsonResponseFights.SelectToken("fights[" + iFight + "].fightNumber").ToString());
                                f.IDDB = (string)webJsonResponseFights.SelectToken("fights[" + iFight + "].id");
                                f.Mat = matNumber;
                                f.MatIDDB = matID;
                                f.MatName = (string)webJsonResponse.SelectToken("events[" + iCompetition + "].mats[" + iMat + "].name");
                                f.Round = (string)webJsonResponseFights.SelectToken("fights[" + iFight + "].round");
                                f.ScoreBoardType = (string)webJsonResponse.SelectToken("events[" + iCompetition + "].scoreboardType");
                                f.Sport = (string)webJsonResponseFights.SelectToken("fights[" + iFight + "].weightCategoryShortName");
                                f.SportEventWeightCategoryId = (string)webJsonResponseFights.SelectToken("fights[" + iFight + "].sportEventWeightCategoryId");
                                f.SportId = (string)webJsonResponseFights.SelectToken("fights[" + iFight + "].sportId");
                                // The bool casts here and below throw if the field is null or
                                // absent, which ends the whole load.
                                f.Need2Refresh = (bool)webJsonResponseFights.SelectToken("fights[" + iFight + "].needsRefresh");
                                // An empty, null or absent expectedStartDate leaves
                                // ExpectedStartTime at MinValue, which FightTime shows as "-".
                                if (!string.IsNullOrEmpty((string)webJsonResponseFights.SelectToken("fights[" + iFight + "].expectedStartDate")))
                                f.ExpectedStartTime = (DateTime)webJsonResponseFights.SelectToken("fights[" + iFight + "].expectedStartDate");

                                f.Branding = (string)webJsonResponse.SelectToken("events[" + iCompetition + "].branding");

                                f.IsIndividual = (bool)webJsonResponse.SelectToken("events[" + iCompetition + "].isIndividualEvent");
                                f.isTeam = (bool)webJsonResponse.SelectToken("events[" + iCompetition + "].isTeamEvent");
                                f.InjuryTimeDuration = Convert.ToInt32(webJsonResponseFights.SelectToken("fights[" + iFight + "].injuryTime").ToString());
                                // Activity and break durations are fixed at 30 here, not read from
                                // the server.
                                f.ActivityTimeDuration = 30;
                                f.ActivityTime = (bool)webJsonResponseFights.SelectToken("fights[" + iFight + "].activityTime");
                                f.Warnings = (bool)webJsonResponseFights.SelectToken("fights[" + iFight + "].warnings");
                                f.Cautions = (bool)webJsonResponseFights.SelectToken("fights[" + iFight + "].cautions");
                                f.BreakDuration = 30;
                                f.CountDown = true;

                                // CountDown is set true just above, so this always runs: the clock
                                // starts at rounds × the first round's Duration in seconds, e.g. 2
                                // × 180 gives 6:00.
                                if (f.CountDown)
                                    f.Clock = TimeSpan.FromSeconds(f.RoundsList.Count() * f.RoundsList[0].Duration);

                                // Versus uses single spaces after the team, unlike FullName's two;
                                // FightersList[1] exists because two fighters were added above.
                                f.Versus = "(" + f.FightersList[0].TeamAlternateName + ") " + f.FightersList[0].DisplayName + " vs (" + f.FightersList[1].TeamAlternateName + ") " + f.FightersList[1].DisplayName;
                                // Bouts missing either fighter ID, empty or null, are dropped from
                                // the list.
                                if(!string.IsNullOrEmpty(f.FightersList[0].IDDB) && !string.IsNullOrEmpty(f.FightersList[1].IDDB))
                                FightListArena.AddFight(f);
                            }
                        }

                    }
                }
               
            }
            catch (Exception Ex)
            {
                // Errors go only to the debug output; the user sees no message.
                Debug.WriteLine(Ex.Message);
            }
            // Runs after success or failure, with the 1-based selection; with nothing selected it
            // passes 0 and the grid is left as it was.
            RefreshGrid(cbx_mat.SelectedIndex + 1);
        }
        /// <summary>
        /// Mat is 1-based. A value equal to the item count (5, from the Any item via SelectedIndex
        /// + 1) shows the whole list, sharing the same list object; any other positive value shows
        /// only bouts whose Mat matches, so 99 shows those marked 99. Zero or below changes
        /// nothing.
        /// </summary>
        private void RefreshGrid(int Mat)
        {
            if (Mat > 0)
            {
                Fight ff = new Fight();
                if (Mat == cbx_mat.Items.Count)
                {
                    ff.FightsList = FightListArena.FightsList;
                }
                else
                {
                    if (FightListArena != null) { 
                        foreach (Fight f in FightListArena.FightsList.Where(f => f.Mat == Mat))
                        {
                            ff.AddFight(f);
                        }
                    }
                }
                // List<T> raises no change notifications, so Items.Refresh makes the grid re-read
                // it.
                dgMatches.ItemsSource = ff.FightsList;
                dgMatches.Items.Refresh();
            }
        }

        private void btn_refresh_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (cbx_mat.Items.Count > 0)
                {

                    // The grid is disabled during the load; task.Result blocks this thread until
                    // RefreshFights finishes.
                    dgMatches.IsEnabled = false;
                    // If the owner is not a MainWindow, owner is null and the call throws, which
                    // the catch below shows.
                    MainWindow owner = Owner as MainWindow;
                    var task = owner.RefreshFights(GetMatSelection());
                   
                    // The returned container replaces FightListArena, so the grid and a later
                    // double-click both use it.
                    FightListArena = task.Result;
                    
                    RefreshGrid(GetMatSelection());

                    // BKUP on the owner runs only after a successful load and grid update.
                    owner.BKUP();
                    dgMatches.IsEnabled = true;
                }
            }
            catch(Exception Ex)
            {
                // An error wrapped by the task shows its inner exception; any other shows its own
                // message. The grid is usable again either way.
                MessageBox.Show((Ex.InnerException ?? Ex).Message);
                dgMatches.IsEnabled = true;
            }

        }

        private void cbx_mat_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Refilters the bouts already loaded, with no server call; Any gives 5, the item
            // count, so the whole list is shown.
            RefreshGrid(cbx_mat.SelectedIndex + 1);
        }

        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {

            // DragMove requires the left button to be held, so other buttons are ignored.
            if (e.ChangedButton == MouseButton.Left)
                this.DragMove();
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            
        }
        /// <summary>
        /// For a selected mat this returns index + 1 (1=A … 4=D). "Any", the last item, gives 99,
        /// which MainWindow.RefreshFights reads as every mat and sets on each bout, so
        /// RefreshGrid(99) shows them all.
        /// </summary>
        private int GetMatSelection()
        {
            // With nothing selected, SelectedIndex -1 gives 0, which RefreshGrid ignores.
            int mat = -1;
            if (cbx_mat.SelectedIndex == cbx_mat.Items.Count - 1)
                mat = 99;
            else
                mat = cbx_mat.SelectedIndex + 1;
            return mat;
        }
    }
}
