/*
 * Builds a dashboard page that shows six fixed status cards bound from its own collection, and
 * lets a toolbar button replace the app's root page with the main page.
 */
using RENVATRA.Models;
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RENVATRA.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Dashboard : ContentPage
    {
        public ObservableCollection<TimeLines> TimeLineList { get; set; }
        public Dashboard()
        {
            InitializeComponent();
            // Each count is part of the literal label text, so it stays as written here rather
            // than being computed.
            TimeLineList = new ObservableCollection<TimeLines>
            {
                new TimeLines { TimeLineIcon= "addnew.png" , TimeLineName = "0 Pending" , TimeType = "New" } ,
                new TimeLines { TimeLineIcon= "matching.png" , TimeLineName = "0 Verified" , TimeType = "Verified" } ,
                new TimeLines { TimeLineIcon= "atom_48.png" , TimeLineName = "0 Accounted" , TimeType = "Invoiced" } ,
                new TimeLines { TimeLineIcon= "rejected.png" , TimeLineName = "0 Cancelled" , TimeType = "Rejected" } ,
                new TimeLines { TimeLineIcon= "schemes.png" , TimeLineName = "4 Schemes" , TimeType = "Schemes" } ,
                new TimeLines { TimeLineIcon= "customers.png" , TimeLineName = "10 Customers" , TimeType = "Customers" }
            };

            // This is set after the collection exists because the auto-property raises no change
            // notice, so assigning the list later would not reach the bindings.
            BindingContext = this;
        }

        private void ToolbarItem_Clicked(object sender, EventArgs e)
        {
            // This replaces the root page instead of pushing a page, so there is no back step to
            // this dashboard.
            Application.Current.MainPage = new NavigationPage(new MainPage());
        }

        private void TimeLineCards_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
        }
    }
}
