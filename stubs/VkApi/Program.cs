// A stand-in for the VK API server, its answers computed from data.json.
using System.Net;
using System.Text.Json;
using System.Text.Json.Nodes;

public static class CVkApiServer
{
    private static readonly JsonNode mData = JsonNode.Parse(File.ReadAllText(AppContext.BaseDirectory + "data.json"));

    public static void Main(string[] args)
    {
        Start(args[0]).Wait();
    }

    public static Task Start(string prefix)
    {
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add(prefix);
        listener.Start();
        return Task.Run(async () =>
        {
            while (true)
            {
                HttpListenerContext context = await listener.GetContextAsync();
                bool isPhoto = context.Request.Url.AbsolutePath.EndsWith(".jpg");
                // Any path ending in .jpg gets the same placeholder.jpg bytes, whereas VK serves
                // the photo the URL names.
                await context.Response.OutputStream.WriteAsync(isPhoto ? File.ReadAllBytes(AppContext.BaseDirectory + "placeholder.jpg") : JsonSerializer.SerializeToUtf8Bytes(Answer(context.Request)));
                context.Response.Close();
            }
        });
    }

    private static object Answer(HttpListenerRequest request)
    {
        var query = request.QueryString;
        JsonNode owner = mData["tokens"][query["access_token"] ?? ""];
        if (owner == null)
        {
            return new { error = new { error_code = 5, error_msg = "User authorization failed: invalid access_token." } };
        }
        long me = (long)owner;
        Func<JsonNode, long> peer = m => (long)m["from_id"] == me ? (long)m["to"] : (long)m["from_id"];
        var messages = mData["messages"].AsArray().Where(m => (long)m["from_id"] == me || (long)m["to"] == me).OrderByDescending(m => (long)m["date"]);
        IEnumerable<object> items = messages.Select(peer).Distinct().Select(p => new { conversation = new { peer = new { id = p, type = p > 2000000000 ? "chat" : "user" } } });
        // Methods other than users.get and messages.getHistory all fall through to the
        // conversation list, whereas VK rejects an unknown method with an error.
        switch (request.Url.Segments.Last())
        {
            case "users.get":
                var ids = (query["user_ids"] is [_, ..] list ? list : $"{me}").Split(',').Select(long.Parse);
                return new { response = ids.SelectMany(id => mData["users"].AsArray().Where(u => (long)u["id"] == id)) };
            case "messages.getHistory":
                items = messages.Where(m => peer(m) == long.Parse(query["user_id"])).Select(m => new
                {
                    id = m["id"],
                    date = m["date"],
                    from_id = m["from_id"],
                    peer_id = peer(m),
                    @out = (long)m["from_id"] == me ? 1 : 0,
                    text = m["text"],
                    attachments = (m["photos"]?.AsArray() ?? []).Select(p => new
                    {
                        type = "photo",
                        photo = new { id = p, owner_id = m["from_id"], sizes = new[] { 75, 604, 130 }.Select(width => new { url = $"http://{request.Url.Authority}/photo/{p}_{width}.jpg", width, height = width }) }
                    })
                });
                items = query["rev"] == "1" ? items.Reverse() : items;
                break;
        }
        return new { response = new { count = items.Count(), items = items.Skip(int.Parse(query["offset"] ?? "0")).Take(int.Parse(query["count"] ?? "20")) } };
    }
}
