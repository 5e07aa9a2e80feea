/*
 * Dialog for choosing either the local network, which is always list item 0, or a named dial-up
 * connection, plus an optional APN string, and saving them as modem settings. The constructor
 * fills the list from the connection names. When a settings file exists and its saved connection
 * is in the list, it also restores the selection and the APN. Selection changes keep curSettings
 * and CurModem up to date. OK looks up CurModem in the registry to find the port the modem is
 * attached to, falls back to COM1, saves the settings and sets DialogResult to true.
 */
using System;
using System.Linq;
using System.Windows;
using Microsoft.Win32;

namespace windows
{
    /// <summary>
    /// Логика взаимодействия для InternetSettingsWindow.xaml
    /// </summary>
    public partial class InternetSettingsWindow : Window
    {
      
        /// <summary>
        /// Index of the saved connection in the list; 0 means the local network.
        /// </summary>
        private int CurIndexAPN = 0; //Текущий индекс APN в списке

        private string CurAPN = string.Empty; //текущее значение APN
        private string CurNumber = string.Empty; //текущий номер
        private string CurConnection = string.Empty; // Текущее соединение
        private string CurModem = string.Empty; // Текущий модем

        /// <summary>
        /// Filled in by the selection handler and by OK, then passed to ModemSettings.Save.
        /// </summary>
        private pelranix.ModemSettings curSettings = new pelranix.ModemSettings();

        public InternetSettingsWindow(pelranix.ModemSettings ms)
        {
            InitializeComponent();
            this.CheckedListBox.Items.Clear();
            // Adding the local entry first makes index 0 mean local; both handlers depend on this.
            this.CheckedListBox.Items.Add("Локальная сеть");

            string[] entries= null;
            // A failure to list connections is swallowed, which leaves only the local entry in the
            // list.
            try
            {
                entries = devices.Entries.Get_Connections_Names();
            }
            catch
            {
            }
            if (entries != null)
            {
                foreach (string s in entries)
                {
                    this.CheckedListBox.Items.Add(s);
                }
            }

            if (pelranix.ModemSettings.IsExistsFile())
            {
                ButtonCancel.IsEnabled = true;
                // Cancel is enabled only when a settings file exists and its saved connection is
                // in the list; otherwise the user has to choose and press OK.
                if (CheckedListBox.Items.Contains(ms.CurrentConnectionName))
                {
                     
                     this.CurIndexAPN = this.CheckedListBox.Items.IndexOf(ms.CurrentConnectionName);
                     this.CurAPN = ms.APNString;
                     this.CheckedListBox.SelectedIndex = CurIndexAPN;
                    if (CurIndexAPN == 0)
                    {
                        CBConnectionString.IsEnabled = false;
                        ModemConnectionString.IsEnabled = false;
                    }
                    else
                    {
                        CBConnectionString.IsEnabled = true;
                        ModemConnectionString.IsEnabled = true;
                    }
                    // The APN is written after the selection is set, because the selection handler
                    // empties this text box.
                    this.ModemConnectionString.Text = CurAPN;
                    
                }
                else
                {
                    ButtonCancel.IsEnabled = false; 
                    ModemConnectionString.IsEnabled = false;           
                }
            }
            else
            {
                ButtonCancel.IsEnabled = false;
                ModemConnectionString.IsEnabled = false;
            }

        }

        private void ButtonOK_Click(object sender, RoutedEventArgs e)
        {
            string commName = "";
             
            // With nothing selected, the user sees a message and the dialog stays open.
            if (this.CheckedListBox.SelectedItems.Count == 0)
            {
                MessageBox.Show("Выберите соединение с интернет!");
                return;
            }
             // Null and empty text are both stored as an empty APN.
             if (string.IsNullOrEmpty(this.ModemConnectionString.Text)) 
                curSettings.APNString = "";
             else
                curSettings.APNString = this.ModemConnectionString.Text;

            RegistryKey rk = null;
            try
            {
                // Checks each subkey of a fixed device-class key. A subkey whose FriendlyName
                // equals CurModem supplies the port from its AttachedTo value, and a later match
                // overwrites an earlier one. Exceptions are swallowed, per subkey and for the
                // whole lookup, so commName can remain empty.
                rk = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Control\Class\{4D36E96D-E325-11CE-BFC1-08002BE10318}");
                foreach (string s in rk.GetSubKeyNames())
                {
                    RegistryKey rk2 = null;
                    try
                    {
                        rk2 = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Control\Class\{4D36E96D-E325-11CE-BFC1-08002BE10318}\" + s);
                        if (rk2.GetValue("FriendlyName") != null)
                        {
                            if (rk2.GetValue("FriendlyName").ToString() == CurModem)
                            {
                                commName = rk2.GetValue("AttachedTo").ToString();   
                            }
                        }
                    }
                    catch
                    {
                    }
                    finally
                    {
                        if (rk2 != null)
                        {
                            rk2.Close();
                        }
                    }
                }
            }
            catch
            {
            }
            finally
            {
                if (rk != null)
                {
                    rk.Close();
                }
            }

            // If no port was found, for example when the lookup fails, COM1 is used.
            if (string.IsNullOrEmpty(commName))
            {
                curSettings.ComPort = "COM1";
            }
            else
            {
                curSettings.ComPort = commName;
            }
            // Index 0 always sets the local flag and the fixed name, whatever the selection
            // handler recorded.
            if (this.CheckedListBox.SelectedIndex == 0)
            {
                curSettings.Is_local = true;
                curSettings.CurrentConnectionName = "Локальная сеть";
            }
            else
            {
                curSettings.CurrentConnectionName = this.CheckedListBox.SelectedItem.ToString();
                curSettings.Is_local = false;
            }

            pelranix.ModemSettings.Save(curSettings);

         

            // Only a successful save sets DialogResult to true; Cancel just closes the window.
            this.DialogResult = true;            
            this.Close();
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

       

        /// <summary>
        /// Keeps curSettings and CurModem in step with the selection. The local entry gets the
        /// loopback number and a fixed modem label, and its APN box is cleared and disabled. Any
        /// other entry enables the checkbox, and CurModem becomes the device name of that RAS
        /// entry, which OK later uses to find the port.
        /// </summary>
        private void CheckedListBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            bool TempIs_local = false;
            if (this.CheckedListBox.SelectedIndex == 0)
            {
                this.CBConnectionString.IsChecked = false;
                this.CBConnectionString.IsEnabled = false;
                TempIs_local = true;
                CurConnection = "Локальная сеть";
                CurNumber = "127.0.0.1";
                CurModem = "Ethernet-controller";
                ModemConnectionString.Text = string.Empty;
                ModemConnectionString.IsEnabled = false;
            }
            else
            {
                CBConnectionString.IsEnabled = true;
                CurConnection = this.CheckedListBox.SelectedItem.ToString();
                ModemConnectionString.Text = string.Empty;
                CurNumber = string.Empty;
                CurModem = Ras.Connections.RasEntry.GetEntry(CheckedListBox.SelectedItem.ToString()).DeviceName;
            }
            curSettings.CurrentConnectionName = CurConnection;
            curSettings.NumberToDial = CurNumber;
                curSettings.Is_local= TempIs_local;   
        }

        /// <summary>
        /// Checking the box enables the APN box and unchecking disables it; both clear it, so
        /// toggling always throws away typed text.
        /// </summary>
        private void IsConnectionStringTextEnable_Checked(object sender, RoutedEventArgs e)
        {
            ModemConnectionString.IsEnabled = true;
            ModemConnectionString.Clear();
        }

        private void IsConnectionStringTextEnable_Unchecked(object sender, RoutedEventArgs e)
        {
            ModemConnectionString.IsEnabled = false;
            ModemConnectionString.Clear();

        }
    }
}
