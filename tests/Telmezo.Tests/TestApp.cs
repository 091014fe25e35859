using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Android.StandIn;
using Microsoft.AspNetCore.Builder;
using Telmezo.Droid;
using Telmezo.Server;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Telmezo.Tests
{
    /// <summary>A test's world: the server replacement on a free local port and a fresh stand-in device running the app.</summary>
    public sealed class TestApp : IDisposable
    {
        public readonly string Url;
        readonly WebApplication server;
        Device device;

        public TestApp()
        {
            Url = "http://127.0.0.1:" + FreePort();
            server = ServerHost.Start(Url);
            Environment.SetEnvironmentVariable("TELMEZO_API_URL", Url + "/api");
        }

        /// <summary>A port on the loopback address that nothing listens on now.</summary>
        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>Serves one feed document, made from its host's address, at host + path; every other address there answers 404. The server reads it when the feed is added.</summary>
        public static HttpListener ServeFeed(string path, Func<string, string> document, out string url)
        {
            var host = "http://127.0.0.1:" + FreePort() + "/";
            var listener = new HttpListener();
            listener.Prefixes.Add(host);
            listener.Start();
            url = host + path;
            var body = Encoding.UTF8.GetBytes(document(host));
            Task.Run(() =>
            {
                while (listener.IsListening)
                    try { var c = listener.GetContext(); if (c.Request.Url.AbsolutePath == "/" + path) c.Response.OutputStream.Write(body); else c.Response.StatusCode = 404; c.Response.Close(); }
                    catch (Exception) { }
            });
            return listener;
        }

        public Device Device => device ?? (device = Device.Start(typeof(GlobalApplication).Assembly));

        /// <summary>Registers a user through the app's own Service client and returns the session token.</summary>
        public string Register(string email, string password = "secret1")
        {
            var result = Service.Instance.Register(email, password, password).Result;
            Assert.True(result.Success);
            return result.Token;
        }

        /// <summary>Adds a category for the user through the app's Service client and returns its ID.</summary>
        public static Guid Category(string token, string title)
        {
            Assert.True(Service.Instance.AddUserCategory(token, title).Result.Success);
            return Service.Instance.UserCategories(token).Result.UserCategories.Single(c => c.Title == title).ID.Value;
        }

        /// <summary>Adds one of the server's catalogue feeds for the user, as the app's add-feed job does.</summary>
        public AddFeedView AddFeed(string token, string path, Guid? category = null)
        {
            var result = Service.Instance.AddFeed(token, Url + path, false, category).Result;
            Assert.True(result.FeedAdded);
            return result;
        }

        /// <summary>The user's feeds in a category (null: those in none), in the server's order.</summary>
        public static IList<UserFeedView> UserFeeds(string token, Guid? category = null) =>
            Service.Instance.UserFeeds(token, category).Result.UserFeeds;

        /// <summary>Signs the user in on the sign-in screen, as a user does, and waits for the Feeds screen.</summary>
        public Device SignIn(string email, string password = "secret1")
        {
            Device.Type("UserEmailAddress", email);
            Device.Type("UserPassword", password);
            Device.Tap("LoginButton");
            Assert.True(Device.WaitFor("[FeedsActivity]"), Device.Screen());
            return Device;
        }

        /// <summary>Stops the device the test left running (its own, or one a restart put in its place) and the server; a crash on the device fails the test.</summary>
        public void Dispose()
        {
            var shown = Device.Current;
            shown?.Stop();
            server.StopAsync().Wait();
            server.DisposeAsync().AsTask().Wait();
            if (shown != null) Assert.Empty(shown.Crashes);
        }
    }
}
