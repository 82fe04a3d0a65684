/*
 * Window that the left mouse button drags and that refuses to close unless IsMainCommand is true;
 * Window_Closing cancels every other close request, so the owner must set the flag before closing
 * it.
 */
using System.Windows.Media.Animation;
using System.Windows;
using System.Windows.Input;
using System.ComponentModel;

namespace BrivaTec
{
    /// <summary>
    /// Logique d'interaction pour Incrustation.xaml
    /// </summary>
    public partial class Incrustation : Window
    {
        public bool IsMainCommand = false;

        public Incrustation()
        {
            InitializeComponent();
        }

        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left) DragMove();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (!IsMainCommand) e.Cancel = true;
        }
    }
}
