/*
 * Edits the arena connection and local network settings: the constructor loads them from
 * Setups.Instance and the application settings into the form, and btn_valid_Click writes them
 * back, saves the application settings and warns that a restart is needed when the mat or bound
 * address changed. The URL scheme is kept in a separate combo box and joined to the URL again on
 * save.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Net.NetworkInformation;

namespace BrivaTec {
	public partial class Connection : Window {
		public Connection() {
			InitializeComponent();
			cbx_http.Items.Add("http://");
			cbx_http.Items.Add("https://");

			// The scheme is stripped from the stored URL because cbx_http supplies it; a stored
			// https URL selects index 1 below.
			if (Setups.Instance.ArenaURL != null)
				tbx_url.Text = Setups.Instance.ArenaURL.Replace("https://", "").Replace("http://", "");
			tbx_id.Text = Setups.Instance.ArenaID;
			pwd_password.Password = Setups.Instance.GetClearPassword();

			tbx_ClientID.Text = Setups.Instance.ClientID;
			tbx_ClientSecret.Text = Setups.Instance.ClientSecret;
			tbx_ApiKey.Text = Setups.Instance.ApiKey;

			cbx_http.SelectedIndex = 0;
			if (Setups.Instance.ArenaURL != null && Setups.Instance.ArenaURL.StartsWith("https://"))
				cbx_http.SelectedIndex = 1;

			for (int i = 1; i < 5; i++) { cbx_matSetup.Items.Add("Mat " + i); };
			// Stored mat numbers start at 1 and combo indexes at 0, so setting 3 selects "Mat 3".
			cbx_matSetup.SelectedIndex = Properties.Settings.Default.MatSetup - 1;

			int j = 0;
			int selectedIndex = -1;
			foreach (var ni in NetworkInterface.GetAllNetworkInterfaces()) {
				var ipProps = ni.GetIPProperties();
				foreach (var add in ipProps.UnicastAddresses) {
					// Addresses without a dot are skipped, which leaves out IPv6 addresses.
					if (add.Address.ToString().IndexOf(".") == -1) continue;
					j++;
					// j counts the listed addresses, so if the third listed address matches
					// IpBind, index 2 is selected.
					if (Properties.Settings.Default.IpBind == add.Address.ToString()) selectedIndex = j - 1;
					// The address sits between control-character markers after the interface name,
					// so btn_valid_Click can cut it back out.
					cbx_iNetSetup.Items.Add($"{ni.Name} {{\x02{add.Address.ToString()}\x03}}");
				}
			}
			if (selectedIndex >= 0)
				cbx_iNetSetup.SelectedIndex = selectedIndex;

			tbx_url.Focus();
		}

		#region UI behaviors
		private void btn_valid_Click(object sender, RoutedEventArgs e) {
			Setups.Instance.ArenaURL = cbx_http.SelectedValue + tbx_url.Text;
			Setups.Instance.ArenaID = tbx_id.Text;
			Setups.Instance.ArenaPassword = pwd_password.Password;

			Setups.Instance.ClientID = tbx_ClientID.Text;
			Setups.Instance.ClientSecret = tbx_ClientSecret.Text;
			Setups.Instance.ApiKey = tbx_ApiKey.Text;

			var oldIp = Properties.Settings.Default.IpBind;
			if (cbx_iNetSetup.SelectedValue != null)
				Properties.Settings.Default.IpBind = cbx_iNetSetup.SelectedValue.ToString().Substring(cbx_iNetSetup.SelectedValue.ToString().IndexOf("{\x02") + 2).Replace("\x03}", "");
			int setup = Properties.Settings.Default.MatSetup;
			Properties.Settings.Default.MatSetup = cbx_matSetup.SelectedIndex + 1;
			Properties.Settings.Default.Save();
			// URL, credentials and keys need no restart; only a changed mat number or bound
			// address triggers the warning.
			if (setup != Properties.Settings.Default.MatSetup || oldIp != Properties.Settings.Default.IpBind)
				MessageBox.Show("To apply changes, you must restart the software !");
			Close();
		}
		private void tbx_KeyDown(object sender, KeyEventArgs e) {
			if (e.Key == Key.Return) btn_valid_Click(this, null);
		}
		private void tbx_GotFocus(object sender, RoutedEventArgs e) {
			var tbx = (TextBox)sender;
			switch (tbx.Name) {
				case "tbx_url": tbx_url.SelectAll(); break;
				case "tbx_id": tbx_id.SelectAll(); break;
				case "tbx_ClientID": tbx_ClientID.SelectAll(); break;
				case "tbx_ClientSecret": tbx_ClientSecret.SelectAll(); break;
				case "tbx_ApiKey": tbx_ApiKey.SelectAll(); break;
			}
		}
		private void pwd_GotFocus(object sender, RoutedEventArgs e) {
			var pwd = (PasswordBox)sender;
			switch (pwd.Name) {
				case "pwd_password": pwd_password.SelectAll(); break;
			}
		}

		private void btn_default_Click(object sender, RoutedEventArgs e) {
			cbx_http.SelectedIndex = 0;
			tbx_url.Text = "10.0.0.100:8080";
			tbx_ClientID.Text = "YOUR_CLIENT_ID";
			tbx_ClientSecret.Text = "YOUR_CLIENT_SECRET";
			tbx_ApiKey.Text = "YOUR_API_KEY";
			if (cbx_iNetSetup.SelectedIndex < 0) MessageBox.Show("Please select default Ethernet Interface !");
		}

		private void btn_newToken_Click(object sender, RoutedEventArgs e) {
			Setups.Instance.GetNewToken();
		}
		#endregion
	}
}
