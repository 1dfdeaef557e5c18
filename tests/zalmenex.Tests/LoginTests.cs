/*
 * Integration tests that drive the running site over HTTP through Site, each with its own session,
 * and check status codes, the redirect target, and the text of pages and JSON replies. Most tests
 * sign in with Connect first; the login page test also reuses the LastLogin cookie that Connect
 * receives. The failing cases use a wrong password and the server's own authentication message.
 */
using System.Linq;
using System.Net;
using System.Net.Http;
using Xunit;

namespace zalmenex.Tests
{
    public class LoginTests
    {
        [Fact]
        public void LoginPageOffersTheDefaultServerThenTheLastLogin()
        {
            // Each Site has its own cookie container, so no cookie or sign-in carries over from
            // another test.
            using (var site = new Site())
            {
                string page = Site.Text(site.Get("Login"));
                // With no cookie yet, the server field holds the configured host and port joined
                // by a comma.
                Assert.Contains("name=\"Server\" id=\"Server\" value=\"" + Site.Server + "\"", page);

                // The cookie's value holds the server's comma, which HttpClient's cookie store splits
                // on where a browser does not, so it is sent as the site set it.
                string cookie = site.Connect().Headers.GetValues("Set-Cookie").First(c => c.StartsWith("LastLogin=")).Split(';')[0];
                // Built by hand rather than through Get so the Cookie header goes out exactly as
                // copied above.
                var request = new HttpRequestMessage(HttpMethod.Get, "Login");
                request.Headers.Add("Cookie", cookie);
                page = Site.Text(site.Send(request));
                // After one sign-in, the page fills in the last user name and selects the "sql"
                // authentication option.
                Assert.Contains("name=\"UserName\" id=\"UserName\" value=\"" + Site.Settings["PG_USER"] + "\"", page);
                Assert.Contains("<option value=\"sql\" selected>", page);
            }
        }

        [Fact]
        public void ListDatabasesListsTheSampleOrTheError()
        {
            using (var site = new Site())
            {
                // Correct credentials give JSON that names the sample database and has a null
                // Error.
                string json = Site.Text(site.Post("Login/ListDatabases", "Server", Site.Server, "Authentication", "sql",
                    "UserName", Site.Settings["PG_USER"], "Password", Site.Settings["PG_PASSWORD"]));
                Assert.Contains("\"" + Site.Database + "\"", json);
                Assert.Contains("\"Error\":null", json);

                // A wrong password gives null Databases and carries the server's failure text
                // instead.
                json = Site.Text(site.Post("Login/ListDatabases", "Server", Site.Server, "Authentication", "sql",
                    "UserName", Site.Settings["PG_USER"], "Password", "wrong"));
                Assert.Contains("\"Databases\":null", json);
                Assert.Contains("password authentication failed", json);
                // The message alone: no stack trace, which would name the site's own methods.
                Assert.DoesNotContain("ListDatabases", json);
            }
        }

        [Fact]
        public void ConnectGoesToTheExplorerOrShowsTheFailure()
        {
            using (var site = new Site())
            {
                var response = site.Connect();
                // Redirects are not followed (the handler turns them off), so the 302 and its
                // Location can be checked; the server is URL-encoded there, its comma included,
                // while the database name is not.
                Assert.Equal(HttpStatusCode.Found, response.StatusCode);
                Assert.Equal("/?server=" + WebUtility.UrlEncode(Site.Server) + "&database=" + Site.Database, response.Headers.Location.OriginalString);

                // A failed sign-in gives a page with the message, not a redirect.
                string page = Site.Text(site.Connect("wrong"));
                Assert.Contains("password authentication failed", page);
            }
        }

        [Fact]
        public void ExplorerRefusesWithoutALicence()
        {
            using (var site = new Site())
            {
                // Signs in first, so both refusals below come after a successful connection.
                site.Connect();
                // The empty path resolves to the BaseAddress root, so the start page and the
                // explicit Explorer address are both checked.
                foreach (string path in new[] { "", "Explorer?server=" + WebUtility.UrlEncode(Site.Server) + "&database=" + Site.Database })
                {
                    var response = site.Get(path);
                    // The missing licence shows up as a 500 with the message in its body.
                    Assert.Equal(HttpStatusCode.InternalServerError, response.StatusCode);
                    Assert.Contains("No valid licence is installed.", Site.Text(response));
                }
            }
        }

        [Fact]
        public void ReadingADescriptionRefusesWithoutALicence()
        {
            using (var site = new Site())
            {
                site.Connect();
                // Here the refusal arrives inside the JSON reply, with Value null and the message
                // in Error.
                string json = Site.Text(site.Get("Edit/ExtendedProperty?server=" + WebUtility.UrlEncode(Site.Server) + "&database=" + Site.Database + "&Prop=MS_Description"));
                Assert.Contains("\"Value\":null", json);
                Assert.Contains("\"Error\":\"No valid licence is installed.", json);
            }
        }
    }
}
