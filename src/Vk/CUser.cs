/*
 * A VK user deserialized from users.get JSON, shown as first and last name, with a batch lookup by
 * IDs.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Newtonsoft.Json;

namespace Vk
{
    public class CUser
    {
        public long Id { get; set; }

        [JsonProperty("first_name")]
        public string FirstName { get; set; }

        [JsonProperty("last_name")]
        public string LastName { get; set; }

        public override string ToString()
        {
            return $"{FirstName} {LastName}";
        }

        public static async Task<List<CUser>> GetUsersByIDs(IEnumerable<long> ids)
        {
            // An empty ID list returns an empty list without calling the API, which would
            // otherwise get an empty user_ids parameter.
            if (!ids.Any())
            {
                return new List<CUser>();
            }
            return (await CProfile.Request("users.get", "user_ids=" + string.Join(",", ids))).ToObject<List<CUser>>();
        }
    }
}
