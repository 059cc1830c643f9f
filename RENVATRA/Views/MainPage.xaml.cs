/*
 * Builds the app's side menu and switches the app to the page the user taps. The constructor fills
 * a list of menu entries, binds it to the XAML list view and greets the user with the name stored
 * in preferences. The tap handler picks a destination by the entry's title and installs a new
 * navigation page wrapping it as the application's root page. Logout also clears the stored
 * session values before showing the login page.
 */
using System.Collections.Generic;
using RENVATRA.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

namespace RENVATRA.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : MasterDetailPage
    {
        /// <summary>
        /// Menu entries in display order. The list view shows them and the tap handler reads them
        /// back.
        /// </summary>
        List<AgentMenuItem> menuItems;
        public MainPage()
        {
            InitializeComponent();
            // Shows the menu beside the detail area in portrait orientation.
            MasterBehavior = MasterBehavior.SplitOnPortrait;

            menuItems = new List<AgentMenuItem>
            {
                new AgentMenuItem {Id = MenuItemType.ViewProfile, Icon = "profile_info.png", Title="My Profile" },
                new AgentMenuItem {Id = MenuItemType.Dashboard,  Icon = "dashboard.png", Title="Dashboard" },
                new AgentMenuItem {Id = MenuItemType.NewCollection,  Icon = "addnew.png", Title="Collections" },
                new AgentMenuItem {Id = MenuItemType.CollectionHistory,  Icon = "edit.png", Title="Collection History" },
                new AgentMenuItem {Id = MenuItemType.Branches,  Icon = "branches.png", Title="Branches" },
                new AgentMenuItem {Id = MenuItemType.Schemes,  Icon = "schemes.png", Title="Schemes" },
                new AgentMenuItem {Id = MenuItemType.Customers,  Icon = "customers.png", Title="Customers" },
                new AgentMenuItem {Id = MenuItemType.Settings, Icon = "settings.png", Title="Settings" },
                new AgentMenuItem {Id = MenuItemType.Logout, Icon = "signoff.png", Title="Logout" },

            };

            ListViewMenu.ItemsSource = menuItems;
            // If no profile name is stored, the empty-string default makes the label read just
            // "Welcome ".
            lblUserDetails.Text = "Welcome " + Preferences.Get("ProfileName", string.Empty);
        }

        private void ListViewMenu_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Dispatch uses Title, not Id, so a title edited in the list must be matched by its
            // case label. A title with no case does nothing.
            var strTapped = (e.Item as AgentMenuItem).Title;
            switch (strTapped)
            {
                case "My Profile":
                    // Replacing the application's root page removes this menu page. The target
                    // gets a fresh navigation stack of its own.
                    Application.Current.MainPage = new NavigationPage(new ViewProfile());
                    this.IsPresented = false;
                    break;

                case "Dashboard":
                    Application.Current.MainPage = new NavigationPage(new Dashboard());
                    this.IsPresented = false;
                    break;

                case "Collections":
                    Application.Current.MainPage = new NavigationPage(new NewCollection());
                    this.IsPresented = false;
                    break;

                case "Collection History":
                    Application.Current.MainPage = new NavigationPage(new CollectionHistory());
                    this.IsPresented = false;
                    break;

                case "Branches":
                    Application.Current.MainPage = new NavigationPage(new Branches());
                    this.IsPresented = false;
                    break;
                case "Schemes":
                    Application.Current.MainPage = new NavigationPage(new Schemes());
                    this.IsPresented = false;
                    break;

                case "Customers":
                    Application.Current.MainPage = new NavigationPage(new Customers());
                    this.IsPresented = false;
                    break;

                case "Settings":
                    // The Settings entry opens the password change page.
                    Application.Current.MainPage = new NavigationPage(new ChangePassword());
                    this.IsPresented = false;
                    break;

                case "Logout":
                    // Resets each stored session value: RegID to 0 and the rest to empty strings.
                    // A later MainPage would therefore greet with an empty name.
                    Preferences.Set("RegID", 0);
                    Preferences.Set("User_Code", string.Empty);
                    Preferences.Set("UserType", string.Empty);
                    Preferences.Set("ProfileName", string.Empty);
                    Preferences.Set("Phone", string.Empty);
                    Preferences.Set("DeviceNo", string.Empty);
                    Preferences.Set("EMailID", string.Empty);
                    Application.Current.MainPage = new NavigationPage(new LoginPage());
                    this.IsPresented = false;
                    break;
            }
        }
    }

}
