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
        List<AgentMenuItem> menuItems;
        public MainPage()
        {
            InitializeComponent();
            // On tablets in portrait the menu stays beside the detail page instead of overlaying
            // it.
            MasterBehavior = MasterBehavior.SplitOnPortrait;

            // Order here is the order shown in the side menu; Id is set on each item but the tap
            // handler does not use it.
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
            // Read once at construction; if the profile name is stored after this page is built,
            // the welcome label keeps the old text until a new MainPage is created.
            lblUserDetails.Text = "Welcome " + Preferences.Get("ProfileName", string.Empty);
        }

        private void ListViewMenu_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Dispatch goes by the displayed Title, not by Id, so renaming a Title in the menu
            // list without changing the matching case makes that entry do nothing when tapped.
            var strTapped = (e.Item as AgentMenuItem).Title;
            switch (strTapped)
            {
                case "My Profile":
                    ViewProfile obj_profile = new ViewProfile();
                    // Replacing Application.Current.MainPage discards this MasterDetailPage and
                    // its menu; the new page is the root of a fresh NavigationPage with no back
                    // entry to the menu.
                    Application.Current.MainPage = new NavigationPage(obj_profile);
                    this.IsPresented = false;
                    break;

                case "Dashboard":
                    Dashboard obj_dash = new Dashboard();
                    Application.Current.MainPage = new NavigationPage(obj_dash);
                    this.IsPresented = false;
                    break;

                case "Collections":
                    NewCollection obj_new = new NewCollection();
                    Application.Current.MainPage = new NavigationPage(obj_new);
                    this.IsPresented = false;
                    break;

                case "Collection History":
                    CollectionHistory obj_history = new CollectionHistory();
                    Application.Current.MainPage = new NavigationPage(obj_history);
                    this.IsPresented = false;
                    break;

                case "Branches":
                    Branches obj_branch = new Branches();
                    Application.Current.MainPage = new NavigationPage(obj_branch);
                    this.IsPresented = false;
                    break;
                case "Schemes":
                    Schemes obj_scheme = new Schemes();
                    Application.Current.MainPage = new NavigationPage(obj_scheme);
                    this.IsPresented = false;
                    break;

                case "Customers":
                    Customers obj_cust = new Customers();
                    Application.Current.MainPage = new NavigationPage(obj_cust);
                    this.IsPresented = false;
                    break;

                case "Settings":
                    ChangePassword obj_pass = new ChangePassword();
                    Application.Current.MainPage = new NavigationPage(obj_pass);
                    this.IsPresented = false;
                    break;

                case "Logout":
                    // Logout overwrites each stored agent key with 0 or an empty string rather
                    // than removing it, so later reads get these values instead of their own
                    // defaults.
                    Preferences.Set("RegID", 0);
                    Preferences.Set("User_Code", string.Empty);
                    Preferences.Set("UserType", string.Empty);
                    Preferences.Set("ProfileName", string.Empty);
                    Preferences.Set("Phone", string.Empty);
                    Preferences.Set("DeviceNo", string.Empty);
                    Preferences.Set("EMailID", string.Empty);
                    LoginPage obj_login = new LoginPage();
                    Application.Current.MainPage = new NavigationPage(obj_login);
                    this.IsPresented = false;
                    break;
            }
        }
    }

}
