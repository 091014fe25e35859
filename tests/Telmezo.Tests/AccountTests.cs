/*
 * Drives the app's account screens against the server whose address is app.Url: an offline start,
 * a stored session checked again on restart, wrong and right passwords, registration errors,
 * password reset, Google sign-in and logout. Each test opens its own TestApp in a using block, so
 * it starts from a fresh app rather than one an earlier test changed. Register creates an account
 * and returns its session token, and SignIn returns a device showing feeds. Assertions match the
 * text Device.Screen() renders and pass the whole screen as the message, so a timed-out WaitFor
 * shows what was visible.
 */
using Android.StandIn;
using Telmezo.Droid;
using Xunit;

namespace Telmezo.Tests
{
    public class AccountTests
    {
        [Fact]
        public void OfflineStartShowsNoNetworkUntilOnline()
        {
            using (var app = new TestApp())
            {
                // The before hook takes the device offline before the app starts, so the splash
                // screen finds no network on its first check.
                var device = Device.Start(typeof(GlobalApplication).Assembly, before: d => d.Online = false);
                Assert.Contains("[SplashActivity]", device.Screen());
                Assert.Contains("NoNetworkFound TextView \"No network connection", device.Screen());
                // Going online with no restart must let the splash screen move on to the start
                // screen by itself.
                device.Online = true;
                Assert.True(device.WaitFor("[StartActivity]"), device.Screen());
            }
        }

        [Fact]
        public void StoredSessionIsCheckedWithTheServerOnStart()
        {
            using (var app = new TestApp())
            {
                // The token is kept so the account can be deleted later without the device
                // knowing.
                var token = app.Register("ann@example.com");
                // Restarting means the feeds screen has to come from the stored session, not from
                // the sign-in itself.
                var device = app.SignIn("ann@example.com").Restart();
                Assert.True(device.WaitFor("[FeedsActivity]"), device.Screen());

                // Deleting the user on the server also removes its sessions, so the token the
                // device stored no longer matches one. The call only succeeds if "secret1" is the
                // password Register set.
                Assert.True(Service.Instance.DeleteAccount(token, "secret1", "test").Result.Success);
                device = device.Restart();
                // The server now rejects the stored token, so the app falls back to the start
                // screen instead of opening feeds.
                Assert.True(device.WaitFor("[StartActivity]"), device.Screen());
            }
        }

        [Fact]
        public void SignInWithAWrongPasswordFailsThenTheRightOneOpensFeeds()
        {
            using (var app = new TestApp())
            {
                app.Register("ann@example.com");
                var device = app.Device;
                device.Type("UserEmailAddress", "ann@example.com");
                // Any password other than the registered one triggers the Login Failed dialog.
                device.Type("UserPassword", "wrong12");
                device.Tap("LoginButton");
                Assert.True(device.WaitFor("[dialog] Login Failed"), device.Screen());
                Assert.Contains("Please check your login details.", device.Screen());
                // OK only closes the dialog. The start screen stays, ready for another attempt.
                device.Button("OK");
                Assert.DoesNotContain("[dialog]", device.Screen());
                Assert.Contains("[StartActivity]", device.Screen());

                app.SignIn("ann@example.com");
            }
        }

        [Fact]
        public void RegisterListsTheServersErrorsThenOpensFeeds()
        {
            using (var app = new TestApp())
            {
                // Registering ann first makes the address typed below a duplicate.
                app.Register("ann@example.com");
                var device = app.Device;
                device.Tab("Register");
                device.Type("RegisterUserEmailAddress", "ann@example.com");
                device.Type("RegisterUserPassword", "secret1");
                // A confirmation that differs from the password adds a second error to the same
                // reply.
                device.Type("RegisterConfirmUserPassword", "secret2");
                device.Tap("RegisterButton");
                Assert.True(device.WaitFor("[dialog] Registration Failed"), device.Screen());
                var screen = device.Screen();
                // Both server errors appear in one dialog, one per line, in the order the server
                // listed them.
                Assert.Contains("An account with this email address already exists\nThe passwords do not match", screen);
                device.Button("OK");

                // Only the address and the confirmation are retyped, so the password field must
                // still hold "secret1" after the dialog closes.
                device.Type("RegisterUserEmailAddress", "bea@example.com");
                device.Type("RegisterConfirmUserPassword", "secret1");
                device.Tap("RegisterButton");
                Assert.True(device.WaitFor("[FeedsActivity]"), device.Screen());
            }
        }

        [Fact]
        public void ForgotPasswordClosesOnABlankEmailAndOtherwiseSaysEmailSent()
        {
            using (var app = new TestApp())
            {
                app.Register("ann@example.com");
                var device = app.Device;
                device.Tap("ForgotPasswordText");
                Assert.Contains("[dialog] Password Reset", device.Screen());
                // An address of spaces closes the dialog without sending a request and without
                // showing any message.
                device.Type("ResetPasswordUserEmailAddress", "  ");
                device.Button("Request Reset");
                Assert.DoesNotContain("[dialog]", device.Screen());

                device.Tap("ForgotPasswordText");
                device.Type("ResetPasswordUserEmailAddress", "ann@example.com");
                device.Button("Request Reset");
                Assert.True(device.WaitFor("[dialog] Email Sent"), device.Screen());
                device.Button("OK");
                Assert.Contains("[StartActivity]", device.Screen());
            }
        }

        [Fact]
        public void GoogleSignInWithoutAnAccountStaysAndWithOneOpensFeeds()
        {
            using (var app = new TestApp())
            {
                // No Google account is set on the device yet, so the tap must neither sign in nor
                // raise a dialog.
                var device = app.Device;
                device.Tap("GoogleSignInButton");
                var screen = device.Screen();
                Assert.Contains("[StartActivity]", screen);
                Assert.DoesNotContain("[dialog]", screen);

                // Bob was never registered, so a Google account signs in without registering
                // first.
                device.GoogleAccount = "bob@gmail.com";
                device.Tap("GoogleSignInButton");
                Assert.True(device.WaitFor("[FeedsActivity]"), device.Screen());
            }
        }

        [Fact]
        public void LogoutFromSettingsEndsTheStoredSession()
        {
            using (var app = new TestApp())
            {
                app.Register("ann@example.com");
                var device = app.SignIn("ann@example.com");
                device.Menu("action_settings");
                Assert.True(device.WaitFor("LogoutButton TextView"), device.Screen());
                device.Tap("LogoutButton");
                Assert.True(device.WaitFor("[StartActivity]"), device.Screen());

                // Restarting proves the logout cleared the stored session and did more than change
                // the screen.
                device = device.Restart();
                Assert.True(device.WaitFor("[StartActivity]"), device.Screen());
            }
        }
    }
}
