using System;
using System.Windows;
using System.Windows.Controls;

namespace BrivaTec
{
    /// <summary>
    /// Interaction logic for pointTime.xaml
    /// </summary>
    public partial class pointTime : Window
    {
        /// <summary>
        /// min is assumed not to exceed max; the start value is the midpoint, e.g. 10 and 50 give
        /// 30, with integer division on odd spans.
        /// </summary>
        public pointTime(int min, int max)
        {
            InitializeComponent();

            sld_value.Minimum = min;
            sld_value.Maximum = max;
            sld_value.Value = min+(max - min) / 2;            
        }
        // Update label with the value of the slider
        private void sld_value_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Rounded to a whole number for display, matching the int handed back on close.
            lbl_value.Content = sld_value.Value.ToString("0");
        }
        // Close and give the slider value
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            MainWindow wnd = Owner as MainWindow;
            // Owner must be a MainWindow, otherwise wnd is null and this throws.
            wnd.time = Convert.ToInt32(sld_value.Value);
            Close();
        }
    }
}
