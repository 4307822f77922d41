/*
 * Keeps the VK session: Initialize stores the access token, loads its owner through users.get into
 * User and raises Initialized with that user. Request builds each API call from the token, using
 * VK_API_URL as base when that variable is set, and returns the response part of the JSON answer.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;

using Newtonsoft.Json.Linq;

namespace Vk
{
    public static class CProfile
    {
        private static readonly HttpClient mClient = new HttpClient();
        private static string mAccessToken;

        public static event EventHandler<CUser> Initialized;

        public static CUser User { get; private set; }

        public static async Task Initialize(string accessToken)
        {
            mAccessToken = accessToken;
            try
            {
                User = (await Request("users.get", ""))[0].ToObject<CUser>();
            }
            catch
            {
                User = null;
            }
            Initialized?.Invoke(null, User);
        }

        internal static async Task<JToken> Request(string method, string parameters)
        {
            string url = (Environment.GetEnvironmentVariable("VK_API_URL") ?? "https://api.vk.com/method/") + $"{method}?{parameters}&access_token={mAccessToken}&v=5.131";
            JObject answer = JObject.Parse(await mClient.GetStringAsync(url));
            if (answer["error"] != null)
            {
                throw new Exception((string)answer["error"]["error_msg"]);
            }
            return answer["response"];
        }
    }
}
