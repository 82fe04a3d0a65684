/*
 * Settings dialog that offers mat setups 1 to 4 and lists each unicast address of every network
 * interface, also writing them to the console. Only the mat choice is saved, and it takes effect
 * after a restart.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Serialization;

namespace BrivaTec {
  public partial class Setup : Window {

    public Setup() {

      this.InitializeComponent();

      // Adds the items 1 to 4, so index i-1 holds value i and a stored MatSetup of 3 selects index
      // 2.
      for (int i = 1; i < 5; i++) {
        this.cbx_matSetup.Items.Add(i);
      }

      this.cbx_matSetup.SelectedIndex = Properties.Settings.Default.MatSetup - 1;

      foreach (System.Net.NetworkInformation.NetworkInterface n in System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces()) {
        Console.WriteLine("Name: " + n.Name);
        Console.WriteLine("Description: " + n.Description);
        Console.WriteLine("Addresses: ");
        System.Net.NetworkInformation.IPInterfaceProperties ipProperties = n.GetIPProperties();
        foreach (System.Net.NetworkInformation.UnicastIPAddressInformation addr in ipProperties.UnicastAddresses) {
          Console.WriteLine(" " + addr.Address.ToString());
          cbx_iNetSetup.Items.Add(n.Name + "   {" + addr.Address.ToString() + "}");
        }
        Console.WriteLine("");
      }

      btn_valid.Focus();

    }

    private void btn_valid_Click(object sender, RoutedEventArgs e) {

      // Reverses the index shift: index 0 stores 1, and with no selection (-1) it stores 0.
      Properties.Settings.Default.MatSetup = cbx_matSetup.SelectedIndex + 1;
      Properties.Settings.Default.Save();
      MessageBox.Show("To apply change, please restart software !");
      this.Close();

    }

  }

}
