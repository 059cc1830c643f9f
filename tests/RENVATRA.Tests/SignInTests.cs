/*
 * Covers the login page: its start state, a successful agent sign-in, and the cases that must
 * fail.
 */
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace RENVATRA.Tests
{
    public class SignInTests : AppTest
    {
        [Fact]
        public void MainActivityStartsOnLoginPage()
        {
            Assert.IsType<Views.LoginPage>(Shown);
        }

        [Fact]
        public void AgentPinOpensCollectionsAndStoresTheSession()
        {
            Get<Entry>(Shown, "txtPassword").Text = AgentPin;
            Tap(Get<Button>(Shown, "btnLogin"));

            Until(() => Shown is Views.NewCollection);
            // A successful sign-in stores these seven session values in Preferences. Each is read
            // with a default that differs from the expected value, so a missing key fails.
            Assert.Equal(new object[] { 40001, "ravi", "A11", "AGENT", "RAVI KUMAR", "9847012345", "11" },
                new object[] { Preferences.Get("RegID", 0), Preferences.Get("UserName", ""), Preferences.Get("User_Code", ""), Preferences.Get("UserType", ""),
                    Preferences.Get("ProfileName", ""), Preferences.Get("Phone", ""), Preferences.Get("BankCode", "") });
            Assert.Equal(new[] { "MAIN BRANCH" }, Get<Picker>(Shown, "drpBranch").Items);
        }

        [Fact]
        public void WrongOrEmptyPinOrNoServerAlertsAndStaysOnLogin()
        {
            // A wrong PIN, no PIN and an unreachable server must all give the same alert. The
            // first two cases keep the API_DOMAIN captured when the array was built.
            foreach (var (pin, server) in new[] { ("9999", App.API_DOMAIN), (null, App.API_DOMAIN), (AgentPin, NoServer) })
            {
                App.API_DOMAIN = server;
                Get<Entry>(Shown, "txtPassword").Text = pin;
                Assert.Equal("Invalid User Name/Password", Alert(() => Tap(Get<Button>(Shown, "btnLogin"))));
                Assert.IsType<Views.LoginPage>(Shown);
            }
        }
    }
}
