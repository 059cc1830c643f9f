/*
 * Fetches a list of schemes from the web API and shows it in a grid. The constructor reads the
 * stored RegID: if it is 0 or cannot be read, the page loads the AGENTS scheme list; otherwise it
 * loads that agent's schemes and shows the stored profile name in the title. GetMasterItems builds
 * the URL, waits on the HTTP call, parses the JSON, copies five fields of each item into
 * MasterItems and binds it to the grid.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using RENVATRA.Models;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

namespace RENVATRA.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Schemes : ContentPage
    {
        public ObservableCollection<SchemeMaster> MasterItems { get; set; }

        string API_DOMAIN   = App.API_DOMAIN;
        
        public Schemes()
        {
            InitializeComponent();

            int RegID = 0;

            // If reading the preference fails, the error is swallowed and RegID stays 0, so the
            // page falls back to the AGENTS list.
            try
            {
                RegID = Preferences.Get("RegID", 0);
            }
            catch
            {

            }

            if (RegID == 0)
            {
                GetMasterItems(false);

                lblReportTitle.Text = "List Of Schemes";
            }
            else
            {
                GetMasterItems(true);

                string ProfileName = Preferences.Get("ProfileName", string.Empty);

                lblReportTitle.Text = "List Of Schemes for Agent : " + ProfileName;
            }
        }

        private void ToolbarItem_Clicked(object sender, EventArgs e)
        {
            // Replaces the root page with a fresh navigation stack, so Back cannot return to this
            // page.
            Application.Current.MainPage = new NavigationPage(new MainPage());
        }

        public ObservableCollection<SchemeMaster> GetMasterItems(bool AgentWise)
        {
            ObservableCollection<SchemeMaster> results = null;

            try
            {
                String myUri = "";
                int RegID = 0;

                if (AgentWise == true)
                {
                    RegID = Preferences.Get("RegID", 0);
                    // For example, RegID 42 appends
                    // "api/SchemeMasters?RegID=42&BranchCode=ALL&SchemeType=ALL" directly to
                    // API_DOMAIN.
                    myUri = API_DOMAIN + "api/SchemeMasters?RegID=" + RegID + "&BranchCode=ALL&SchemeType=ALL";
                }
                else
                {
                    myUri = API_DOMAIN + "api/SchemeMasters?BranchCode=ALL&SchemeType=AGENTS";
                }

                var client = new HttpClient();

                // .Result blocks the calling thread, here the constructor's, until the response
                // arrives.
                using (HttpContent content = client.GetAsync(myUri).Result.Content)
                {
                    results = JsonConvert.DeserializeObject<ObservableCollection<SchemeMaster>>(content.ReadAsStringAsync().Result);
                }

                MasterItems = new ObservableCollection<SchemeMaster>();

                // A JSON "null" body leaves results null, so ToList throws, and the catch returns
                // null.
                foreach (SchemeMaster item in results.ToList())
                {
                    MasterItems.Add(new SchemeMaster
                    {
                        scheCode = item.scheCode,
                        scheName = item.scheName,
                        BranchPNTR = item.BranchPNTR,
                        EntryStatus = item.EntryStatus,
                        scheRemarks1 = item.scheRemarks1
                    });
                }

                dgReport.ItemsSource = MasterItems;

                // Returns the parsed collection rather than MasterItems, and the constructor
                // ignores it.
                return results;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
