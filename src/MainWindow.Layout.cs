/*
 * Builds the window's whole interface in code. BuildWindow runs InitializeComponent, which creates
 * a root grid and fills its three rows. The top row holds a menu, the bottom row a progress bar,
 * and the middle row is shared by three layouts: main, alternate and next match.
 * InitializeComponent attaches handlers defined elsewhere in MainWindow and copies each field's
 * name onto its element by reflection. It also stores named storyboards in the window's Resources.
 * BuildWindow then hooks mouse moves on the two scoring layouts to clear the press state (isDown,
 * isDragging, realDragSource) that the points-strip handlers share.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Media;
using System.Reflection;
using System.Windows.Media.Animation;
using System.IO.Ports;
using System.Windows.Threading;
using Newtonsoft.Json;
using System.Windows.Markup;
using SharpVectors.Runtime;

namespace BrivaTec
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Called once by the constructor in MainWindow.xaml.cs, before anything else there.
        /// </summary>
        private void BuildWindow()
        {
            // Hiding the cursor on the window hides it over every child that does not set its own
            // cursor, so the screen can be used by touch without a pointer showing.
            this.Cursor = Cursors.None;
            // This must come before the next lines, because grd_mainUI and grd_alternateUI stay
            // null until InitializeComponent assigns them.
            InitializeComponent();
            grd_mainUI.Focus(); 

            // Only the main and alternate layouts get this handler. Moves over the menu, the
            // progress bar or the next-match panel do not clear the press state.
            grd_mainUI.MouseMove += OnGlobalMouseMove;
            grd_alternateUI.MouseMove += OnGlobalMouseMove;
        }

        /// <summary>
        /// Ends a press on a point that was released outside the points strip, where the strip's
        /// own button-up handlers never hear it.
        /// </summary>
        private void OnGlobalMouseMove(object sender, MouseEventArgs e)
        {
            // This runs on every move but acts only when a press is still recorded while the
            // button is already up. For example, after a release over a score button, the first
            // move afterwards clears both flags.
            if (e.LeftButton == MouseButtonState.Released && (isDown || isDragging))
            {
                isDown = false;
                isDragging = false;
                // realDragSource itself is kept; only its capture is given up, and the null check
                // covers the case where no drag source was ever set.
                if (realDragSource != null)
                    realDragSource.ReleaseMouseCapture();
            }
        }

        #region "interface"

        /// <summary>
        /// At the end of InitializeComponent each of these fields gives its own name to its
        /// element's Name. Renaming a field therefore changes that Name and, for a button without
        /// content, its caption.
        /// </summary>
        internal Grid grd_menu;
        internal Menu menu;
        internal MenuItem SetupConnection;
        internal MenuItem Clear_flags;
        internal MenuItem Show_ScoreBoard;
        internal MenuItem Hide_ScoreBoard;
        internal MenuItem Logo_Full;
        internal MenuItem Exit;
        internal MenuItem Load_Matches;
        internal MenuItem Load_Empty_Matches;
        internal MenuItem Force_Start_Match;
        internal MenuItem Unlock;
        internal MenuItem Bumper;
        internal MenuItem UI;
        internal MenuItem EnableNewMatch;
        internal MenuItem DisableNewMatch;
        internal MenuItem Demo;

        /// <summary>
        /// Within each layout's WrapPanel the order of the calls that fill these fields decides
        /// where the controls stand.
        /// </summary>
        internal Grid grd_mainUI;
        internal Grid grd_demo;
        internal TextBox tbx_fightNumber;
        internal TextBox tbx_sport;
        internal TextBox tbx_round;
        internal TextBox tbx_Aname;
        internal TextBox tbx_Bname;
        internal TextBox tbx_Ateam;
        internal TextBox tbx_Bteam;
        internal Button btn_BactivityShowHide;
        internal Button btn_BactivityReset;
        internal Button btn_BactivityMinus;
        internal TextBox tbx_Bactivity;
        internal Button btn_BactivityPlus;
        internal TextBlock tbk_Bactivity;
        internal Button btn_BinjuryShowHide;
        internal Button btn_BinjuryReset;
        internal Button btn_BinjuryMinus;
        internal TextBox tbx_Binjury;
        internal Button btn_BinjuryPlus;
        internal TextBlock tbk_Binjury;
        internal Button btn_AactivityShowHide;
        internal Button btn_AactivityReset;
        internal TextBlock tbk_Aactivity;
        internal Button btn_AactivityMinus;
        internal TextBox tbx_Aactivity;
        internal Button btn_AactivityPlus;
        internal Button btn_AinjuryShowHide;
        internal Button btn_AinjuryReset;
        internal TextBlock tbk_Ainjury;
        internal Button btn_AinjuryMinus;
        internal TextBox tbx_Ainjury;
        internal Button btn_AinjuryPlus;
        internal Button btn_clockMinus;
        internal TextBox tbx_clock;
        internal Button btn_clockPlus;
        internal Button btn_startStop;
        internal Button btn_avantage;
        internal Grid grd_Ascore;
        internal TextBlock tbk_Ascore;
        internal Grid grd_Aavantage;
        internal Rectangle rct_Aavantage;
        internal Button btn_Aplus1;
        internal Button btn_Aplus2;
        internal Button btn_Aplus4;
        internal Button btn_Aplus5;
        internal Grid grd_Bscore;
        internal TextBlock tbk_Bscore;
        internal Grid grd_Bavantage;
        internal Rectangle rct_Bavantage;
        internal Button btn_Bplus1;
        internal Button btn_Bplus2;
        internal Button btn_Bplus4;
        internal Button btn_Bplus5;
        internal Button btn_ActnMinus;
        internal Ellipse elp_Actn1;
        internal Ellipse elp_Actn2;
        internal Ellipse elp_Actn3;
        internal Button btn_ActnPlus;
        internal Button btn_BctnMinus;
        internal Ellipse elp_Bctn1;
        internal Ellipse elp_Bctn2;
        internal Ellipse elp_Bctn3;
        internal Button btn_BctnPlus;
        internal Button btn_AwngMinus;
        internal Rectangle rct_Awng1;
        internal Rectangle rct_Awng2;
        internal Button btn_AwngPlus;
        internal Button btn_BwngMinus;
        internal Rectangle rct_Bwng1;
        internal Rectangle rct_Bwng2;
        internal Button btn_BwngPlus;
        internal Grid grd_Asvg;
        internal SvgDrawingCanvas svg_Ateam;
        internal Grid grd_Ajpg;
        internal Image img_Ateam;
        internal Grid grd_Bsvg;
        internal SvgDrawingCanvas svg_Bteam;
        internal Grid grd_Bjpg;
        internal Image img_Bteam;
        internal Button btn_round1;
        internal Button btn_round2;
        internal Button btn_break;
        internal Ellipse elp_AbumpersActivity;
        internal Ellipse elp_BbumpersActivity;
        internal Button btn_Achallenge;
        internal Grid grd_ChallengeArqst;
        internal Button btn_AchallengeRequested;
        internal Button btn_Bchallenge;
        internal Grid grd_ChallengeBrqst;
        internal Button btn_BchallengeRequested;
        internal Button btn_force;
        internal ScrollViewer scr_pts;
        internal StackPanel stp_points;
        internal Button btn_clockSettings;
        internal Button btn_endOfMatch;

        /// <summary>
        /// Most buttons here share their Click handler with their counterpart in the main layout,
        /// so a handler reached from both layouts gets either one as its sender.
        /// </summary>
        internal Grid grd_alternateUI;
        internal TextBox tbx_alt_fightNumber;
        internal TextBox tbx_alt_sport;
        internal TextBox tbx_alt_round;
        internal TextBox tbx_alt_clock;
        internal Button btnHelp;
        internal Button btn_alt_startStop;
        internal Button btn_alt_break;
        internal Button btn_alt_round1;
        internal Button btn_alt_round2;
        internal TextBox tbx_alt_Ateam;
        internal TextBox tbx_alt_Aname;
        internal Grid grd_alt_Asvg;
        internal SvgDrawingCanvas svg_alt_Ateam;
        internal Grid grd_alt_Ajpg;
        internal Image img_alt_Ateam;
        internal TextBox tbx_alt_Bteam;
        internal TextBox tbx_alt_Bname;
        internal Grid grd_alt_Bsvg;
        internal SvgDrawingCanvas svg_alt_Bteam;
        internal Grid grd_alt_Bjpg;
        internal Image img_alt_Bteam;
        internal Rectangle rct_alt_Awng1;
        internal Rectangle rct_alt_Awng2;
        internal Rectangle rct_alt_Awng;
        internal Button btn_alt_Aactivity;
        internal TextBox tbx_alt_Aactivity;
        internal Button btn_alt_AactivityReset;
        internal Rectangle rct_alt_Bwng1;
        internal Rectangle rct_alt_Bwng2;
        internal Rectangle rct_alt_Bwng;
        internal Button btn_alt_BactivityReset;
        internal TextBox tbx_alt_Bactivity;
        internal Button btn_alt_Bactivity;
        internal Ellipse elp_alt_Actn1;
        internal Ellipse elp_alt_Actn2;
        internal Ellipse elp_alt_Actn3;
        internal Grid grd_alt_Actn;
        internal Rectangle rct_alt_Actn;
        internal Ellipse elp_alt_Bctn1;
        internal Ellipse elp_alt_Bctn2;
        internal Ellipse elp_alt_Bctn3;
        internal Grid grd_alt_Bctn;
        internal Rectangle rct_alt_Bctn;
        internal Button btn_alt_Achallenge;
        internal Ellipse elp_alt_AbumpersActivity;
        internal Grid grd_alt_ChallengeArqst;
        internal Button btn_alt_AchallengeRequested;
        internal Button btn_alt_Ainjury;
        internal TextBox tbx_alt_Ainjury;
        internal Button btn_alt_AinjuryReset;
        internal Button btn_alt_BinjuryReset;
        internal TextBox tbx_alt_Binjury;
        internal Button btn_alt_Binjury;
        internal Button btn_alt_Bchallenge;
        internal Ellipse elp_alt_BbumpersActivity;
        internal Grid grd_alt_ChallengeBrqst;
        internal Button btn_alt_BchallengeRequested;
        internal Button btn_alt_avantage;
        internal Grid grd_alt_Ascore;
        internal TextBlock tbk_alt_Ascore;
        internal Grid grd_alt_Aavantage;
        internal Rectangle rct_alt_Aavantage;
        internal Grid grd_alt_Bscore;
        internal TextBlock tbk_alt_Bscore;
        internal Grid grd_alt_Bavantage;
        internal Rectangle rct_alt_Bavantage;
        internal Button btn_alt_clockSettings;
        internal Button btn_alt_endOfMatch;
        internal ScrollViewer scr_alt_pts;
        internal StackPanel stp_alt_points;
        internal Button btn_alt_Aplus1;
        internal Button btn_alt_Aplus2;
        internal Button btn_alt_Aplus4;
        internal Button btn_alt_Aplus5;
        internal Button btn_alt_Bplus1;
        internal Button btn_alt_Bplus2;
        internal Button btn_alt_Bplus4;
        internal Button btn_alt_Bplus5;
        internal Grid grd_alt_demo;

        /// <summary>
        /// The progress bar is animated by the sbProgressBar storyboard, which runs it from 0 to
        /// 100 over seven seconds.
        /// </summary>
        internal Grid grd_progressbar;
        internal ProgressBar pbr_nextMatch;

        internal Grid grd_nextMatch;
        internal Button btn_selectAnotherMatch;
        internal Button btn_preLoadMatch;
        internal Grid grd_nm_top;
        internal TextBlock tbk_nm_starts;
        internal TextBlock tbk_nm_round;
        internal TextBlock tbk_nm_sport;
        internal Grid grd_fightNumber;
        internal Label lbl_fightNumber;
        internal Rectangle rct_nm_A;
        internal TextBlock tbk_nm_Ateam;
        internal TextBlock tbk_nm_Aname;
        internal Rectangle rct_nm_B;
        internal TextBlock tbk_nm_Bteam;
        internal TextBlock tbk_nm_Bname;
        internal Button btn_MatchReady;
        internal Button btn_selectANewMatch;

        /// <summary>
        /// Handlers are attached before the reflection loop, and that loop runs only after every
        /// element field is assigned; a field still null at that point is skipped and keeps no
        /// Name. The loop reads every non-public instance field of MainWindow, including fields
        /// declared in other parts of the class. btn_startStop and btn_alt_startStop get their
        /// captions after the loop, which overrides the name it gave them. The title boxes use
        /// AddHandler with handledEventsToo set to true, so the press still arrives if
        /// tbx_PreviewMouseDown, which runs earlier on PreviewMouseDown, marks it handled. The
        /// blink storyboards target both layouts, but each challenge pulse targets only one grid.
        /// </summary>
        private void InitializeComponent()
        {
            Closed += Window_Closed;
            MouseDown += Window_MouseDown;
            Closing += Window_Closing;
            MouseDoubleClick += Window_MouseDoubleClick;
            Loaded += Window_Loaded;
            PreviewKeyDown += Window_PreviewKeyDown;
            KeyDown += Window_KeyDown;

            // the menu above the layouts, the progress bar below them
            var root = new Grid();
            Content = root;
            root.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            root.RowDefinitions.Add(new RowDefinition());
            root.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            // menu
            grd_menu = NewElement<Grid>(root);
            menu = new Menu();
            grd_menu.Children.Add(menu);
            SetupConnection = NewMenuItem("Connection setup", SetupConnection_Click);
            Clear_flags = NewMenuItem("Clear flags", Clear_flags_Click);
            Show_ScoreBoard = NewMenuItem("Show scoreboard", Show_ScoreBoard_Click);
            Hide_ScoreBoard = NewMenuItem("Hide scoreboard", Hide_ScoreBoard_Click);
            Logo_Full = NewMenuItem("Full screen logo", Logo_Fullscreen_Click);
            Exit = NewMenuItem("Exit", Exit_Click);
            Load_Matches = NewMenuItem("Load matches", Load_Matches_Click);
            Load_Empty_Matches = NewMenuItem("Load empty match", Load_Empty_Matches_Click);
            Force_Start_Match = NewMenuItem("Force match start", Force_Start_Match_Click);
            Unlock = NewMenuItem("Unlock buttons", Unlock_Click);
            Bumper = NewMenuItem("Challenge bumper", Bumper_Click);
            UI = NewMenuItem("Switch layout", UI_Click);
            EnableNewMatch = NewMenuItem("Show next match panel", EnableNewMatch_Click);
            DisableNewMatch = NewMenuItem("Hide next match panel", DisableNewMatch_Click);
            Demo = NewMenuItem("Demo mode", Demo_Click);
            NewMenuItem("Manual match", Manual_Match_Click);
            NewMenuItem("Setup", Setup_Click);
            NewMenuItem("Show overlay", Show_Incrustation_Click);
            NewMenuItem("Hide overlay", Hide_Incrustation_Click);
            NewMenuItem("Maximize scoreboard", Maximize_ScoreBoard_Click);
            NewMenuItem("About", About_Click);

            // main layout
            grd_mainUI = NewElement<Grid>(root);
            Grid.SetRow(grd_mainUI, 1);
            Panel main = NewElement<WrapPanel>(grd_mainUI);
            grd_demo = NewElement<Grid>(main);
            tbx_fightNumber = NewTextBox(main, false);
            tbx_sport = NewTextBox(main, false);
            tbx_round = NewTextBox(main, false);
            tbx_Aname = NewTextBox(main, true);
            tbx_Bname = NewTextBox(main, true);
            tbx_Ateam = NewTextBox(main, true);
            tbx_Bteam = NewTextBox(main, true);
            btn_BactivityShowHide = NewButton(main, btn_ActivityInjury_Click);
            btn_BactivityReset = NewButton(main, btn_ActivityInjury_Click);
            btn_BactivityMinus = NewButton(main, btn_ActivityInjuryCorr_Click);
            tbx_Bactivity = NewTextBox(main, false);
            btn_BactivityPlus = NewButton(main, btn_ActivityInjuryCorr_Click);
            tbk_Bactivity = NewElement<TextBlock>(main);
            btn_BinjuryShowHide = NewButton(main, btn_ActivityInjury_Click);
            btn_BinjuryReset = NewButton(main, btn_ActivityInjury_Click);
            btn_BinjuryMinus = NewButton(main, btn_ActivityInjuryCorr_Click);
            tbx_Binjury = NewTextBox(main, false);
            btn_BinjuryPlus = NewButton(main, btn_ActivityInjuryCorr_Click);
            tbk_Binjury = NewElement<TextBlock>(main);
            btn_AactivityShowHide = NewButton(main, btn_ActivityInjury_Click);
            btn_AactivityReset = NewButton(main, btn_ActivityInjury_Click);
            tbk_Aactivity = NewElement<TextBlock>(main);
            btn_AactivityMinus = NewButton(main, btn_ActivityInjuryCorr_Click);
            tbx_Aactivity = NewTextBox(main, false);
            btn_AactivityPlus = NewButton(main, btn_ActivityInjuryCorr_Click);
            btn_AinjuryShowHide = NewButton(main, btn_ActivityInjury_Click);
            btn_AinjuryReset = NewButton(main, btn_ActivityInjury_Click);
            tbk_Ainjury = NewElement<TextBlock>(main);
            btn_AinjuryMinus = NewButton(main, btn_ActivityInjuryCorr_Click);
            tbx_Ainjury = NewTextBox(main, false);
            btn_AinjuryPlus = NewButton(main, btn_ActivityInjuryCorr_Click);
            btn_clockMinus = NewButton(main, btn_clockMinus_Click);
            tbx_clock = NewTextBox(main, false);
            btn_clockPlus = NewButton(main, btn_clockPlus_Click);
            btn_startStop = NewButton(main, btn_startStop_Click);
            btn_avantage = NewButton(main, btn_avantage_Click);
            grd_Ascore = NewElement<Grid>(main);
            tbk_Ascore = NewElement<TextBlock>(main);
            grd_Aavantage = NewElement<Grid>(main);
            rct_Aavantage = NewElement<Rectangle>(grd_Aavantage);
            btn_Aplus1 = NewButton(main, btn_score);
            btn_Aplus2 = NewButton(main, btn_score);
            btn_Aplus4 = NewButton(main, btn_score);
            btn_Aplus5 = NewButton(main, btn_score);
            grd_Bscore = NewElement<Grid>(main);
            tbk_Bscore = NewElement<TextBlock>(main);
            grd_Bavantage = NewElement<Grid>(main);
            rct_Bavantage = NewElement<Rectangle>(grd_Bavantage);
            btn_Bplus1 = NewButton(main, btn_score);
            btn_Bplus2 = NewButton(main, btn_score);
            btn_Bplus4 = NewButton(main, btn_score);
            btn_Bplus5 = NewButton(main, btn_score);
            btn_ActnMinus = NewButton(main, btn_cautions);
            elp_Actn1 = NewElement<Ellipse>(main);
            elp_Actn2 = NewElement<Ellipse>(main);
            elp_Actn3 = NewElement<Ellipse>(main);
            btn_ActnPlus = NewButton(main, btn_cautions);
            btn_BctnMinus = NewButton(main, btn_cautions);
            elp_Bctn1 = NewElement<Ellipse>(main);
            elp_Bctn2 = NewElement<Ellipse>(main);
            elp_Bctn3 = NewElement<Ellipse>(main);
            btn_BctnPlus = NewButton(main, btn_cautions);
            btn_AwngMinus = NewButton(main, btn_warnings);
            rct_Awng1 = NewElement<Rectangle>(main);
            rct_Awng2 = NewElement<Rectangle>(main);
            btn_AwngPlus = NewButton(main, btn_warnings);
            btn_BwngMinus = NewButton(main, btn_warnings);
            rct_Bwng1 = NewElement<Rectangle>(main);
            rct_Bwng2 = NewElement<Rectangle>(main);
            btn_BwngPlus = NewButton(main, btn_warnings);
            grd_Asvg = NewElement<Grid>(main);
            svg_Ateam = NewElement<SvgDrawingCanvas>(main);
            grd_Ajpg = NewElement<Grid>(main);
            img_Ateam = NewElement<Image>(main);
            grd_Bsvg = NewElement<Grid>(main);
            svg_Bteam = NewElement<SvgDrawingCanvas>(main);
            grd_Bjpg = NewElement<Grid>(main);
            img_Bteam = NewElement<Image>(main);
            btn_round1 = NewButton(main, btn_round_Click);
            btn_round2 = NewButton(main, btn_round_Click);
            btn_break = NewButton(main, btn_break_Click);
            elp_AbumpersActivity = NewElement<Ellipse>(main);
            elp_BbumpersActivity = NewElement<Ellipse>(main);
            btn_Achallenge = NewButton(main, btn_challenge_Click);
            grd_ChallengeArqst = NewElement<Grid>(main);
            btn_AchallengeRequested = NewButton(main, btn_challenge_requested_Click);
            btn_Bchallenge = NewButton(main, btn_challenge_Click);
            grd_ChallengeBrqst = NewElement<Grid>(main);
            btn_BchallengeRequested = NewButton(main, btn_challenge_requested_Click);
            btn_force = NewButton(main, Force_Start_Match_Click);
            scr_pts = NewElement<ScrollViewer>(main);
            stp_points = new StackPanel();
            scr_pts.Content = stp_points;
            stp_points.AllowDrop = true;
            stp_points.PreviewMouseLeftButtonDown += stp_points_PreviewMouseLeftButtonDown;
            stp_points.PreviewMouseLeftButtonUp += stp_points_PreviewMouseLeftButtonUp;
            stp_points.PreviewMouseMove += stp_points_PreviewMouseMove;
            stp_points.DragEnter += stp_points_DragEnter;
            stp_points.Drop += stp_points_Drop;
            btn_clockSettings = NewButton(main, btn_clockSettings_Click);
            btn_endOfMatch = NewButton(main, btn_endOfMatch_Click);

            // alternate layout
            grd_alternateUI = NewElement<Grid>(root);
            Grid.SetRow(grd_alternateUI, 1);
            Panel alt = NewElement<WrapPanel>(grd_alternateUI);
            tbx_alt_fightNumber = NewTextBox(alt, false);
            tbx_alt_sport = NewTextBox(alt, false);
            tbx_alt_round = NewTextBox(alt, false);
            tbx_alt_clock = NewTextBox(alt, false);
            btnHelp = NewButton(alt, null);
            AccessKeyManager.AddAccessKeyPressedHandler(btnHelp, btnHelp_AccessKeyPressed);
            btn_alt_startStop = NewButton(alt, btn_startStop_Click);
            btn_alt_break = NewButton(alt, btn_break_Click);
            btn_alt_round1 = NewButton(alt, btn_round_Click);
            btn_alt_round2 = NewButton(alt, btn_round_Click);
            tbx_alt_Ateam = NewTextBox(alt, true);
            tbx_alt_Aname = NewTextBox(alt, true);
            grd_alt_Asvg = NewElement<Grid>(alt);
            svg_alt_Ateam = NewElement<SvgDrawingCanvas>(alt);
            grd_alt_Ajpg = NewElement<Grid>(alt);
            img_alt_Ateam = NewElement<Image>(alt);
            tbx_alt_Bteam = NewTextBox(alt, true);
            tbx_alt_Bname = NewTextBox(alt, true);
            grd_alt_Bsvg = NewElement<Grid>(alt);
            svg_alt_Bteam = NewElement<SvgDrawingCanvas>(alt);
            grd_alt_Bjpg = NewElement<Grid>(alt);
            img_alt_Bteam = NewElement<Image>(alt);
            rct_alt_Awng1 = NewElement<Rectangle>(alt);
            rct_alt_Awng2 = NewElement<Rectangle>(alt);
            rct_alt_Awng = NewClickableRectangle(alt, rct_wng_MouseLeftButtonDown);
            btn_alt_Aactivity = NewButton(alt, btn_ActivityInjury_Click);
            tbx_alt_Aactivity = NewTextBox(alt, false);
            btn_alt_AactivityReset = NewButton(alt, btn_ActivityInjury_Click);
            rct_alt_Bwng1 = NewElement<Rectangle>(alt);
            rct_alt_Bwng2 = NewElement<Rectangle>(alt);
            rct_alt_Bwng = NewClickableRectangle(alt, rct_wng_MouseLeftButtonDown);
            btn_alt_BactivityReset = NewButton(alt, btn_ActivityInjury_Click);
            tbx_alt_Bactivity = NewTextBox(alt, false);
            btn_alt_Bactivity = NewButton(alt, btn_ActivityInjury_Click);
            elp_alt_Actn1 = NewElement<Ellipse>(alt);
            elp_alt_Actn2 = NewElement<Ellipse>(alt);
            elp_alt_Actn3 = NewElement<Ellipse>(alt);
            grd_alt_Actn = NewElement<Grid>(alt);
            rct_alt_Actn = NewClickableRectangle(alt, rct_ctn_MouseLeftButtonDown);
            elp_alt_Bctn1 = NewElement<Ellipse>(alt);
            elp_alt_Bctn2 = NewElement<Ellipse>(alt);
            elp_alt_Bctn3 = NewElement<Ellipse>(alt);
            grd_alt_Bctn = NewElement<Grid>(alt);
            rct_alt_Bctn = NewClickableRectangle(alt, rct_ctn_MouseLeftButtonDown);
            btn_alt_Achallenge = NewButton(alt, btn_challenge_Click);
            elp_alt_AbumpersActivity = NewElement<Ellipse>(alt);
            grd_alt_ChallengeArqst = NewElement<Grid>(alt);
            btn_alt_AchallengeRequested = NewButton(alt, btn_challenge_requested_Click);
            btn_alt_Ainjury = NewButton(alt, btn_ActivityInjury_Click);
            tbx_alt_Ainjury = NewTextBox(alt, false);
            btn_alt_AinjuryReset = NewButton(alt, btn_ActivityInjury_Click);
            btn_alt_BinjuryReset = NewButton(alt, btn_ActivityInjury_Click);
            tbx_alt_Binjury = NewTextBox(alt, false);
            btn_alt_Binjury = NewButton(alt, btn_ActivityInjury_Click);
            btn_alt_Bchallenge = NewButton(alt, btn_challenge_Click);
            elp_alt_BbumpersActivity = NewElement<Ellipse>(alt);
            grd_alt_ChallengeBrqst = NewElement<Grid>(alt);
            btn_alt_BchallengeRequested = NewButton(alt, btn_challenge_requested_Click);
            btn_alt_avantage = NewButton(alt, btn_avantage_Click);
            grd_alt_Ascore = NewElement<Grid>(alt);
            tbk_alt_Ascore = NewElement<TextBlock>(alt);
            grd_alt_Aavantage = NewElement<Grid>(alt);
            rct_alt_Aavantage = NewElement<Rectangle>(grd_alt_Aavantage);
            grd_alt_Bscore = NewElement<Grid>(alt);
            tbk_alt_Bscore = NewElement<TextBlock>(alt);
            grd_alt_Bavantage = NewElement<Grid>(alt);
            rct_alt_Bavantage = NewElement<Rectangle>(grd_alt_Bavantage);
            btn_alt_clockSettings = NewButton(alt, btn_clockSettings_Click);
            btn_alt_endOfMatch = NewButton(alt, btn_endOfMatch_Click);
            scr_alt_pts = NewElement<ScrollViewer>(alt);
            stp_alt_points = new StackPanel();
            scr_alt_pts.Content = stp_alt_points;
            stp_alt_points.AllowDrop = true;
            stp_alt_points.PreviewMouseLeftButtonDown += stp_alt_points_PreviewMouseLeftButtonDown;
            stp_alt_points.PreviewMouseLeftButtonUp += stp_alt_points_PreviewMouseLeftButtonUp;
            stp_alt_points.PreviewMouseMove += stp_alt_points_PreviewMouseMove;
            stp_alt_points.DragEnter += stp_alt_points_DragEnter;
            stp_alt_points.Drop += stp_alt_points_Drop;
            btn_alt_Aplus1 = NewButton(alt, btn_score);
            btn_alt_Aplus2 = NewButton(alt, btn_score);
            btn_alt_Aplus4 = NewButton(alt, btn_score);
            btn_alt_Aplus5 = NewButton(alt, btn_score);
            btn_alt_Bplus1 = NewButton(alt, btn_score);
            btn_alt_Bplus2 = NewButton(alt, btn_score);
            btn_alt_Bplus4 = NewButton(alt, btn_score);
            btn_alt_Bplus5 = NewButton(alt, btn_score);
            grd_alt_demo = NewElement<Grid>(alt);

            // next match loading
            grd_progressbar = NewElement<Grid>(root);
            Grid.SetRow(grd_progressbar, 2);
            pbr_nextMatch = NewElement<ProgressBar>(grd_progressbar);

            // next match
            grd_nextMatch = NewElement<Grid>(root);
            Grid.SetRow(grd_nextMatch, 1);
            Panel next = NewElement<WrapPanel>(grd_nextMatch);
            btn_selectAnotherMatch = NewButton(next, btn_selectAnotherMatch_Click);
            btn_preLoadMatch = NewButton(next, btn_preLoadMatch_Click);
            grd_nm_top = NewElement<Grid>(next);
            tbk_nm_starts = NewElement<TextBlock>(next);
            tbk_nm_round = NewElement<TextBlock>(next);
            tbk_nm_sport = NewElement<TextBlock>(next);
            grd_fightNumber = NewElement<Grid>(next);
            lbl_fightNumber = NewElement<Label>(next);
            rct_nm_A = NewElement<Rectangle>(next);
            tbk_nm_Ateam = NewElement<TextBlock>(next);
            tbk_nm_Aname = NewElement<TextBlock>(next);
            rct_nm_B = NewElement<Rectangle>(next);
            tbk_nm_Bteam = NewElement<TextBlock>(next);
            tbk_nm_Bname = NewElement<TextBlock>(next);
            btn_MatchReady = NewButton(next, btn_MatchReady_Click);
            btn_selectANewMatch = NewButton(next, btn_selectANewMatch_Click);

            // a double click on an activity or bleeding label opens the clock window, a triple click
            // on the bout's number, sport or round the match details
            foreach (TextBlock label in new[] { tbk_Aactivity, tbk_Bactivity, tbk_Ainjury, tbk_Binjury })
                label.MouseLeftButtonDown += tbk_actinj_Click;
            foreach (TextBox box in new[] { tbx_fightNumber, tbx_sport, tbx_round })
                box.AddHandler(PreviewMouseLeftButtonDownEvent, new MouseButtonEventHandler(tbk_matchInfos_MouseLeftButtonDown), true);

            // every element carries its field's name, as x:Name would; a button the code gives no
            // caption shows its name
            foreach (FieldInfo field in typeof(MainWindow).GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
            {
                var element = field.GetValue(this) as FrameworkElement;
                if (element == null || element is Window)
                    continue;
                element.Name = field.Name;
                var button = element as Button;
                if (button != null && button.Content == null)
                    button.Content = field.Name;
            }
            btn_startStop.Content = "Start";
            btn_alt_startStop.Content = "4";

            // storyboards the constructor looks up by key
            RepeatBehavior blink = RepeatBehavior.Forever, pulse = new RepeatBehavior(1);
            AddStoryboard("storyAactivityBlink", OpacityProperty, 1, 0.2, 0.5, blink, tbx_Aactivity, tbx_alt_Aactivity);
            AddStoryboard("storyBactivityBlink", OpacityProperty, 1, 0.2, 0.5, blink, tbx_Bactivity, tbx_alt_Bactivity);
            AddStoryboard("storyAinjuryBlink", OpacityProperty, 1, 0.2, 0.5, blink, tbx_Ainjury, tbx_alt_Ainjury);
            AddStoryboard("storyBinjuryBlink", OpacityProperty, 1, 0.2, 0.5, blink, tbx_Binjury, tbx_alt_Binjury);
            AddStoryboard("StoryAchallengeRequested", OpacityProperty, 1, 0.2, 0.5, pulse, grd_ChallengeArqst);
            AddStoryboard("StoryBchallengeRequested", OpacityProperty, 1, 0.2, 0.5, pulse, grd_ChallengeBrqst);
            AddStoryboard("StoryAaltchallengeRequested", OpacityProperty, 1, 0.2, 0.5, pulse, grd_alt_ChallengeArqst);
            AddStoryboard("StoryBaltchallengeRequested", OpacityProperty, 1, 0.2, 0.5, pulse, grd_alt_ChallengeBrqst);
            AddStoryboard("sbProgressBar", ProgressBar.ValueProperty, 0, 100, 7, null, pbr_nextMatch);
        }

        /// <summary>
        /// Puts a storyboard into the window's resources under key, with one animation of property
        /// for each target. A repeat makes each animation run back to its start that many times;
        /// without one it runs once from from to to. SetTarget is used because the elements built
        /// here are in no name scope.
        /// </summary>
        private void AddStoryboard(string key, DependencyProperty property, double from, double to, double seconds, RepeatBehavior? repeat, params UIElement[] targets)
        {
            var storyboard = new Storyboard();
            foreach (var target in targets)
            {
                // Each target gets its own DoubleAnimation, since one timeline can have only one
                // target.
                var animation = new DoubleAnimation(from, to, System.TimeSpan.FromSeconds(seconds));
                // Blink: 1 to 0.2 in 0.5 s, then back, gives a one-second cycle that repeats
                // forever. Pulse: RepeatBehavior(1) with AutoReverse makes a single one-second
                // fade out and back to 1. Progress bar: no repeat, so it goes 0 to 100 once over 7
                // s and, under the default fill behaviour, stays at 100.
                if (repeat.HasValue)
                {
                    animation.AutoReverse = true;
                    animation.RepeatBehavior = repeat.Value;
                }
                Storyboard.SetTarget(animation, target);
                Storyboard.SetTargetProperty(animation, new PropertyPath(property));
                storyboard.Children.Add(animation);
            }
            // The indexer replaces a storyboard already stored under the same key, where
            // Resources.Add would throw.
            Resources[key] = storyboard;
        }

        /// <summary>
        /// Adds the new element to the end of the parent's Children. Inside the three layouts the
        /// parent is a WrapPanel, so the controls stand side by side in call order. In the root
        /// Grid the layouts share the middle row and later ones draw on top: the alternate layout
        /// and the next-match panel cover the main layout wherever they are visible. Shapes get a
        /// small size and an outline, so their fills show.
        /// </summary>
        private static T NewElement<T>(Panel parent) where T : UIElement, new()
        {
            var element = new T();
            var shape = element as Shape;
            if (shape != null)
            {
                // Only shapes get a fixed size; other elements are sized by their own content
                // within the WrapPanel.
                shape.Width = 20;
                shape.Height = 20;
                shape.Stroke = Brushes.Gray;
            }
            // The element goes into the tree before the caller sets handlers or content on it. For
            // the advantage rectangles the parent is their own grid rather than the layout panel.
            parent.Children.Add(element);
            return element;
        }

        /// <summary>
        /// Works only after the menu field is assigned, since items go straight into menu.Items.
        /// Items appear in call order. The last six, from Manual match to About, are added without
        /// being kept in a field.
        /// </summary>
        private MenuItem NewMenuItem(string header, RoutedEventHandler click)
        {
            // Header is the only visible text; the reflection loop gives captions to buttons only,
            // so menu items keep the header given here.
            var item = new MenuItem { Header = header };
            item.Click += click;
            menu.Items.Add(item);
            return item;
        }

        /// <summary>
        /// followsText is true for the name and team boxes of both layouts, eight boxes in all, and
        /// only these report text changes to tbx_TextChanged.
        /// </summary>
        private TextBox NewTextBox(Panel parent, bool followsText)
        {
            var textBox = NewElement<TextBox>(parent);
            if (followsText)
                textBox.TextChanged += tbx_TextChanged;
            // This is attached to the bubbling KeyDown event, not PreviewKeyDown. A control inside
            // the box that handles the key first stops it from arriving here.
            textBox.KeyDown += tbx_KeyDown;
            // Every box built here reports presses to tbx_PreviewMouseDown on the tunnelling
            // route, before the TextBox itself handles the press.
            textBox.PreviewMouseDown += tbx_PreviewMouseDown;
            return textBox;
        }

        /// <summary>
        /// A null click adds no handler; btnHelp is the only button built that way, and it reacts
        /// through its access-key handler instead.
        /// </summary>
        private static Button NewButton(Panel parent, RoutedEventHandler click)
        {
            var button = NewElement<Button>(parent);
            if (click != null)
                button.Click += click;
            return button;
        }

        /// <summary>
        /// Four rectangles in the alternate layout are built this way: the warning and caution
        /// areas for each side.
        /// </summary>
        private static Rectangle NewClickableRectangle(Panel parent, MouseButtonEventHandler leftButtonDown)
        {
            var rectangle = NewElement<Rectangle>(parent);
            // a transparent fill makes the whole area take the tap, not only the outline
            rectangle.Fill = Brushes.Transparent;
            // MouseLeftButtonDown is the bubbling event, so a child or earlier handler that marks
            // the press handled stops it from reaching this handler.
            rectangle.MouseLeftButtonDown += leftButtonDown;
            return rectangle;
        }

        #endregion
    }
}
