/*
 * Runs a cash-collection entry screen: cascading pickers load branches, then schemes, then agents
 * from a REST API, and a customer lookup fills the account and outstanding amount before an amount
 * is posted. Each list is fetched with a blocking HttpClient GET, deserialized with Json.NET and
 * kept in a page property that later handlers search to turn the selected picker text back into
 * codes. Selecting a branch reloads schemes, selecting a scheme reloads agents, and typing 4 to 6
 * characters of an account number or pressing the search button reloads customers. Saving
 * validates the pickers and amount, builds a document number from the server's counter, and posts
 * the collection.
 */
using RENVATRA.Models;
using Newtonsoft.Json;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RENVATRA.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewCollection : ContentPage
    {
        #region classProperties
        /// <summary>
        /// Branch, scheme and agent lists are rebuilt on each fetch, and code lookups compare the
        /// selected picker text against their name fields, so a name that matches several entries
        /// resolves to the last one.
        /// </summary>
        public ObservableCollection<BranchMaster> BranchList { get; set; }
        public ObservableCollection<SchemeMaster> SchemeList { get; set; }
        public ObservableCollection<AgentMaster> AgentList { get; set; }
        /// <summary>
        /// Replaced, not cleared, by GetCustomers and ResetFields, so the customer picker must be
        /// re-bound to the new instance each time.
        /// </summary>
        public ObservableCollection<DailyCollectionAgentWiseCustomerList> CustomerList { get; set; }
        public ObservableCollection<PalmtechMasterDocNo> PalmtechMasterDocNoList { get; set; }
        /// <summary>
        /// Fixed entries whose acctCode (3, 4 or 5) is sent as VoucherCode when a collection is
        /// saved.
        /// </summary>
        public ObservableCollection<CollectionType> CollectionTypeList { get; set; }
        /// <summary>
        /// GetCustomers treats index 1 as a name search and any other index as a mobile search, so
        /// the order of these two entries matters.
        /// </summary>
        public ObservableCollection<CollectionType> SearchByList { get; set; }
        #endregion
        /// <summary>
        /// Copied once when the page is built, so later changes to App.API_DOMAIN do not affect
        /// this page.
        /// </summary>
        private string API_DOMAIN = App.API_DOMAIN;
        public NewCollection()
        {
            InitializeComponent();
            try
            {
                // Must run before the branch picker is given an index, because the cascade started
                // by that selection looks names up in BranchList.
                GetBranchList();
                lblDate.Text = "Collection Date :" + DateTime.Now.ToString("dd-MMM-yyyy");
                // Choosing the first branch raises DrpBranch_SelectedIndexChanged, which loads
                // schemes; selecting the first scheme then loads agents, and selecting the first
                // agent moves focus to the account box.
                drpBranch.SelectedIndex = 0;
                txtACCNO.Text = "";
                txtOSAmount.Text = "Outstanding Amount : 0";
                txtTotal.Text = "Total Amount : 0";
                // The collection number stays hidden; its text is filled by NextCollectionNo only
                // when saving and sent as DocNo.
                txtCollectionNo.IsVisible = false;
                txtAmount.Text = "";
                CollectionTypeList = new ObservableCollection<CollectionType>()
                {
                    new CollectionType{acctCode =3,acctName="DAILY DEPOSIT",acctType="DD"},
                    new CollectionType{acctCode = 4,acctName="RECCURRING DEPOSIT",acctType="RD"},
                    new CollectionType{acctCode = 5,acctName="SAVINGS BANK",acctType="SB"},

                };
                drpType.ItemsSource = CollectionTypeList;
                drpType.SelectedIndex = 0;
                SearchByList = new ObservableCollection<CollectionType>()
                {
                    new CollectionType{acctCode =1,acctName="Mobile No",acctType="MobileNo"},
                    new CollectionType{acctCode = 2,acctName="Account Name",acctType="AccName"}
                };
                drpSearchBy.ItemsSource = SearchByList;
                // Index 1 is "Account Name", so a new search filters by name unless the user
                // switches it.
                drpSearchBy.SelectedIndex = 1;
            }
            catch { }
        }
        private void ToolbarItem_Clicked(object sender, EventArgs e)
        {
            // Replaces the whole application root with a new navigation stack, so this page and
            // its entered data are dropped rather than popped.
            Application.Current.MainPage = new NavigationPage(new MainPage());
        }
        private void ToolbarItem_Clicked_1(object sender, EventArgs e)
        {
            try
            {                
                ResetFields();
                // ResetFields has already swapped in a fresh empty CustomerList, so this clears
                // that new, bound instance.
                CustomerList.Clear();                
                drpAgent.Focus();
            }
            catch { }
        }
        private void DrpAgent_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                txtACCNO.Focus();
            }
            catch { }
        }
        private void DrpBranch_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                GetSchemeList();
            }
            catch { }
        }
        private void DrpScheme_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                GetAgentList();
            }
            catch { }
        }
        private void DrpCustomer_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The Where with an index predicate yields only the item at SelectedIndex, so each of
            // these loops runs at most once.
            if (drpCustomer.SelectedIndex != -1)
            {
                foreach (var a in CustomerList.Where((w, i) => i == drpCustomer.SelectedIndex))
                {
                    // A new customer invalidates any typed amount, so the amount and total restart
                    // from zero and the outstanding figure shows that customer's MaturityAmount.
                    txtAmount.Text = "";
                    txtTotal.Text = "Total Amount : 0";
                    txtOSAmount.Text = "Outstanding Amount : " + a.MaturityAmount;
                    txtACCNO.Text = a.AccountNoPNTR;
                }
            }
        }
        /// <summary>
        /// Builds the document number from the server's counter for the selected agent and shows it
        /// in the hidden txtCollectionNo. It has no exception handling of its own: a network or
        /// parse failure, or a null result, propagates to BtnSave_Clicked, whose catch leaves the
        /// collection unsaved.
        /// </summary>
        private void NextCollectionNo()
        {
            // Stays 1 when the server returns an empty list; otherwise the counter of the last
            // returned record is used.
            var DocNo = 1;
            string Doc_No = "";
            int AgentID = 0;
            var User_code = Preferences.Get("User_Code", string.Empty);
            string BranchCode = "ALL";
            if (drpBranch.SelectedIndex != -1)
            {
                foreach (var a in BranchList.Where(w => w.branName == drpBranch.Items[drpBranch.SelectedIndex]))
                {
                    BranchCode = a.branCode;
                }
            }
            if (drpAgent.SelectedIndex != -1)
            {
                foreach (var a in AgentList.Where(w => w.agenFirstName == drpAgent.Items[drpAgent.SelectedIndex]))
                {
                    AgentID = a.agenCode;
                }
            }
            var SchemeCode = "ALL";
            if (drpScheme.SelectedIndex != -1)
            {
                foreach (var a in SchemeList.Where(w => w.scheName == drpScheme.Items[drpScheme.SelectedIndex]))
                {
                    SchemeCode = a.scheCode;
                }
            }
            string api_url = API_DOMAIN + "api/PalmtechMasters?AgentCode=" + AgentID;
            ObservableCollection<PalmtechMasterDocNo> Items = null;
            var Client = new HttpClient();
            using (HttpContent content = Client.GetAsync(api_url).Result.Content)
            {
                Items = JsonConvert.DeserializeObject<ObservableCollection<PalmtechMasterDocNo>>(content.ReadAsStringAsync().Result);
            }
            foreach (var item in Items.ToList())
            {
                DocNo = item.patmAccountTableSettingsPNTR;
            }
            // Pads the counter to four digits: 7 gives "0007", 42 gives "0042", 1234 or above is
            // appended as is. With user code "U1", branch "B", agent 5 and scheme "S", counter 42
            // yields "U1B5S0042".
            if (DocNo < 10)
            {
                Doc_No = User_code + BranchCode + AgentID + SchemeCode + "000" + DocNo;
            }
            else if (DocNo < 100)
            {
                Doc_No = User_code + BranchCode + AgentID + SchemeCode + "00" + DocNo;
            }
            else if (DocNo < 1000)
            {
                Doc_No = User_code + BranchCode + AgentID + SchemeCode + "0" + DocNo;
            }
            else
            {
                Doc_No = User_code + BranchCode + AgentID + SchemeCode + DocNo;
            }
            txtCollectionNo.Text = Doc_No;
        }
        /// <summary>
        /// Loads the branches visible to the current user into BranchList and binds them to the
        /// branch picker; the raw deserialized list is returned, or null if any step throws, in
        /// which case BranchList and the picker are left unchanged.
        /// </summary>
        public ObservableCollection<BranchMaster> GetBranchList()
        {
            ObservableCollection<BranchMaster> Items = null;
            try
            {
                // Fallback branch for users whose UserType does not contain "AGENT"; agents
                // instead use the branch reported for their own agent record.
                string BranchCode = "1002";
                string api_url = API_DOMAIN + "api/BranchMasters";
                if (Preferences.Get("UserType", string.Empty).Contains("AGENT"))
                {
                    BranchCode = GetAgentBranch();
                    api_url = API_DOMAIN + "api/BranchMasters?BranchCode=" + BranchCode;
                }
                else
                {

                    api_url = API_DOMAIN + "api/BranchMasters?BranchCode=" + BranchCode;
                }
                var Client = new HttpClient();
                using (HttpContent content = Client.GetAsync(api_url).Result.Content)
                {
                    Items = JsonConvert.DeserializeObject<ObservableCollection<BranchMaster>>(content.ReadAsStringAsync().Result);
                }
                BranchList = new ObservableCollection<BranchMaster>();
                foreach (var item in Items.ToList())
                {
                    BranchList.Add(new BranchMaster
                    {
                        branCode = item.branCode,
                        branName = item.branName,
                        branAddress2 = item.branAddress2 + "," + item.branAddress3,
                        branAddress3 = item.branAddress3
                    });
                }
                drpBranch.ItemsSource = BranchList;
                return Items;
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Asks the agent endpoint for the record matching the stored BankCode and RegID and
        /// returns its branch code. It returns "1002" when the call fails or no record comes back,
        /// and takes the last record's branch when several are returned.
        /// </summary>
        public string GetAgentBranch()
        {
            ObservableCollection<AgentMaster> Items = null;
            string BranchCode = "1002";
            try
            {
                string api_url = "";
                int RegID = Preferences.Get("RegID", 0);
                var BankCode = Preferences.Get("BankCode", string.Empty);
                api_url = API_DOMAIN + "api/AgentMasters?AgentID=" + BankCode + "&RegID=" + RegID;
                var Client = new HttpClient();
                using (HttpContent content = Client.GetAsync(api_url).Result.Content)
                {
                    Items = JsonConvert.DeserializeObject<ObservableCollection<AgentMaster>>(content.ReadAsStringAsync().Result);
                }
                // Side effect: AgentList is emptied here, and GetAgentList refills it later in the
                // branch cascade.
                AgentList = new ObservableCollection<AgentMaster>();
                foreach (var item in Items.ToList())
                {
                    BranchCode = item.agenBranchPNTR;
                }
                return BranchCode;
            }
            catch (Exception)
            {
                return BranchCode;
            }
        }
        /// <summary>
        /// Loads agents into AgentList and the agent picker: agent users get only the agents tied
        /// to their RegID (AgentID=0), others get every agent of the selected branch, or "ALL" when
        /// no branch is selected. Returns the raw list, or null on any failure.
        /// </summary>
        public ObservableCollection<AgentMaster> GetAgentList()
        {
            ObservableCollection<AgentMaster> Items = null;
            try
            {
                string api_url = "";
                int RegID = Preferences.Get("RegID", 0);
                var BranchCode = "ALL";
                if (drpBranch.SelectedIndex != -1)
                {
                    foreach (var a in BranchList.Where(w => w.branName == drpBranch.Items[drpBranch.SelectedIndex]))
                    {
                        BranchCode = a.branCode;
                    }
                }
                if (Preferences.Get("UserType", string.Empty).Contains("AGENT"))
                {
                    api_url = API_DOMAIN + "api/AgentMasters?AgentID=0&RegID=" + RegID;
                }
                else
                {
                    api_url = API_DOMAIN + "api/AgentMasters?BranchCode=" + BranchCode;
                }
                var Client = new HttpClient();
                using (HttpContent content = Client.GetAsync(api_url).Result.Content)
                {
                    Items = JsonConvert.DeserializeObject<ObservableCollection<AgentMaster>>(content.ReadAsStringAsync().Result);
                }
                AgentList = new ObservableCollection<AgentMaster>();
                foreach (var item in Items.ToList())
                {
                    AgentList.Add(new AgentMaster
                    {
                        agenCode = item.agenCode,
                        agenFirstName = item.agenFirstName,
                        agenEmployeePNTR = item.agenEmployeePNTR,
                        agenBranchPNTR = item.agenBranchPNTR,
                        agenSchemePNTR = item.agenSchemePNTR
                    });
                }
                drpAgent.ItemsSource = AgentList;
                // Auto-selects the first agent so that a single-agent user never has to pick; an
                // empty result leaves SelectedIndex as the picker sets it, which ValidateEntry
                // then rejects.
                if (AgentList.Count > 0)
                {
                    drpAgent.SelectedIndex = 0;
                }
                return Items;
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Loads the AGENTS-type schemes for the selected branch, adding the RegID for agent users,
        /// binds them to the scheme picker and selects the first one, which in turn triggers
        /// GetAgentList. Returns the raw list or null on failure.
        /// </summary>
        public ObservableCollection<SchemeMaster> GetSchemeList()
        {
            ObservableCollection<SchemeMaster> Items = null;
            try
            {
                string api_url = "";
                var BranchCode = "ALL";
                if (drpBranch.SelectedIndex != -1)
                {
                    foreach (var a in BranchList.Where(w => w.branName == drpBranch.Items[drpBranch.SelectedIndex]))
                    {
                        BranchCode = a.branCode;
                    }
                }
                string UserType = Preferences.Get("UserType", string.Empty);
                var RegID = Preferences.Get("RegID", 0);
                if (UserType.Contains("AGENT"))
                {
                    api_url = API_DOMAIN + "api/SchemeMasters?RegID=" + RegID + "&BranchCode=" + BranchCode + "&SchemeType=AGENTS";
                }
                else
                {
                    api_url = API_DOMAIN + "api/SchemeMasters?BranchCode=" + BranchCode + "&SchemeType=AGENTS";
                }
                var Client = new HttpClient();
                using (HttpContent content = Client.GetAsync(api_url).Result.Content)
                {
                    Items = JsonConvert.DeserializeObject<ObservableCollection<SchemeMaster>>(content.ReadAsStringAsync().Result);
                }
                SchemeList = new ObservableCollection<SchemeMaster>();
                foreach (var item in Items.ToList())
                {
                    // The display name gets the code appended, e.g. name "Daily" and code "D1"
                    // become "Daily[D1]", and every later scheme lookup compares against this
                    // suffixed form.
                    SchemeList.Add(new SchemeMaster
                    {
                        scheCode = item.scheCode,
                        scheName = item.scheName + "[" + item.scheCode + "]",
                        BranchPNTR = item.BranchPNTR,
                        EntryStatus = item.EntryStatus,
                        scheRemarks1 = item.scheRemarks1
                    });
                }
                drpScheme.ItemsSource = SchemeList;
                if (SchemeList.Count > 0)
                {
                    drpScheme.SelectedIndex = 0;
                }
                return Items;
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Fetches customers for the selected agent and scheme and binds them to the customer
        /// picker. Filters are chosen in order: a non-empty account number wins, then the search
        /// text (by name when SearchBy index is 1, else by mobile), else no filter. Agent users
        /// send their branch code; other users always send BranchCode=ALL. Returns the raw list or
        /// null on failure.
        /// </summary>
        public ObservableCollection<DailyCollectionAgentWiseCustomerList> GetCustomers()
        {
            ObservableCollection<DailyCollectionAgentWiseCustomerList> Items = null;
            try
            {
                string api_url = "";
                int AgentID = 0;
                var BranchCode = "ALL";
                if (drpBranch.SelectedIndex != -1)
                {
                    foreach (var a in BranchList.Where(w => w.branName == drpBranch.Items[drpBranch.SelectedIndex]))
                    {
                        BranchCode = a.branCode;
                    }
                }
                if (drpAgent.SelectedIndex != -1)
                {
                    foreach (var a in AgentList.Where(w => w.agenFirstName == drpAgent.Items[drpAgent.SelectedIndex]))
                    {
                        AgentID = a.agenCode;
                    }
                }
                var SchemeCode = "ALL";
                if (drpScheme.SelectedIndex != -1)
                {
                    foreach (var a in SchemeList.Where(w => w.scheName == drpScheme.Items[drpScheme.SelectedIndex]))
                    {
                        SchemeCode = a.scheCode;
                    }
                }
                string FilterAccountNo = "";
                // A null account text fails the Length check below and throws, so the method
                // returns null through the catch.
                if (txtACCNO.Text != "")
                {
                    FilterAccountNo = txtACCNO.Text;
                }
                
                var UserType = Preferences.Get("UserType", string.Empty);
                if (FilterAccountNo.Length > 0)
                {
                    if (UserType.Contains("AGENT"))
                    {
                        api_url = API_DOMAIN + "api/DailyCollectionAgentWiseCustomers?AgentID=" + AgentID + "&BranchCode=" + BranchCode + "&SchemeCode=" + SchemeCode + "&FilterBy=AccNo&FilterText=" + Uri.EscapeDataString(FilterAccountNo);
                    }
                    else
                    {
                        api_url = API_DOMAIN + "api/DailyCollectionAgentWiseCustomers?AgentID=" + AgentID + "&BranchCode=ALL&SchemeCode=" + SchemeCode + "&FilterBy=AccNo&FilterText=" + Uri.EscapeDataString(FilterAccountNo);
                    }
                }
                else if (txtSearch.Text != "")
                {
                    if (drpSearchBy.SelectedIndex == 1)
                    {
                        if (UserType.Contains("AGENT"))
                        {
                            api_url = API_DOMAIN + "api/DailyCollectionAgentWiseCustomers?AgentID=" + AgentID + "&BranchCode=" + BranchCode + "&SchemeCode=" + SchemeCode + "&FilterBy=AccName&FilterText=" + Uri.EscapeDataString(txtSearch.Text);
                        }
                        else
                        {
                            api_url = API_DOMAIN + "api/DailyCollectionAgentWiseCustomers?AgentID=" + AgentID + "&BranchCode=ALL&SchemeCode=" + SchemeCode + "&FilterBy=AccName&FilterText=" + Uri.EscapeDataString(txtSearch.Text);
                        }
                    }
                    else
                    {
                        if (UserType.Contains("AGENT"))
                        {
                            api_url = API_DOMAIN + "api/DailyCollectionAgentWiseCustomers?AgentID=" + AgentID + "&BranchCode=" + BranchCode + "&SchemeCode=" + SchemeCode + "&FilterBy=MobileNo&FilterText=" + Uri.EscapeDataString(txtSearch.Text);
                        }
                        else
                        {
                            api_url = API_DOMAIN + "api/DailyCollectionAgentWiseCustomers?AgentID=" + AgentID + "&BranchCode=ALL&SchemeCode=" + SchemeCode + "&FilterBy=MobileNo&FilterText=" + Uri.EscapeDataString(txtSearch.Text);
                        }
                    }
                }
                else
                {
                    if (UserType.Contains("AGENT"))
                    {
                        api_url = API_DOMAIN + "api/DailyCollectionAgentWiseCustomers?AgentID=" + AgentID + "&BranchCode=" + BranchCode + "&SchemeCode=" + SchemeCode;
                    }
                    else
                    {
                        api_url = API_DOMAIN + "api/DailyCollectionAgentWiseCustomers?AgentID=" + AgentID + "&BranchCode=ALL&SchemeCode=" + SchemeCode;
                    }

                }

                var Client = new HttpClient();
                using (HttpContent content = Client.GetAsync(api_url).Result.Content)
                {
                    Items = JsonConvert.DeserializeObject<ObservableCollection<DailyCollectionAgentWiseCustomerList>>(content.ReadAsStringAsync().Result);
                }
                // CustomerAddress is reused to hold a display label "Name[AccountNo]" rather than
                // an address.
                CustomerList = new ObservableCollection<DailyCollectionAgentWiseCustomerList>();
                foreach (var item in Items.ToList())
                {
                    CustomerList.Add(new DailyCollectionAgentWiseCustomerList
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
                        CustomerAddress = item.CustomerName + "[" + item.AccountNoPNTR + "]",
                        RemittanceAmount = item.RemittanceAmount,
                        MaturityAmount = item.MaturityAmount,
                        RemittancePeriod = item.RemittancePeriod,
                        RemitPeriodTypePNTR = item.RemitPeriodTypePNTR,
                        DepositPeriod = item.DepositPeriod,
                        DepositPeriodTypePNTR = item.DepositPeriodTypePNTR,
                        SMSAlertFLG = item.SMSAlertFLG,
                        DepositStatus = item.DepositStatus
                    });
                }
                drpCustomer.ItemsSource = CustomerList;
                if (CustomerList.Count > 0)
                {
                    // Selecting index 0 can raise DrpCustomer_SelectedIndexChanged, which clears
                    // the amount and shows the outstanding figure for that customer.
                    drpCustomer.SelectedIndex = 0;
                    foreach (var a in CustomerList.Where((w, i) => i == drpCustomer.SelectedIndex))
                    {
                        // Writing the full account number can raise TxtACCNO_TextChanged; when the
                        // text changes to something 4 to 6 characters long, that handler calls
                        // GetCustomers again with it.
                        txtACCNO.Text = a.AccountNoPNTR;
                    }
                }
                return Items;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Saves one collection: after ValidateEntry passes, it disables the button, builds the
        /// document number, resolves the selected codes, posts them, and reports the outcome. Only
        /// a success status marks the collection as done; any thrown exception or non-success
        /// response shows the retry alert and re-enables the button.
        /// </summary>
        private async void BtnSave_Clicked(object sender, EventArgs e)
        {
            string api_url = API_DOMAIN + "api/PalmtechMasters";
            bool IsCollected = false;
            HttpClient client = new HttpClient();
            var Chk =await ValidateEntry();
            // IsBusy is only set when validation passed, and both result branches below clear it
            // again.
            IsBusy = Chk;
            if (Chk)
            {
                btnSave.IsEnabled = false;
                try
                {
                    // Runs before the codes are gathered so that txtCollectionNo.Text holds the
                    // new number when the post reads it as DocNo.
                    NextCollectionNo();
                    int AgentID = 0;
                    string BranchCode = "ALL";
                    var Agent_Name = "";
                    var CustomerNo = "";
                    // Default voucher code (the daily deposit entry) used when no collection type
                    // text matches an acctType.
                    int VoucherCode = 3;
                    if (drpBranch.SelectedIndex != -1)
                    {
                        foreach (var a in BranchList.Where(w => w.branName == drpBranch.Items[drpBranch.SelectedIndex]))
                        {
                            BranchCode = a.branCode;
                        }
                    }
                    if (drpType.SelectedIndex != -1)
                    {
                        // Matches acctType ("DD", "RD" or "SB") against the picker text, so
                        // VoucherCode changes only if the picker shows those type strings.
                        foreach (var a in CollectionTypeList.Where(w => w.acctType == drpType.Items[drpType.SelectedIndex]))
                        {
                            VoucherCode = a.acctCode;
                        }
                    }
                    if (drpAgent.SelectedIndex != -1)
                    {
                        foreach (var a in AgentList.Where(w => w.agenFirstName == drpAgent.Items[drpAgent.SelectedIndex]))
                        {
                            AgentID = a.agenCode;
                            Agent_Name = a.agenFirstName;
                        }
                    }
                    var SchemeCode = "ALL";
                    if (drpScheme.SelectedIndex != -1)
                    {
                        foreach (var a in SchemeList.Where(w => w.scheName == drpScheme.Items[drpScheme.SelectedIndex]))
                        {
                            SchemeCode = a.scheCode;
                        }
                    }
                    var AccountNo = "";
                    if (drpCustomer.SelectedIndex != -1)
                    {
                        foreach (var a in CustomerList.Where((w, i) => i == drpCustomer.SelectedIndex))
                        {
                            AccountNo = a.AccountNoPNTR;
                            CustomerNo = a.CustomerPNTR;
                        }
                    }
                    // The post runs on a worker thread and is awaited, so the page remains
                    // responsive while the blocking GetResult waits for the server.
                    await Task.Run(() => {
                        var postData = new List<KeyValuePair<string, string>>();
                        postData.Add(new KeyValuePair<string, string>("BranchCode", BranchCode));
                        postData.Add(new KeyValuePair<string, string>("SchemeCode", SchemeCode));
                        postData.Add(new KeyValuePair<string, string>("AccountNo", AccountNo));
                        postData.Add(new KeyValuePair<string, string>("Amount", txtAmount.Text));
                        postData.Add(new KeyValuePair<string, string>("AgentCode", AgentID.ToString()));
                        postData.Add(new KeyValuePair<string, string>("AgentName", Agent_Name));
                        postData.Add(new KeyValuePair<string, string>("DocNo", txtCollectionNo.Text));
                        postData.Add(new KeyValuePair<string, string>("CustomerNo", CustomerNo));
                        postData.Add(new KeyValuePair<string, string>("VoucherCode", VoucherCode.ToString()));
                        postData.Add(new KeyValuePair<string, string>("Remarks", "Collected"));

                        // The same ten values are sent twice: escaped in the query string and as
                        // the form-encoded body built above.
                        var request_url = "?BranchCode=" + Uri.EscapeDataString(BranchCode) + "&SchemeCode=" + Uri.EscapeDataString(SchemeCode) + "&AccountNo=" + Uri.EscapeDataString(AccountNo) +
                                        "&Amount=" + Uri.EscapeDataString(txtAmount.Text) + "&AgentCode=" + AgentID + "&AgentName=" + Uri.EscapeDataString(Agent_Name) + "&DocNo=" +
                                        Uri.EscapeDataString(txtCollectionNo.Text) + "&CustomerNo=" + Uri.EscapeDataString(CustomerNo) + "&VoucherCode=" + VoucherCode + "&Remarks=Collected";
                        api_url += request_url;
                        Task<HttpResponseMessage> Posttask = client.PostAsync(api_url, new FormUrlEncodedContent(postData));
                        Posttask.GetAwaiter().GetResult();
                        if (Posttask.Result.IsSuccessStatusCode)
                        {
                            IsCollected = true;
                        }
                    });
                }
                catch
                {
                    // A failed call leaves IsCollected false, so the alert below asks to try again.
                }
                if (IsCollected)
                {
                    IsBusy = false;
                    await DisplayAlert("Confirmation", "Cash Collected Successfully..", "OK");
                    btnSave.IsEnabled = true;
                    // Only a successful save clears the form; on failure the entered values stay
                    // so the user can retry.
                    ResetFields();
                }
                else
                {
                    IsBusy = false;
                    await DisplayAlert("Alert", "Server Busy,Please Check your Internet Connection Or Try after some time...", "OK");
                    btnSave.IsEnabled = true;
                }

            }
        }
        /// <summary>
        /// Sends a credit notice by building a GET URL with the message and mobile numbers and
        /// executing it with RestSharp. It returns false only if building or executing the request
        /// throws; the response status is not examined.
        /// </summary>
        private bool SendSMS(string AgentName, string Amount, string MobileNo)
        {
            bool msg = true;
            try
            {
                string BaseUrl1 = "http://msg.icloudsms.com/rest/services/sendSMS/sendGroupSms?AUTH_KEY=";
                string authkey = "YOUR_SMS_AUTH_KEY";
                string senderId = "YOUR_SENDER_ID";
                string mobileNumbers = MobileNo;
                // The message is concatenated into the URL without escaping, so spaces and symbols
                // in the amount or agent name go into the query as typed.
                string message = "Your SAMPLE COOP Daily Collection A/C is Credited By Rs " + Amount + " By Agent : " + AgentName;
                string SMS_URL1 = BaseUrl1 + authkey + "&message=" + message + "&senderId=" + senderId + "&routeId=1&mobileNos=" + mobileNumbers + "&smsContentType=english";
                var client1 = new RestClient(SMS_URL1);
                var request1 = new RestRequest(SMS_URL1, Method.GET);
                request1.AddHeader("Cache-Control", "no-cache");
                IRestResponse response1 = client1.Execute(request1);
                msg = true;
            }
            catch
            {
                msg = false;
            }
            return msg;
        }
        /// <summary>
        /// Clears the entry fields for the next collection while keeping the selected scheme and
        /// agent; selecting branch 0 only reloads schemes and agents when the branch actually
        /// changes. The search text and search mode are left as they are.
        /// </summary>
        private void ResetFields()
        {
            try
            {
                lblDate.Text = "Collection Date :" + DateTime.Now.ToString("dd-MMM-yyyy");
                drpBranch.SelectedIndex = 0;
               
                // A fresh collection is bound so the picker shows no customers until the next
                // lookup.
                CustomerList = new ObservableCollection<DailyCollectionAgentWiseCustomerList>();
                drpCustomer.ItemsSource=CustomerList;                
                txtACCNO.Text = "";                
                txtAmount.Text = "";
                txtCollectionNo.Text = "";
                txtOSAmount.Text="Outstanding Amount : 0";
                txtTotal.Text = "Total Amount : 0";
                txtACCNO.Focus();
            }
            catch { }
        }

        private void ImageButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Clearing the account number first makes GetCustomers use the search text, or
                // load the unfiltered list when that is empty; at length 0 the account box's own
                // handler does not fetch.
                txtACCNO.Text = "";
                GetCustomers();
            }
            catch { }
        }
        /// <summary>
        /// Checks agent, scheme, customer and amount in that order, alerting and focusing the first
        /// missing field and stopping there. For the amount, only "", "0" and "0.00" are rejected;
        /// any other text, including non-numeric, passes.
        /// </summary>
        private async Task<bool> ValidateEntry()
        {
            if (drpAgent.SelectedIndex == -1)
            {
                await DisplayAlert("Alert", "Agent Not Selected..", "OK");
                drpAgent.Focus();
                return false;
            }
            if (drpScheme.SelectedIndex == -1)
            {
                await DisplayAlert("Alert", "Scheme Not Selected..", "OK");
                drpScheme.Focus();
                return false;
            }
            if (drpCustomer.SelectedIndex == -1)
            {
                await DisplayAlert("Alert", "Customer Not Selected..", "OK");
                drpCustomer.Focus();
                return false;
            }
            if (txtAmount.Text == "" || txtAmount.Text == "0" || txtAmount.Text == "0.00")
            {
                await DisplayAlert("Alert", "Collection Amount Always Greather than Zero..", "OK");
                return false;
            }
            return true;
        }

        private void DrpType_SelectedIndexChanged(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// Shows the outstanding amount plus the typed amount, e.g. outstanding 1500 and amount 200
        /// show "Total Amount : 1700". Text that fails to parse, or is one of the zero strings,
        /// shows 0.
        /// </summary>
        private void TxtAmount_TextChanged(object sender, TextChangedEventArgs e)
        {
            decimal MaturityAmount = 0;
            decimal Amount = 0;
            if (drpCustomer.SelectedIndex != -1)
            {
                foreach (var a in CustomerList.Where((w, i) => i == drpCustomer.SelectedIndex))
                {
                    // Stays 0 when no customer is selected, so the total is then just the typed
                    // amount.
                    MaturityAmount = a.MaturityAmount;
                }
            }
            if (txtAmount.Text != "" && txtAmount.Text != "0" && txtAmount.Text != "0.00" && decimal.TryParse(txtAmount.Text, out Amount))
            {
                Amount = Amount + MaturityAmount;
                txtTotal.Text = "Total Amount : " + Amount;
            }
            else
            {
                txtTotal.Text = "Total Amount : 0";
            }
        }
        private void TxtACCNO_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Lookups fire only for 4 to 6 characters, so short prefixes don't query the
                // server and longer full numbers set by GetCustomers don't cause a refetch. A null
                // Text throws and is swallowed.
                if (txtACCNO.Text.Length > 3 && txtACCNO.Text.Length < 7)
                {
                    // Clears any name or mobile search so the display matches the account-number
                    // lookup that GetCustomers prefers.
                    txtSearch.Text = "";
                    GetCustomers();
                }
            }
            catch { }
        }
        private void ToolbarItem_Clicked_2(object sender, EventArgs e)
        {

        }
    }
}
