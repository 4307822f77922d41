/*
 * Calls the VK messages API through CProfile.Request, so CProfile.Initialize must have set a token
 * first. It lists conversation partners that are users, reads a conversation's total message
 * count, and turns one page of its history into CMessage objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Newtonsoft.Json.Linq;

namespace Vk
{
    public class CMessage
    {
        public DateTime Date { get; set; }

        public bool IsOut { get; set; }

        public string Text { get; set; }

        public Dictionary<string, string> Photos { get; set; }

        public static async Task<List<long>> GetInterlocutorsIDs()
        {
            List<long> ids = new List<long>();
            // count starts at 1 only so the first request runs; each answer then sets the real
            // total, e.g. 350 conversations give offsets 0 and 200.
            for (int offset = 0, count = 1; offset < count; offset += 200)
            {
                JToken response = await CProfile.Request("messages.getConversations", $"offset={offset}&count=200");
                count = (int)response["count"];
                ids.AddRange(response["items"].Select(i => i["conversation"]["peer"]).Where(p => (string)p["type"] == "user").Select(p => (long)p["id"]));
            }
            return ids;
        }

        public static async Task<int> GetHistoryCount(long userId)
        {
            // Requests a single message only to read the total count.
            return (int)(await CProfile.Request("messages.getHistory", $"user_id={userId}&count=1"))["count"];
        }

        public static async Task<List<CMessage>> GetHistory(long userId, int offset, int count, bool isChronologicalOrder)
        {
            JToken response = await CProfile.Request("messages.getHistory", $"user_id={userId}&offset={offset}&count={count}&rev={(isChronologicalOrder ? 1 : 0)}");
            // Each photo is keyed owner_id_id, e.g. 2_45, and maps to the URL of its largest size
            // by width times height; a message without attachments gets an empty dictionary.
            return response["items"].Select(m => new CMessage
            {
                Date = DateTimeOffset.FromUnixTimeSeconds((long)m["date"]).LocalDateTime,
                IsOut = (int)m["out"] == 1,
                Text = (string)m["text"],
                Photos = (m["attachments"] ?? new JArray()).Where(a => (string)a["type"] == "photo").Select(a => a["photo"]).ToDictionary(
                    p => $"{p["owner_id"]}_{p["id"]}",
                    p => (string)p["sizes"].OrderBy(s => (int)s["width"] * (int)s["height"]).Last()["url"])
            }).ToList();
        }
    }
}
