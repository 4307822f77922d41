// A stand-in for the VK API server, which can't be reached here: it computes VK's answers from data.json
// and serves a blank placeholder image at each photo URL.
using System.Net;
using System.Text;
using System.Text.Json.Nodes;

namespace VkApi
{
    public static class CVkApiServer
    {
        private static readonly JsonNode mData = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json")));

        public static void Main(string[] args)
        {
            Start(args[0]);
            Thread.Sleep(Timeout.Infinite);
        }

        public static void Start(string prefix)
        {
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            Task.Run(async () =>
            {
                while (true)
                {
                    HttpListenerContext context = await listener.GetContextAsync();
                    byte[] body;
                    try
                    {
                        body = context.Request.Url.AbsolutePath.EndsWith(".jpg") ? File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "placeholder.jpg")) : Encoding.UTF8.GetBytes(Answer(context.Request).ToJsonString());
                    }
                    catch (Exception e)
                    {
                        body = Encoding.UTF8.GetBytes(Error(100, e.Message).ToJsonString());
                    }
                    await context.Response.OutputStream.WriteAsync(body);
                    context.Response.Close();
                }
            });
        }

        private static JsonObject Error(int code, string message)
        {
            return new JsonObject { ["error"] = new JsonObject { ["error_code"] = code, ["error_msg"] = message } };
        }

        private static JsonObject Answer(HttpListenerRequest request)
        {
            var query = request.QueryString;
            JsonNode owner = mData["tokens"][query["access_token"] ?? ""];
            if (owner == null)
            {
                return Error(5, "User authorization failed: invalid access_token.");
            }
            long me = (long)owner;
            Func<JsonNode, long> peer = m => (long)m["from"] == me ? (long)m["to"] : (long)m["from"];
            var messages = mData["messages"].AsArray().Where(m => (long)m["from"] == me || (long)m["to"] == me).OrderByDescending(m => (long)m["date"]);
            IEnumerable<JsonNode> items;
            switch (request.Url.Segments.Last())
            {
                case "users.get":
                    IEnumerable<long> ids = query["user_ids"]?.Split(',').Select(long.Parse) ?? new[] { me };
                    return new JsonObject { ["response"] = new JsonArray(ids.Select(id => mData["users"].AsArray().First(u => (long)u["id"] == id).DeepClone()).ToArray()) };
                case "messages.getConversations":
                    items = messages.Select(peer).Distinct().Select(p => new JsonObject { ["conversation"] = new JsonObject { ["peer"] = new JsonObject { ["id"] = p, ["type"] = p > 2000000000 ? "chat" : "user" } } });
                    break;
                case "messages.getHistory":
                    var history = messages.Where(m => peer(m) == long.Parse(query["user_id"])).Select(m => new JsonObject
                    {
                        ["id"] = (long)m["id"],
                        ["date"] = (long)m["date"],
                        ["from_id"] = (long)m["from"],
                        ["peer_id"] = peer(m),
                        ["out"] = (long)m["from"] == me ? 1 : 0,
                        ["text"] = (string)m["text"],
                        ["attachments"] = new JsonArray((m["photos"]?.AsArray() ?? []).Select(p => new JsonObject
                        {
                            ["type"] = "photo",
                            ["photo"] = new JsonObject
                            {
                                ["id"] = (long)p,
                                ["owner_id"] = (long)m["from"],
                                ["sizes"] = new JsonArray(new[] { ("s", 75), ("x", 604), ("m", 130) }.Select(s => new JsonObject { ["type"] = s.Item1, ["url"] = $"http://{request.Url.Authority}/photo/{m["from"]}_{p}_{s.Item1}.jpg", ["width"] = s.Item2, ["height"] = s.Item2 }).ToArray())
                            }
                        }).ToArray())
                    });
                    items = query["rev"] == "1" ? history.Reverse() : history;
                    break;
                default:
                    return Error(3, "Unknown method passed.");
            }
            int offset = int.Parse(query["offset"] ?? "0");
            int count = int.Parse(query["count"] ?? "20");
            return new JsonObject { ["response"] = new JsonObject { ["count"] = items.Count(), ["items"] = new JsonArray(items.Skip(offset).Take(count).ToArray()) } };
        }
    }
}
