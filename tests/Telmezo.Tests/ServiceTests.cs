/*
 * These tests exercise the app's Service client on its own. One test sends real requests to the
 * test server and reads each reply into typed results. The other points the API address at other
 * endpoints to check how failures are reported. A bad reply and a refused connection both come
 * back as NetworkError, while an offline device gives NetworkUnavailable instead.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Telmezo.Droid;
using Xunit;

namespace Telmezo.Tests
{
    /// <summary>The app's Service client against the server replacement: requests, replies and failed replies.</summary>
    public class ServiceTests
    {
        static Service Api => Service.Instance;

        [Fact]
        public void RequestsPostTheirFieldsAndReadTheReply()
        {
            using (var app = new TestApp())
            {
                app.Register("reader@example.com");
                // The password is Register's default, so the sign-in succeeds and returns a token
                // that has not yet expired.
                var auth = Api.Authenticate("reader@example.com", "secret1", "Android", "Telmezo", "1.0").Result;
                Assert.True(auth.Success);
                Assert.True(auth.TokenExpireDate > DateTime.UtcNow);

                app.AddFeed(auth.Token, "/feeds/circuit-notes.xml");
                var feed = Api.UserFeeds(auth.Token, null).Result.UserFeeds.Single();
                Assert.Equal("Circuit Notes", feed.Title);
                var items = Api.UserFeedItems(auth.Token, feed.ID, 1).Result.FeedItems;
                Assert.Equal(10, items.Count);
                var article = Api.UserFeedItem(auth.Token, feed.ID, items[0].ID).Result;
                Assert.Equal(items[0].Title, article.Title);
                Assert.Contains(article.Content, c => c.Tag == "p");
                // An article's next sibling is the following item in the feed's list.
                Assert.Equal(items[1].ID, article.NextSiblingID);
            }
        }

        [Fact]
        public void AFailedOrMalformedReplyIsANetworkError()
        {
            using (var app = new TestApp())
            {
                // Waiting for the device to settle first keeps the app's own startup calls off the
                // one connection the fake listener accepts below.
                app.Device.WaitIdle();
                int port = TestApp.FreePort();
                var listener = new TcpListener(IPAddress.Loopback, port);
                listener.Start();
                // A one-shot fake server: it accepts a single connection, reads the request, and
                // answers 200 with a JSON string instead of an object.
                Task.Run(() =>
                {
                    using (var client = listener.AcceptTcpClient())
                    {
                        var stream = client.GetStream();
                        stream.Read(new byte[65536], 0, 65536);
                        var body = "\"just text\"";
                        // The body is ASCII, so its character count equals the byte count that
                        // Content-Length needs.
                        var reply = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: application/json\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n" + body);
                        stream.Write(reply, 0, reply.Length);
                    }
                });
                Environment.SetEnvironmentVariable("TELMEZO_API_URL", "http://127.0.0.1:" + port + "/api");
                // A successful HTTP status carrying a body that cannot be read as the expected
                // reply still counts as a network error.
                Assert.True(Api.Timezones().Result.NetworkError);
                // With the listener stopped the connection is refused, which is reported the same
                // way.
                listener.Stop();
                Assert.True(Api.Timezones().Result.NetworkError);

                // Offline is told apart from failure: the request gives NetworkUnavailable and not
                // NetworkError.
                app.Device.Online = false;
                var offline = Api.Timezones().Result;
                Assert.True(offline.NetworkUnavailable);
                Assert.False(offline.NetworkError);
            }
        }
    }
}
