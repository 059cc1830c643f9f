/*
 * Builds the agent app's side menu page. After the XAML layout loads, the constructor fills a
 * fixed, ordered list of nine entries, each pairing a MenuItemType with an icon file and a title.
 */
using RENVATRA.Models;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RENVATRA.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MenuPage : ContentPage
    {
        List<AgentMenuItem> menuItems;

        /// <summary>
        /// Evaluates to null whenever the application's current main page is not a MainPage,
        /// because the as cast returns null instead of throwing.
        /// </summary>
        MainPage RootPage => Application.Current.MainPage as MainPage;

        public MenuPage()
        {
            InitializeComponent();

            // The list keeps entries in the order written, and each Id appears once.
            menuItems = new List<AgentMenuItem>
            {
                new AgentMenuItem { Id = MenuItemType.ViewProfile , Icon = "profile_info.png",Title="My Profile" },
                new AgentMenuItem { Id = MenuItemType.Dashboard, Icon = "dashboard.png",Title="Dashboard" },
                new AgentMenuItem { Id = MenuItemType.NewCollection,Icon = "addnew.png",Title="Collections" },
                new AgentMenuItem { Id = MenuItemType.CollectionHistory, Icon = "edit.png",Title="Collection History" },
                new AgentMenuItem { Id = MenuItemType.Branches, Icon = "branches.png",Title="Branches" },
                new AgentMenuItem { Id = MenuItemType.Schemes, Icon = "schemes.png",Title="Schemes" },
                new AgentMenuItem { Id = MenuItemType.Customers, Icon = "customers.png",Title="Customers" },
                new AgentMenuItem { Id = MenuItemType.Settings, Icon = "settings.png",Title="Settings" },
                new AgentMenuItem { Id = MenuItemType.Logout , Icon = "signoff.png",Title="Logout"}
        };
        }
    }
}
