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
    }
}
