/*
 * Shows a customer list for a chosen branch, scheme and agent, filling each picker from a web API
 * and then loading the customer grid. The handlers form a chain: a branch change reloads schemes,
 * a scheme change reloads agents, and an agent change reloads the customers. Each loader works out
 * its query values by matching the picker's selected text against the name fields in the lists
 * that earlier loaders built. Users whose stored UserType contains "AGENT" get queries scoped by
 * their stored RegID or branch. Every request waits synchronously on `.Result`, and any failure is
 * swallowed, so a loader returns null and leaves its picker's ItemsSource unchanged.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using RENVATRA.Models;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RENVATRA.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Customers : ContentPage
    {
        /// <summary>
        /// Each loader replaces these collections with new instances rather than clearing them, so
        /// only the picker or grid whose ItemsSource is reassigned sees the new data.
        /// </summary>
        public ObservableCollection<BranchMaster> BranchList { get; set; }
        public ObservableCollection<SchemeMaster> SchemeList { get; set; }
        public ObservableCollection<AgentMaster> AgentList { get; set; }
        public ObservableCollection<DailyCollectionAgentWiseCustomerList> MasterItems { get; set; }
        public Customers()
        {
            this.InitializeComponent();
            try
            {
                // Branches load first because every later query reads BranchList, and selecting
                // index 0 starts the scheme, agent and customer chain.
                GetBranchList();
                drpBranch.SelectedIndex = 0;
            }
            catch (Exception)
            {

            }
            // The check is a substring match, so any UserType containing "AGENT" takes the agent
            // title.
            if (Preferences.Get("UserType", string.Empty).Contains("AGENT"))
            {
                var ProfileName = Preferences.Get("ProfileName", string.Empty);
                lblReportTitle.Text = "List Of Customers for Agent : " + ProfileName;
            }
            else
            {
                lblReportTitle.Text = "List Of Customers";
            }
        }

        void ToolbarItem_Clicked(System.Object sender, System.EventArgs e)
        {
            // Replacing MainPage discards this page's whole navigation stack instead of popping
            // back.
            Application.Current.MainPage = new NavigationPage(new MainPage());
        }


        private void DrpBranch_SelectedIndexChanged(object sender, EventArgs e)
        {

            GetSchemeItems();
        }

        private void DrpScheme_SelectedIndexChanged(object sender, EventArgs e)
        {
            GetAgentList();
        }

        /// <summary>
        /// Field initializers run before the constructor body, so this is already set when the
        /// constructor calls GetBranchList.
        /// </summary>
        readonly string API_DOMAIN = App.API_DOMAIN;

        /// <summary>
        /// Looks up the signed-in agent by its stored BankCode and RegID and returns that agent's
        /// branch code. The result falls back to "1002" when no rows come back or when any step
        /// throws, such as a network error wrapped in an AggregateException by `.Result`, or a null
        /// list.
        /// </summary>
        public string GetAgentBranch()
        {
            ObservableCollection<AgentMaster> ListItems = null;
            string AgenBranch = "1002";
            try
            {
                string AppApiUrl = "";
                var RegID = Preferences.Get("RegID", 0);
                var AgentID = Preferences.Get("BankCode", string.Empty);
                AppApiUrl = API_DOMAIN + "api/AgentMasters?AgentID=" + AgentID + "&RegID=" + RegID;
                var apiRequest = new HttpRequestMessage(HttpMethod.Get, AppApiUrl);
                var http = new HttpClient();
                var response = http.SendAsync(apiRequest);
                using (var reader = response.Result.Content)
                {
                    ListItems = JsonConvert.DeserializeObject<ObservableCollection<AgentMaster>>(reader.ReadAsStringAsync().Result);
                }
                // This leaves AgentList as an empty collection until GetAgentList refills it.
                AgentList = new ObservableCollection<AgentMaster>();
                // When several rows come back, the last row's branch wins.
                foreach (var item in ListItems.ToList())
                {
                    AgenBranch = item.agenBranchPNTR;
                }
                return AgenBranch;
            }
            catch (Exception)
            {
                return AgenBranch;
            }
        }
        /// <summary>
        /// Fetches the branch list, copies it into BranchList for drpBranch, and returns the raw
        /// deserialized rows rather than the display copies.
        /// </summary>
        public ObservableCollection<BranchMaster> GetBranchList()
        {
            ObservableCollection<BranchMaster> ListItems = null;
            try
            {
                string BranchCode = "1002";
                string AppApiUrl = API_DOMAIN + "api/BranchMasters";
                // Agent users are limited to their own branch from GetAgentBranch. Other users
                // always query branch "1002".
                if (Preferences.Get("UserType", string.Empty).Contains("AGENT"))
                {
                    BranchCode = GetAgentBranch();
                    AppApiUrl = API_DOMAIN + "api/BranchMasters?BranchCode=" + BranchCode;
                }
                else
                {
                    AppApiUrl = API_DOMAIN + "api/BranchMasters?BranchCode=" + BranchCode;
                }
                var apiRequest = new HttpRequestMessage(HttpMethod.Get, AppApiUrl);
                var http = new HttpClient();
                var response = http.SendAsync(apiRequest);
                using (var reader = response.Result.Content)
                {
                    ListItems = JsonConvert.DeserializeObject<ObservableCollection<BranchMaster>>(reader.ReadAsStringAsync().Result);
                }
                BranchList = new ObservableCollection<BranchMaster>();
                foreach (var item in ListItems.ToList())
                {
                    // The display copy joins the second and third address lines with a comma, so
                    // "Main Rd" and "Town" become "Main Rd,Town".
                    BranchList.Add(new BranchMaster()
                    {
                        branCode = item.branCode,
                        branName = item.branName,
                        branAddress2 = item.branAddress2 + "," + item.branAddress3,
                        branAddress3 = item.branAddress3,

                    });
                }
                drpBranch.ItemsSource = BranchList;
                return ListItems;
            }
            catch (Exception)
            {
                return null;
            }


        }
        /// <summary>
        /// Loads the schemes of type AGENTS for the selected branch into drpScheme. It runs from
        /// DrpBranch_SelectedIndexChanged.
        /// </summary>
        public ObservableCollection<SchemeMaster> GetSchemeItems()
        {
            ObservableCollection<SchemeMaster> ListItems = null;
            try
            {

                string AppApiUrl = "";
                // "ALL" is sent when no branch is selected or when no branch name matches the
                // picker text.
                string BranchCode = "ALL";
                if (drpBranch.SelectedIndex != -1)
                {
                    // The branch is found by comparing the picker's displayed text with branName.
                    // If two branches share a name, the last one's code is used.
                    var BranchDetails = BranchList.Where((w) => w.branName == drpBranch.Items[drpBranch.SelectedIndex]).ToList();
                    foreach (var item in BranchDetails) { BranchCode = item.branCode; }
                }

                var UserType = Preferences.Get("UserType", string.Empty);
                var RegID = Preferences.Get("RegID", 0);
                // Only agent users send RegID, so their schemes are scoped to their registration
                // as well as the branch.
                if (UserType.Contains("AGENT"))
                {
                    AppApiUrl = API_DOMAIN + "api/SchemeMasters?RegID=" + RegID + "&BranchCode=" + BranchCode + "&SchemeType=AGENTS";
                }
                else
                {
                    AppApiUrl = API_DOMAIN + "api/SchemeMasters?BranchCode=" + BranchCode + "&SchemeType=AGENTS";
                }
                var apiRequest = new HttpRequestMessage(HttpMethod.Get, AppApiUrl);
                var http = new HttpClient();
                var response = http.SendAsync(apiRequest);
                using (var reader = response.Result.Content)
                {
                    ListItems = JsonConvert.DeserializeObject<ObservableCollection<SchemeMaster>>(reader.ReadAsStringAsync().Result);
                }
                SchemeList = new ObservableCollection<SchemeMaster>();
                foreach (var item in ListItems.ToList())
                {
                    // The display name carries the code in brackets, so "Gold" with code "G1"
                    // shows as "Gold[G1]". GetMasterItems matches against this decorated form, so
                    // both places must change together.
                    SchemeList.Add(new SchemeMaster()
                    {
                        scheCode = item.scheCode,
                        scheName = item.scheName + "[" + item.scheCode + "]",
                        BranchPNTR = item.BranchPNTR,
                        EntryStatus = item.EntryStatus,
                        scheRemarks1 = item.scheRemarks1,

                    });
                }
                drpScheme.ItemsSource = SchemeList;
                return ListItems;
            }
            catch (Exception)
            {
                return null;
            }


        }
        /// <summary>
        /// Loads agents into drpAgent after a scheme change. The selected scheme itself is not sent
        /// to the API.
        /// </summary>
        public ObservableCollection<AgentMaster> GetAgentList()
        {
            ObservableCollection<AgentMaster> ListItems = null;
            try
            {
                string AppApiUrl = "";
                var RegID = Preferences.Get("RegID", 0);
                string BranchCode = "ALL";
                // The resolved branch code is used only in the non-agent query below.
                if (drpBranch.SelectedIndex != -1)
                {
                    var BranchDetails = BranchList.Where((w) => w.branName == drpBranch.Items[drpBranch.SelectedIndex]).ToList();
                    foreach (var item in BranchDetails) { BranchCode = item.branCode; }
                }
                if (Preferences.Get("UserType", string.Empty).Contains("AGENT"))
                {
                    // Agent users ask with AgentID=0 and their RegID, with no branch filter.
                    AppApiUrl = API_DOMAIN + "api/AgentMasters?AgentID=0&RegID=" + RegID;
                }
                else
                {
                    AppApiUrl = API_DOMAIN + "api/AgentMasters?BranchCode=" + BranchCode;
                }
                var apiRequest = new HttpRequestMessage(HttpMethod.Get, AppApiUrl);
                var http = new HttpClient();
                var response = http.SendAsync(apiRequest);
                using (var reader = response.Result.Content)
                {
                    ListItems = JsonConvert.DeserializeObject<ObservableCollection<AgentMaster>>(reader.ReadAsStringAsync().Result);
                }
                AgentList = new ObservableCollection<AgentMaster>();
                foreach (var item in ListItems.ToList())
                {
                    AgentList.Add(new AgentMaster()
                    {
                        agenCode = item.agenCode,
                        agenFirstName = item.agenFirstName,
                        agenEmployeePNTR = item.agenEmployeePNTR,
                        agenBranchPNTR = item.agenBranchPNTR,
                        agenSchemePNTR = item.agenSchemePNTR,
                    });
                }
                drpAgent.ItemsSource = AgentList;
                return ListItems;
            }
            catch (Exception)
            {
                return null;
            }


        }
        /// <summary>
        /// Builds the customer query from the branch, agent and scheme pickers, fills the grid, and
        /// returns the raw rows.
        /// </summary>
        public ObservableCollection<DailyCollectionAgentWiseCustomerList> GetMasterItems()
        {
            ObservableCollection<DailyCollectionAgentWiseCustomerList> ListItems = null;
            try
            {
                string AppApiUrl = "";
                // This stays 0 when no agent is selected or when no agenFirstName matches the
                // picker text. With duplicate first names, the last matching agenCode wins.
                int AgentID = 0;
                string BranchCode = "ALL";
                if (drpBranch.SelectedIndex != -1)
                {
                    var BranchDetails = BranchList.Where((w) => w.branName == drpBranch.Items[drpBranch.SelectedIndex]).ToList();
                    foreach (var item in BranchDetails) { BranchCode = item.branCode; }
                }
                if (drpAgent.SelectedIndex != -1)
                {
                    var AgentDetails = AgentList.Where((w) => w.agenFirstName == drpAgent.Items[drpAgent.SelectedIndex]).ToList();
                    foreach (var item in AgentDetails) { AgentID = item.agenCode; }
                }
                string SchemeCode = "ALL";
                if (drpScheme.SelectedIndex != -1)
                {
                    // The picker text has the "Name[Code]" form built in GetSchemeItems, so it is
                    // compared with the stored decorated scheName and not the raw API name.
                    var Schedetails = SchemeList.Where((w) => w.scheName == drpScheme.Items[drpScheme.SelectedIndex]).ToList();
                    foreach (var item in Schedetails) { SchemeCode = item.scheCode; }
                }


                if (Preferences.Get("UserType", string.Empty).Contains("AGENT"))
                {
                    AppApiUrl = API_DOMAIN + "api/DailyCollectionAgentWiseCustomers?AgentID=" + AgentID + "&BranchCode=" + BranchCode + "&SchemeCode=" + SchemeCode;
                }
                else
                {
                    // Non-agent users always send BranchCode=ALL, whatever branch the picker
                    // shows.
                    AppApiUrl = API_DOMAIN + "api/DailyCollectionAgentWiseCustomers?AgentID=" + AgentID + "&BranchCode=ALL&SchemeCode=" + SchemeCode;
                }

                var apiRequest = new HttpRequestMessage(HttpMethod.Get, AppApiUrl);
                var http = new HttpClient();
                var response = http.SendAsync(apiRequest);
                using (var reader = response.Result.Content)
                {
                    ListItems = JsonConvert.DeserializeObject<ObservableCollection<DailyCollectionAgentWiseCustomerList>>(reader.ReadAsStringAsync().Result);
                }
                MasterItems = new ObservableCollection<DailyCollectionAgentWiseCustomerList>();
                foreach (var item in ListItems.ToList())
                {
                    // Each row is copied field by field into a new object, and only these listed
                    // fields reach the grid.
                    MasterItems.Add(new DailyCollectionAgentWiseCustomerList()
                    {
                        CustomerID = item.CustomerID,
                        BranchPNTR = item.BranchPNTR,
                        AgentPNTR = item.AgentPNTR,
                        SchemePNTR = item.SchemePNTR,
                        SchemeName = item.SchemeName,
                        ShareNoPNTR = item.ShareNoPNTR,
                        AccountNoPNTR = item.AccountNoPNTR,
                        AccountType = item.AccountType,
                        CustomerPNTR = item.CustomerPNTR,
                        CustomerName = item.CustomerName,
                        CustomerAddress = item.CustomerAddress,
                        RemittanceAmount = item.RemittanceAmount,
                        RemittancePeriod = item.RemittancePeriod,
                        RemitPeriodTypePNTR = item.RemitPeriodTypePNTR,
                        DepositPeriod = item.DepositPeriod,
                        DepositPeriodTypePNTR = item.DepositPeriodTypePNTR,
                        SMSAlertFLG = item.SMSAlertFLG,
                        DepositStatus = item.DepositStatus
                    });
                }
                dgReport.ItemsSource = MasterItems;
                return ListItems;
            }
            catch (Exception)
            {
                // On any failure the grid is emptied, so no earlier rows stand for this choice.
                MasterItems = new ObservableCollection<DailyCollectionAgentWiseCustomerList>();
                dgReport.ItemsSource = MasterItems;
                return null;
            }
        }

        /// <summary>
        /// Choosing an agent is the final step of the chain and reloads the customer grid.
        /// </summary>
        private void DrpAgent_SelectedIndexChanged(object sender, EventArgs e)
        {
            GetMasterItems();
        }
    }
}
