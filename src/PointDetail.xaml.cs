using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BrivaTec
{
    /// <summary>
    /// Interaction logic for Point-detail.xaml
    /// </summary>
    public partial class PointDetail : Window
    {
        /// <summary>
        /// Fight the edited point belongs to; the delete handler removes the point from its
        /// FightPointsList.
        /// </summary>
        Fight FIGHT;    // Current fight
        FightPoints FP;
        /// <summary>
        /// Both combo boxes carry their IDDB as the selected value, so the edited point stores
        /// string IDs, not list positions.
        /// </summary>
        public PointDetail(Fight fight,FightPoints fp)
        {
            InitializeComponent();
            FIGHT = fight;
            FP = fp;
            cbx_fighter.ItemsSource = fight.FightersList;
            cbx_fighter.DisplayMemberPath = "FullName";
            cbx_fighter.SelectedValuePath = "IDDB";

            cbx_round.ItemsSource = fight.RoundsList;
            cbx_round.DisplayMemberPath = "FullName";
            cbx_round.SelectedValuePath = "IDDB";

            tbx_time.Text = fp.Clock.ToString();

            // Only 1, 2, 4 and 5 are offered; any other value leaves every radio button unchecked.
            switch(fp.Point)
            {
                case 1:
                    rbn_pt1.IsChecked = true;
                    break;
                case 2:
                    rbn_pt2.IsChecked = true;
                    break;
                case 4:
                    rbn_pt4.IsChecked = true;
                    break;
                case 5:
                    rbn_pt5.IsChecked = true;
                    break;
            }
            // Set combobox accordingly 
            cbx_fighter.SelectedIndex = fight.FightersList[fight.FightersList.FindIndex(f => f.IDDB == fp.FighterID)].ID-1;
            cbx_round.SelectedIndex = fight.RoundsList[fight.RoundsList.FindIndex(f => f.IDDB == fp.RoundID)].ID-1;
            tbx_time.Focus();

        }
        // User only allow to key a number 
        private void tbx_time_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            try
            {     
                // Only the last typed character is checked; when e.Text is empty the index is -1
                // and the catch swallows the exception.
                if (!char.IsDigit(e.Text, e.Text.Length-1))
                    e.Handled = true;
            }
            catch (Exception) // Prevent error when pressing backspace
            {
            }
        }
        // Validate the edition , back to MainWindow , update the points list
        private void btn_valid_Click(object sender, RoutedEventArgs e)
        {
            MainWindow wnd = Owner as MainWindow;
            FightPoints fp = new FightPoints();
            // Input is limited to digits but not to a length, so an empty or overlong box keeps
            // the window open and the point unchanged.
            if (!Int32.TryParse(tbx_time.Text, out int clock)) return;
            fp.Clock = clock;
            fp.FighterID = (string)cbx_fighter.SelectedValue;
            fp.RoundID = (string)cbx_round.SelectedValue;
            // ID and ORDER are copied from the original point so UpdateFightPoint can match it and
            // keep its place.
            fp.ID = FP.ID;
            fp.ORDER = FP.ORDER;
            // If no radio button is checked, Point stays at its default value.
            if (rbn_pt1.IsChecked.Value) fp.Point = 1;
            if (rbn_pt2.IsChecked.Value) fp.Point = 2;
            if (rbn_pt4.IsChecked.Value) fp.Point = 4;
            if (rbn_pt5.IsChecked.Value) fp.Point = 5;

            wnd.UpdateFightPoint(fp);
            Close();
        }
        // Validate the edition by pressing enter key or return
        private void tbx_KeyDown(object sender, KeyEventArgs e)
        {
            // Passes null as the event args; btn_valid_Click never reads them.
            if (e.Key == Key.Return)
                btn_valid_Click(this, null);
        }
        // When textbox gets the focus,it selects all the text inside this textbox
        private void tbx_GotFocus(object sender, RoutedEventArgs e)
        {
            TextBox tbx = (TextBox)sender;
            switch (tbx.Name)
            {
                case "tbx_time":
                    tbx_time.SelectAll();
                    break;
            }
        }
        // Delete the current point , back to MainWindow
        private void btn_delete_Click(object sender, RoutedEventArgs e)
        {
            // Lookup throws if the point is no longer in the list; the result itself is never
            // read.
            FightPoints fp = FIGHT.FightPointsList[FIGHT.FightPointsList.FindIndex(f => f.ID == FP.ID)];
            FIGHT.RemoveFightPoints(FP.ID);  
            Close();
        }
    }
}
