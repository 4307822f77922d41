/*
 * Event data carrying the access token from a finished OAuth login.
 */
using System;

namespace WpfControls
{
    public class LoginEventArgs : EventArgs
    {
        public string AccesToken { get; set; }
    }
}
