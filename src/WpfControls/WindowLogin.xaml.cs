/*
 * Runs the VK OAuth token flow in an embedded browser and, once the redirect reaches blank.html,
 * raises Logined with the token from the URL fragment and closes.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Navigation;

namespace WpfControls
{
    public partial class WindowLogin : Window
    {
        public event EventHandler<LoginEventArgs> Logined;

        public WindowLogin(bool revoke, string appId, string scope)
        {
            InitializeComponent();
            webBrowser.Navigate($"https://oauth.vk.com/authorize?client_id={appId}&scope={scope}&redirect_uri=https://oauth.vk.com/blank.html&response_type=token&revoke={(revoke ? 1 : 0)}");
        }

        private void webBrowser_Navigated(object sender, NavigationEventArgs e)
        {
            if (e.Uri.AbsolutePath == "/blank.html")
            {
                // With no access_token in the fragment the match fails and the token is an empty
                // string.
                Logined?.Invoke(this, new LoginEventArgs { AccesToken = Regex.Match(e.Uri.Fragment, "access_token=([^&]*)").Groups[1].Value });
                Close();
            }
        }
    }
}
