// Stand-in for the game's storage server (its getblob and storeblob calls), reached in process.
// storeblob keeps the PUT body under the Authorization token's UserId and Category, in files in a
// folder (so a later start finds them); getblob answers the stored body, or 404 when nothing is
// stored. The folder is STORAGE_SERVER_DIR, or storage-server under the user's config folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace StorageServer
{
    public static class BlobStore
    {
        static string Folder
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("STORAGE_SERVER_DIR");
                if (string.IsNullOrEmpty(dir))
                    dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.DoNotVerify), "storage-server");
                return Directory.CreateDirectory(dir).FullName;
            }
        }

        public static (int status, string body) Handle(string method, string url, IDictionary<string, string> headers, string body)
        {
            if (!headers.TryGetValue("Authorization", out var auth) || !auth.StartsWith("Bearer "))
                return (401, "Unauthorized");
            JObject token;
            try { token = JObject.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(auth.Substring(7)))); }
            catch (Exception) { return (401, "Unauthorized"); }
            string userId = (string)token["UserId"], category = (string)token["Category"];
            if (string.IsNullOrEmpty(userId) || string.IsNullOrEmpty(category)) return (400, "Bad Request");

            string name = string.Concat((category + "_" + userId).Select(c => char.IsLetterOrDigit(c) || c == '-' || c == '.' ? c : '_'));
            string file = Path.Combine(Folder, name + ".json");
            string function = new Uri(url).AbsolutePath.Split('/').Last();

            if (function == "storeblob" && method == "PUT")
            {
                File.WriteAllText(file, body ?? "");
                return (200, JsonConvert.SerializeObject(new { Count = 1 }));
            }
            if (function == "getblob" && method == "GET")
            {
                if (!File.Exists(file)) return (404, "Not Found");
                return (200, JsonConvert.SerializeObject(new { Count = 1, Values = new[] { JsonConvert.SerializeObject(File.ReadAllText(file)) } }));
            }
            return (404, "Not Found");
        }
    }
}
