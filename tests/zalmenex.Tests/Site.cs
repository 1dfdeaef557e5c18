/*
 * A browser-like session against the started site, with blocking calls over one HttpClient that
 * keeps cookies and leaves redirects alone. Static fields read settings.env once, found by walking
 * up from the test binaries, and derive the server and database that every test uses. The assembly
 * attribute runs tests one at a time, so they never hit the one site and database at once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace zalmenex.Tests
{
    /// <summary>
    /// A browser's session with the started site (stubs/start.sh), at the settings.env address.
    /// </summary>
    public sealed class Site : IDisposable
    {
        public static readonly string Root = FindRoot();
        /// <summary>
        /// Keeps lines with '=' that don't start with '#', and splits each at its first '=', so
        /// "A=b=c" gives key "A" and value "b=c". A repeated key makes ToDictionary throw, which
        /// fails the type's initialisation.
        /// </summary>
        public static readonly Dictionary<string, string> Settings = File.ReadAllLines(Path.Combine(Root, "settings.env"))
            .Where(l => l.Contains("=") && !l.StartsWith("#"))
            .ToDictionary(l => l.Substring(0, l.IndexOf('=')), l => l.Substring(l.IndexOf('=') + 1));
        public static readonly string Server = Settings["BIND"] + "," + Settings["PG_PORT"];
        public static readonly string Database = Settings["SAMPLE_DB"];

        private readonly HttpClient _client;

        public Site()
        {
            // The cookie container carries the sign-in between calls on this instance. With
            // redirects off, a 302 and its Location reach the tests.
            var handler = new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = false };
            // The trailing slash makes relative paths such as "Login" append to the address rather
            // than replace its last segment.
            _client = new HttpClient(handler) { BaseAddress = new Uri("http://" + Settings["BIND"] + ":" + Settings["SITE_PORT"] + "/"), Timeout = TimeSpan.FromSeconds(120) };
        }

        public HttpResponseMessage Get(string path)
        {
            return _client.GetAsync(path).Result;
        }

        public HttpResponseMessage Post(string path, params string[] pairs)
        {
            var fields = new List<KeyValuePair<string, string>>();
            // Arguments alternate name, value. An odd count makes pairs[i + 1] throw on the last
            // name.
            for (int i = 0; i < pairs.Length; i += 2)
                fields.Add(new KeyValuePair<string, string>(pairs[i], pairs[i + 1]));
            return _client.PostAsync(path, new FormUrlEncodedContent(fields)).Result;
        }

        public HttpResponseMessage Post(string path, HttpContent content)
        {
            return _client.PostAsync(path, content).Result;
        }

        public HttpResponseMessage Send(HttpRequestMessage request)
        {
            return _client.SendAsync(request).Result;
        }

        public static string Text(HttpResponseMessage response)
        {
            return response.Content.ReadAsStringAsync().Result;
        }

        /// <summary>Signs in to the sample database as the login page does.</summary>
        public HttpResponseMessage Connect(string password = null)
        {
            // Sends the same fields as the login form. A null password falls back to the
            // configured one, so Connect("wrong") only changes the password.
            return Post("Login", "Server", Server, "Authentication", "sql", "UserName", Settings["PG_USER"],
                "Password", password ?? Settings["PG_PASSWORD"], "Database", Database);
        }

        public HttpResponseMessage AdminLogin(string password)
        {
            return Post("Admin/Login", "UserName", "admin", "Password", password);
        }

        public void Dispose()
        {
            _client.Dispose();
        }

        private static string FindRoot()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            // BaseDirectory ends in a slash, which is trimmed so GetDirectoryName moves up a level
            // instead of just dropping the slash. Without any settings.env, the walk reaches the
            // root, where GetDirectoryName returns null and Path.Combine throws.
            while (!File.Exists(Path.Combine(dir, "settings.env")))
                dir = Path.GetDirectoryName(dir.TrimEnd('/'));
            return dir;
        }
    }
}
