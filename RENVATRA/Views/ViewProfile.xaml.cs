/*
 * Shows the signed-in user's profile. The constructor reads three stored preference values and
 * builds one profile record that mixes those values with fixed branch, state and country text. It
 * then copies the record's fields into the page's labels. The toolbar handler leaves the page by
 * replacing the app's root page.
 */
using RENVATRA.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RENVATRA.Views {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViewProfile : ContentPage {
        /// <summary>
        /// This collection ends up empty once the constructor finishes, because the constructor
        /// replaces it before filling the labels.
        /// </summary>
        public ObservableCollection<AgentProfile> ProfileList { get; set; }

        public ViewProfile() {
            InitializeComponent();
            try {
                // A missing key yields an empty string, so a label then shows only its prefix,
                // such as "Profile Name : ".
                string sUserType = Preferences.Get("UserType", string.Empty);
                string sUserName = Preferences.Get("ProfileName", string.Empty);
                string sUserPhone = Preferences.Get("Phone", string.Empty);
                ProfileList = new ObservableCollection<AgentProfile>(){
                                    new AgentProfile()
                                    {
                                        ProfileName = "Profile Name : " + sUserName,
                                        BranchName = "Branch : NORTHWIND TRUST",
                                        Address1 = "Address :",
                                        Address2 = "",
                                        Address3 = "",
                                        Address4 = "",
                                        Qualification = "Qualification : ",
                                        Designation = "Designation : " + sUserType,
                                        PhNo1 = "Phone No : " + sUserPhone,
                                        distName = "District : ",
                                        statName = "State  : KERALA",
                                        counName = "Country : INDIA",
                                        EducationDetails = "Education Details : ",
                                        Income = 0,
                                    },
                                };

                // The record is copied out first so the loop can still read it after the property
                // is reset. With one record, the loop runs once.
                List<AgentProfile> Profiles = ProfileList.ToList();
                ProfileList = new ObservableCollection<AgentProfile>();
                foreach (AgentProfile item in Profiles) {
                    lblProfileName.Text = item.ProfileName;
                    lblDesignation.Text = item.Designation;
                    lblPhone.Text = item.PhNo1;
                    lblEducationDetails.Text = item.EducationDetails;

                    lblBranch.Text = item.BranchName;
                    lblAddress.Text = item.Address1;
                    // Because distName holds only its prefix, this shows "District : ,State  :
                    // KERALA,Country : INDIA".
                    lblPlace.Text = item.distName + "," + item.statName + "," + item.counName;
                }
            }
            catch (Exception) {
            }
        }

        private void ToolbarItem_Clicked(object sender, EventArgs e) {
            // Setting MainPage discards the current navigation stack, so back navigation cannot
            // return to this page.
            Xamarin.Forms.Application.Current.MainPage = new NavigationPage(new MainPage());
        }
    }
}
