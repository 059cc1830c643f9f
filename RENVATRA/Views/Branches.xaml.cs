/*
 * Displays every branch from the REST API in a grid. The constructor loads the data synchronously
 * once the XAML controls exist. GetMasterItems blocks on the HTTP request and deserializes the
 * JSON. It copies each branch into MasterItems with a merged address and binds that collection to
 * dgReport. The toolbar button replaces the whole navigation stack with a new MainPage.
 */
using RENVATRA.Models;
using Newtonsoft.Json;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RENVATRA.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Branches : ContentPage
    {
        public ObservableCollection<BranchMaster> MasterItems { get; set; }

        string API_DOMAIN = App.API_DOMAIN;

        public Branches()
	{
		InitializeComponent();

            lblReportTitle.Text = "List Of Branches";
            // This must follow InitializeComponent because it assigns dgReport.ItemsSource.
            GetMasterItems();
        }


        private void ToolbarItem_Clicked(object sender, EventArgs e)
        {
            Application.Current.MainPage = new NavigationPage(new MainPage());
        }

        public ObservableCollection<BranchMaster> GetMasterItems()
        {
            ObservableCollection<BranchMaster> result = null;

            try
            {
                string url = API_DOMAIN + "api/BranchMasters?BranchCode=ALL";
                var httpClient = new HttpClient();

                // The .Result calls block the calling thread until the response arrives.
                using (var response = httpClient.GetAsync(url).Result.Content)
                {
                    result = JsonConvert.DeserializeObject<ObservableCollection<BranchMaster>>(response.ReadAsStringAsync().Result);
                }

                MasterItems = new ObservableCollection<BranchMaster>();
                foreach (var item in result.ToList())
                {
                    MasterItems.Add(new BranchMaster()
                    {
                        branCode = item.branCode,
                        branName = item.branName,
                        branAddress2 = item.branAddress2 + "," + item.branAddress3,
                        branAddress3 = item.branAddress3,
                    });
                }

                dgReport.ItemsSource = MasterItems;

                // This returns the raw deserialized list, whose addresses are not merged.
                return result;
            }
            catch (Exception)
            {
                // On any failure, including a null deserialization, the grid keeps no items.
                return null;
            }
        }
    }
}
