/*
 * These tests cover app start: with no stored session the sign-in screen appears, and with a
 * stored session on a poor network the sign-in layout shows while the session check waits.
 */
using System;
using System.Net;
using System.Net.Sockets;
using Xunit;

namespace Telmezo.Tests
{
    public class StartTests
    {
        [Fact]
        public void WithNoStoredSessionTheAppEndsOnTheSignInScreen()
        {
            using (var app = new TestApp())
            {
                var screen = app.Device.Screen();
                Assert.Contains("[StartActivity]", screen);
                Assert.Contains("[Sign In*] [Register]", screen);
                Assert.Contains("UserEmailAddress EditText", screen);
                Assert.Contains("UserPassword EditText", screen);
            }
        }

        /// <summary>Start on a poor network: the stored session's check fails once, then waits; the sign-in screen shows its layout meanwhile.</summary>
        [Fact]
        public void SignInScreenShowsWhileTheSessionCheckWaitsOnTheNetwork()
        {
            using (var app = new TestApp())
            {
                app.Register("ann@example.com");
                var device = app.SignIn("ann@example.com");
                // Port 0 lets the system pick a free port. Only one accept is ever made, and it
                // closes that first client, so later connections are left unanswered.
                var slow = new TcpListener(IPAddress.Loopback, 0);   // drops the first request, then answers none
                slow.Start();
                slow.AcceptTcpClientAsync().ContinueWith(t => t.Result.Close());
                Environment.SetEnvironmentVariable("TELMEZO_API_URL", "http://" + slow.LocalEndpoint + "/api");
                device = device.Restart();
                // The layout must appear within 3 seconds while the check is still waiting.
                bool shown = device.WaitFor("UserEmailAddress EditText", TimeSpan.FromSeconds(3));
                // Pointing back at the test server and stopping the slow listener lets the waiting
                // check succeed and move on to Feeds.
                Environment.SetEnvironmentVariable("TELMEZO_API_URL", app.Url + "/api");
                slow.Stop();
                Assert.True(device.WaitFor("[FeedsActivity]"), device.Screen());
                Assert.True(shown, "the sign-in screen showed no layout while the session was checked");
            }
        }
    }
}
