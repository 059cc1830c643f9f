/*
 * Exercises navigation and account pages: the menu reached by Back, the profile and dashboard
 * contents, the forgot-PIN page, PIN change in Settings, logout, and Back on each page. Most tests
 * sign in with AgentPin first. The PIN-change tests end by signing in again to prove which PIN is
 * valid. Requests and Preferences are read directly to check what the app sent and stored.
 */
using System;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace RENVATRA.Tests
{
    public class MenuAndAccountTests : AppTest
    {
        [Fact]
        public void BackOnCollectionsOpensTheMenuWhoseEntriesOpenTheirPages()
        {
            SignIn(AgentPin);
            Toolbar(Shown, "Back");
            Assert.Equal("Welcome RAVI KUMAR", Get<Label>(Shown, "lblUserDetails").Text);

            // There are nine expected page types, one for each menu entry, in the order the menu
            // lists them.
            var pages = new[] { typeof(Views.ViewProfile), typeof(Views.Dashboard), typeof(Views.NewCollection), typeof(Views.CollectionHistory),
                typeof(Views.Branches), typeof(Views.Schemes), typeof(Views.Customers), typeof(Views.ChangePassword), typeof(Views.LoginPage) };
            var titles = Get<ListView>(Shown, "ListViewMenu").ItemsSource.Cast<Models.AgentMenuItem>().Select(item => item.Title).ToList();
            // Each title is opened in turn through Menu and its page type compared, so a reordered
            // or renamed menu entry fails here.
            Assert.Equal(pages, titles.Select(title => Menu(title).GetType()));
        }

        [Fact]
        public void MyProfileShowsTheSignedInUser()
        {
            SignIn(AgentPin);
            var profile = Menu("My Profile");
            Assert.Equal("Profile Name : RAVI KUMAR", Get<Label>(profile, "lblProfileName").Text);
            Assert.Equal("Designation : AGENT", Get<Label>(profile, "lblDesignation").Text);
            Assert.Equal("Phone No : 9847012345", Get<Label>(profile, "lblPhone").Text);
        }

        [Fact]
        public void DashboardShowsItsSixCards()
        {
            var cards = Get<ListView>(Menu("Dashboard"), "TimeLineCards").ItemsSource.Cast<Models.TimeLines>();
            // The four status counts are zero, and the last two cards count schemes and customers.
            Assert.Equal(new[] { "0 Pending", "0 Verified", "0 Accounted", "0 Cancelled", "4 Schemes", "10 Customers" }, cards.Select(card => card.TimeLineName));
        }

        [Fact]
        public void ForgotPinAsksForTheMobileNumberAndReturnsToLogin()
        {
            Tap(Get<Button>(Shown, "btnForgot"));
            var forgot = Assert.IsType<Views.ForgotPassword>(Shown);
            // Tapping with no phone number entered gives the not-entered alert.
            Assert.Equal("Password/PIN Not Entered..", Alert(() => Tap(Get<Button>(forgot, "btnForgot"))));

            Get<Entry>(forgot, "txtPhoneNo").Text = "9847012345";
            Assert.Equal("User Credential SMS to your Registerd Mobile No...", Alert(() => Tap(Get<Button>(forgot, "btnForgot"))));

            Tap(Get<Button>(forgot, "btnLogin"));
            Assert.IsType<Views.LoginPage>(Shown);
        }

        [Fact]
        public void SettingsRefusesShortOrSpecialNewPins()
        {
            SignIn(AgentPin);
            var settings = Menu("Settings");
            Assert.Equal("ravi", Get<Entry>(settings, "txtUserName").Text);
            Assert.False(Get<Entry>(settings, "txtUserName").IsEnabled);

            Get<Entry>(settings, "txtPassword").Text = AgentPin;
            // A two-digit PIN fails the length rule and a PIN containing '#' fails the
            // special-character rule. Only a fragment of each alert is matched.
            foreach (var (pin, alert) in new[] { ("12", "Minimum Password Length"), ("12#4", "special characters") })
            {
                Get<Entry>(settings, "txtNewPassword").Text = pin;
                Assert.Contains(alert, Alert(() => Tap(Get<Button>(settings, "btnSubmit"))));
            }
            Get<Entry>(settings, "txtNewPassword").Text = "4321";
            // With NoServer, an otherwise valid change fails with the sign-in error. Once the
            // button is enabled again, signing in with AgentPin shows the PIN was not changed.
            Point(settings, NoServer);
            Assert.Equal("Invalid User Name/Password", Alert(() => Tap(Get<Button>(settings, "btnSubmit"))));
            Until(() => Get<Button>(settings, "btnSubmit").IsEnabled);
            SignIn(AgentPin);
        }

        [Fact]
        public void SettingsChangesThePinWithTheRightOldOne()
        {
            SignIn(AgentPin);
            var settings = Menu("Settings");
            Get<Entry>(settings, "txtPassword").Text = "0000";
            Get<Entry>(settings, "txtNewPassword").Text = "4321";
            // A wrong old PIN is rejected before anything changes.
            Assert.Equal("Invalid User Name/Password", Alert(() => Tap(Get<Button>(settings, "btnSubmit"))));

            Get<Entry>(settings, "txtPassword").Text = AgentPin;
            Until(() => Get<Button>(settings, "btnSubmit").IsEnabled);
            Assert.Contains("Changed Successfully", Alert(() => Tap(Get<Button>(settings, "btnSubmit"))));
            // A successful change returns the app to the login page.
            Until(() => Shown is Views.LoginPage);
            // No recorded POST request may contain the text Password.
            Assert.DoesNotContain(Requests, request => request.StartsWith("POST") && request.Contains("Password"));

            Get<Entry>(Shown, "txtPassword").Text = AgentPin;
            // The old PIN now fails and the new one signs in.
            Assert.Equal("Invalid User Name/Password", Alert(() => Tap(Get<Button>(Shown, "btnLogin"))));
            SignIn("4321");
        }

        [Fact]
        public void LogoutEmptiesTheSessionAndOpensLogin()
        {
            SignIn(AgentPin);
            Assert.IsType<Views.LoginPage>(Menu("Logout"));
            // RegID is read with a default of -1, so this check needs logout to store 0 rather
            // than remove the key.
            Assert.Equal(0, Preferences.Get("RegID", -1));
            // The profile page opened after logout shows an empty name.
            Assert.Equal("Profile Name : ", Get<Label>(Menu("My Profile"), "lblProfileName").Text);
        }

        [Fact]
        public void BackOnEachPageOpensTheMenu()
        {
            SignIn(AgentPin);
            foreach (var title in new[] { "My Profile", "Dashboard", "Collections", "Collection History", "Branches", "Schemes", "Customers" })
            {
                // Each title starts from a new navigation stack at the login page, so one page's
                // Back cannot affect the next.
                Application.Current.MainPage = new NavigationPage(new Views.LoginPage());
                Toolbar(Menu(title), "Back");
                Assert.IsType<Views.MainPage>(Shown);
            }
        }
    }
}
