/*
 * Runs the main window. A modal login dialog comes first, its login event starts profile
 * initialization, and the initialized profile fills the list with the user's interlocutors. The
 * download buttons lock the controls and attach a progress reporter to the shared history saver.
 * They then download each chosen user's history in turn into a per-user folder. The same saver
 * instance is reused across runs, so its settings carry over.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;

using System.Windows;
using System.Windows.Controls;


using WpfControls;
using HistorySaver;
using Vk;
using CommonTools.IO;
using CommonTools;
using HistorySaverWpfGui;
using HistorySaverWpfGui.IO;

namespace HistorySaverWinFormsGui
{
    /// <summary>
    /// Логика взаимодействия для MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        private CHistorySaver mHistorySaver = new CHistorySaver();

        public MainWindow()
        {
            InitializeComponent();
            WindowLogin wndLogin = new WindowLogin(false, "YOUR_VK_APP_ID", "4114");
            wndLogin.Logined += WndLogin_Logined;
            // ShowDialog blocks until the login window closes, so the saver settings below are
            // applied only afterwards.
            wndLogin.ShowDialog();

            mHistorySaver.ImageDirectoryName = "img";
            mHistorySaver.Storage = new CStorage();
            mHistorySaver.Downloaded += MHistorySaver_Downloaded;
        }

        private void PreDownloading()
        {
            buttonDownloadAll.IsEnabled = false;
            buttonDownloadSelected.IsEnabled = false;
            checkBoxOrder.IsEnabled = false;
        }

        private void EndDownloading()
        {
            buttonDownloadAll.IsEnabled = true;
            buttonDownloadSelected.IsEnabled = true;
            checkBoxOrder.IsEnabled = true;
            progressBar.IsIndeterminate = false;
        }

        private async Task StartDownloading(IList users)
        {
            foreach (CUser user in users)
            {
                // Builds Personal\VK History Saver\<user>, creating any missing level, and leaves
                // existing folders in place so reruns reuse them; it is reassigned per user so
                // each gets its own folder.
                mHistorySaver.TargetDirectory = new CDirectory(Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.Personal)).CreateSubdirectory("VK History Saver").CreateSubdirectory(user.ToString()));
                
                // Awaited inside the loop, so users download one after another.
                await mHistorySaver.DownloadHistory(user);
            }
        }

        private void MHistorySaver_Downloaded(object sender, EventArgs e)
        {
            // Runs whenever the saver raises Downloaded, in addition to the EndDownloading call
            // after each click's loop.
            EndDownloading();
            MessageBox.Show("Done", "Downloading complete", MessageBoxButton.OK, MessageBoxImage.Asterisk);
        }

        private async void WndLogin_Logined(object sender, LoginEventArgs e)
        {
            // Attached before initialization starts so the result event reaches this window.
            CProfile.Initialized += CProfile_Initialized;
            
            await CProfile.Initialize(e.AccesToken);
        }

        private async void CProfile_Initialized(object sender, CUser e)
        {
            // A null user means authorization failed, so the window closes instead of loading
            // dialogs.
            if (e == null)
            {
                MessageBox.Show("Fail to autorize. Program will be exit", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                Close();
                return;
            }
            
            Title = $"History Saver ({e})";

            // The interlocutor IDs are fetched first, then their user records, which become the
            // items the download buttons enumerate.
            listViewDialogs.ItemsSource = await CUser.GetUsersByIDs(await CMessage.GetInterlocutorsIDs());
        }

        private async void buttonDownloadSelected_Click(object sender, RoutedEventArgs e)
        {
            PreDownloading();

            // Each click gets a new reporter wrapping the same bar.
            mHistorySaver.Progress = new CProgress(progressBar);

            await StartDownloading(listViewDialogs.SelectedItems);

            EndDownloading();
        }

        private async void buttonDownloadAll_Click(object sender, RoutedEventArgs e)
        {
            PreDownloading();

            mHistorySaver.Progress = new CProgress(progressBar);

            await StartDownloading(listViewDialogs.Items);

            EndDownloading();
        }

        private void checkBoxOrder_Checked(object sender, RoutedEventArgs e)
        {
            mHistorySaver.IsChronologicalOrder = (bool)checkBoxOrder.IsChecked;
        }

        private void menuItemLogout_Click(object sender, RoutedEventArgs e)
        {
            // Process.Start returns at once, so the application shuts down without waiting for the
            // process to finish.
            Process.Start("cmd.exe", "/C RunDll32.exe InetCpl.cpl,ClearMyTracksByProcess 255");
            MessageBox.Show("Unfortunately, the only awailable way to log out from VK is clear broswer data. Restart the application when process complete", "Log out", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            Application.Current.Shutdown();
        }

        private void menuItemExit_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Shutdown();
        }
    }
}
