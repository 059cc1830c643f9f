/*
 * Backs a tabbed page of collection reports with picker data loaded from the web service and with
 * month-range helpers. The constructor loads branches, builds a twelve-month list and fills
 * today's pending grid. Each loader blocks on .Result, replaces its list property, binds the list
 * to its pickers and selects the first row. The list properties are shared state: the query
 * methods map picker text back to codes by searching them. The user type in preferences decides
 * whether branch and registration filters are sent. Any failure is caught, and the loaders then
 * return null.
 */
using RENVATRA.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RENVATRA.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CollectionHistory : TabbedPage
    {
        /// <summary>
        /// Search table for drpBranch. The selected branch's code is found by matching branName
        /// against the picker text, so this list has to hold the same rows the picker shows.
        /// </summary>
        public ObservableCollection<BranchMaster> BranchList { get; set; }
        public ObservableCollection<SchemeMaster> SchemeList { get; set; }
        public ObservableCollection<AgentMaster> AgentList { get; set; }
        /// <summary>
        /// CustomerAddress is matched against drpCustomer's text to find the account number for a
        /// query.
        /// </summary>
        public ObservableCollection<DailyCollectionAgentWiseCustomerList> CustomerList { get; set; }
        /// <summary>
        /// Each of these three lists is rebuilt on every load, so an earlier reference to one no
        /// longer tracks its grid.
        /// </summary>
        public ObservableCollection<AgentCollectionHistory> PendingCollectionList { get; set; }
        public ObservableCollection<AgentCollectionHistory> AcceptedCollectionList { get; set; }
        public ObservableCollection<AgentCollectionHistory> AccountedCollectionList { get; set; }
        /// <summary>
        /// Shared by drpFrom and drpTo. A month name is matched back to its MonthOf number to find
        /// the last day of the month.
        /// </summary>
        public ObservableCollection<MonthOfTrans> MonthList { get; set; }
        /// <summary>
        /// Copied once, when the page is built. Later changes to App.API_DOMAIN do not reach this
        /// page.
        /// </summary>
        private string API_DOMAIN = App.API_DOMAIN;
        public CollectionHistory()
        {
            InitializeComponent();
            try
            {
                // GetBranchList sets drpBranch.SelectedIndex to 0 when branches exist, which
                // raises the picker's SelectedIndexChanged event. Branches are loaded first so
                // that later lookups have a BranchList to search.
                GetBranchList();
                // Clears the account box. GetCustomers then sends no AccNo filter, and
                // TxtACCNO_TextChanged starts no search for an empty text.
                txtACCNO.Text = "";
                lblReportTitle.Text = "Total Collection : 0";
                lblReportTitleAccepted.Text = "Total Collection : 0";
                lblReportTitleH.Text = "Total Collection : 0";
                // Builds the month pickers before any month-range query can read drpFrom or drpTo.
                GetMonthFilter();
                // Runs synchronously and fills only the pending grid. The accepted grid stays
                // empty until a search. Its return value, null on failure, is ignored.
                Get_TodaysCollections("Pending");
            }catch (Exception)
            {

            }
        }
        /// <summary>
        /// Builds an April-to-March list that starts in the current calendar year. For example, any
        /// date in 2024 gives Apr-2024 through Mar-2025, and a date in February 2025 gives Apr-2025
        /// through Mar-2026.
        /// </summary>
        private void GetMonthFilter()
        {
            int Year, Year2;
            Year = DateTime.Today.Date.Year;
            Year2 = Year + 1;
            // MonthOf holds the calendar month number. MonthName is the text that
            // GetCollectionHistory prefixes with a day to make "dd-MMM-yyyy" dates.
            MonthList = new ObservableCollection<MonthOfTrans>
            {
                
                new MonthOfTrans{ MonthOf = 4,MonthName = "Apr-"+ Year},
                new MonthOfTrans{ MonthOf = 5,MonthName = "May-"+ Year},
                new MonthOfTrans{ MonthOf = 6,MonthName = "Jun-"+ Year},
                new MonthOfTrans{ MonthOf = 7,MonthName = "Jul-"+ Year},
                new MonthOfTrans{ MonthOf = 8,MonthName = "Aug-"+ Year},
                new MonthOfTrans{ MonthOf = 9,MonthName = "Sep-"+ Year},
                new MonthOfTrans{ MonthOf = 10,MonthName = "Oct-"+ Year},
                new MonthOfTrans{ MonthOf = 11,MonthName = "Nov-"+ Year},
                new MonthOfTrans{ MonthOf = 12,MonthName = "Dec-"+ Year},
                new MonthOfTrans{ MonthOf = 1,MonthName = "Jan-"+ Year2},
                new MonthOfTrans{ MonthOf = 2,MonthName = "Feb-"+ Year2},
                new MonthOfTrans{ MonthOf = 3,MonthName = "Mar-"+ Year2},

            };
            // Both pickers share the same collection instance, so a change to MonthList shows in
            // both.
            drpFrom.ItemsSource = MonthList;
            drpTo.ItemsSource = MonthList;

            // The index found in drpFrom is applied to both pickers. IndexOf returns -1 when no
            // item matches, and -1 leaves a picker with nothing selected.
            int IndexOfMonthFrom = drpFrom.Items.IndexOf("");
            drpFrom.SelectedIndex = IndexOfMonthFrom;
            drpTo.SelectedIndex = IndexOfMonthFrom;
        }
        /// <summary>
        /// Returns the number of days in a month, given its number. Any value outside 1 to 12 falls
        /// through to the default of 30.
        /// </summary>
        private int GetMonthLastDay(int MonthOf)
        {
            int ReturnVal = 30;
            int Year;
            // February stands under the following year in GetMonthFilter's list.
            Year = DateTime.Today.Date.Year + 1;
            switch (MonthOf)
            {
                case 4:
                    ReturnVal = 30;
                    break;
                case 6:
                    ReturnVal = 30;
                    break;
                case 9:
                    ReturnVal = 30;
                    break;
                case 11:
                    ReturnVal = 30;
                    break;
                case 5:
                    ReturnVal = 31;
                    break;
                case 7:
                    ReturnVal = 31;
                    break;
                case 8:
                    ReturnVal = 31;
                    break;
                case 10:
                    ReturnVal = 31;
                    break;
                case 12:
                    ReturnVal = 31;
                    break;
                case 1:
                    ReturnVal = 31;
                    break;
                case 3:
                    ReturnVal = 31;
                    break;
                // Gregorian leap rule: divisible by 4, except centuries, unless divisible by 400.
                // For example, a current year of 2023 checks 2024 and gives 29, while a current
                // year of 2099 checks 2100 and gives 28.
                case 2:
                    if (Year % 4 == 0)
                    {
                        if (Year % 100 == 0)
                        {
                            if(Year % 400 == 0)
                            {
                                ReturnVal = 29;
                            }
                            else
                            {
                                ReturnVal = 28;
                            }
                        }
                        else
                        {
                            ReturnVal = 29;
                        }
                    }
                    else
                    {
                        ReturnVal = 28;
                    }
                    break;
            }
            return ReturnVal;
        }
        /// <summary>
        /// Maps a three-letter English month abbreviation to its number. The match is
        /// case-sensitive, so "apr" or "April" gets the default.
        /// </summary>
        private int GetMonthValue(string MonthName)
        {
            // Default for any unrecognized text: the device's current month, not an error value.
            int ReturnVal = DateTime.Today.Date.Month;
            switch (MonthName)
            {
                case "Apr":
                    ReturnVal = 4;
                    break;
                case "May":
                    ReturnVal = 5;
                    break;
                case "Jun":
                    ReturnVal = 6;
                    break;
                case "Jul":
                    ReturnVal = 7;
                    break;
                case "Aug":
                    ReturnVal = 8;
                    break;
                case "Sep":
                    ReturnVal = 9;
                    break;
                case "Oct":
                    ReturnVal = 10;
                    break;
                case "Nov":
                    ReturnVal = 11;
                    break;
                case "Dec":
                    ReturnVal = 12;
                    break;
                case "Jan":
                    ReturnVal = 1;
                    break;
                case "Feb":
                    ReturnVal = 2;
                    break;
                case "Mar":
                    ReturnVal = 3;
                    break;
            }
            return ReturnVal;
        }
        /// <summary>
        /// Inverse of GetMonthValue. A number outside 1 to 12 returns an empty string.
        /// </summary>
        private string GetMonthName(int MonthOf)
        {
            string ReturnVal = "";
            switch (MonthOf)
            {
                case 4:
                    ReturnVal = "Apr";
                    break;
                case 5:
                    ReturnVal = "May";
                    break;
                case 6:
                    ReturnVal = "Jun";
                    break;
                case 7:
                    ReturnVal = "Jul";
                    break;
                case 8:
                    ReturnVal = "Aug";
                    break;
                case 9:
                    ReturnVal = "Sep";
                    break;
                case 10:
                    ReturnVal = "Oct";
                    break;
                case 11:
                    ReturnVal = "Nov";
                    break;
                case 12:
                    ReturnVal = "Dec";
                    break;
                case 1:
                    ReturnVal = "Jan";
                    break;
                case 2:
                    ReturnVal = "Feb";
                    break;
                case 3:
                    ReturnVal = "Mar";
                    break;
            }
            return ReturnVal;
        }
       
        private void ToolbarItem_Clicked(object sender, EventArgs e)
        {
            // Replaces the whole navigation stack with a new root page, so this page cannot be
            // reached with Back afterwards.
            App.Current.MainPage = new NavigationPage(new MainPage());
        }

        /// <summary>
        /// Resets the page: it picks the first branch, empties the customer picker and all three
        /// grids, zeroes the totals and clears the account box.
        /// </summary>
        private void ToolbarItem_Clicked_1(object sender, EventArgs e)
        {
            try
            {
                // If index 0 is already selected, the value does not change and no selection event
                // follows, so the scheme and agent lists are not reloaded.
                drpBranch.SelectedIndex = 0;
                CustomerList = new ObservableCollection<DailyCollectionAgentWiseCustomerList>();
                drpCustomer.ItemsSource = CustomerList;

                PendingCollectionList = new ObservableCollection<AgentCollectionHistory>();
                // Unlike the query methods, the grids are bound straight to the empty collections,
                // not to an ordered view.
                dgReport.ItemsSource = PendingCollectionList;

                AccountedCollectionList = new ObservableCollection<AgentCollectionHistory>();
                dgHistory.ItemsSource = AccountedCollectionList;

                AcceptedCollectionList = new ObservableCollection<AgentCollectionHistory>();
                dgAccepted.ItemsSource = AcceptedCollectionList;
                lblReportTitle.Text = "Total Collection : 0";
                lblReportTitleAccepted.Text = "Total Collection : 0";
                lblReportTitleH.Text = "Total Collection : 0";
                txtACCNO.Text = "";
                // Focus moves to the scheme picker so the user can start a new filter chain.
                drpScheme.Focus();
            }
            catch
            {

            }
        }
        /// <summary>
        /// Finds the branch of the logged-in agent. The BankCode preference is sent as AgentID,
        /// together with RegID. The result is used only to narrow the branch list for agent users.
        /// </summary>
        public string GetAgentBranch()
        {
            ObservableCollection<AgentMaster> result = null;
            // Fallback branch code. It is returned unchanged when the service returns no rows, a
            // null list or any error.
            string BranchCode = "1002";
            try
            {
                
                string URL = "";
                int RegID = Preferences.Get("RegID", 0);
                string AgentID = Preferences.Get("BankCode", string.Empty);
                URL = API_DOMAIN + "api/AgentMasters?AgentID=" + AgentID + "&RegID=" + RegID;
                using (HttpContent content = new HttpClient().GetAsync(URL).Result.Content)
                {
                    result = JsonConvert.DeserializeObject<ObservableCollection<AgentMaster>>(content.ReadAsStringAsync().Result);
                }
                // Side effect: AgentList is emptied here and is not refilled by this method.
                // GetAgentList repopulates it later.
                AgentList = new ObservableCollection<AgentMaster>();
                // When several rows come back, the last row's agenBranchPNTR wins.
                foreach (var item in result.ToList())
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
        /// Loads the branches the user may choose and binds them to drpBranch. It returns the
        /// deserialized service list, not BranchList.
        /// </summary>
        public ObservableCollection<BranchMaster> GetBranchList()
        {
            ObservableCollection<BranchMaster> result = null;
            try
            {
                string URL = "";
                string BranchCode = "1002";
                URL = API_DOMAIN + "api/BranchMasters";
                // Agent users make a second blocking request first, through GetAgentBranch, to
                // learn their own branch. Other users always ask for the fixed code "1002".
                if (Preferences.Get("UserType", string.Empty).Contains("AGENT"))
                {
                    BranchCode = GetAgentBranch();
                    URL = API_DOMAIN + "api/BranchMasters?BranchCode=" + BranchCode;
                }
                else
                {
                    URL = API_DOMAIN + "api/BranchMasters?BranchCode=" + BranchCode;
                }
                using (HttpContent content = new HttpClient().GetAsync(URL).Result.Content)
                {
                    result = JsonConvert.DeserializeObject<ObservableCollection<BranchMaster>>(content.ReadAsStringAsync().Result);
                }
                BranchList = new ObservableCollection<BranchMaster>();
                foreach (var item in result.ToList())
                {
                    // branAddress2 is stored as address 2 and address 3 joined by a comma; for
                    // example, "Main Rd" and "Town" give "Main Rd,Town".
                    BranchList.Add(new BranchMaster()
                    {
                        branCode = item.branCode,
                        branName = item.branName,
                        branAddress2 = item.branAddress2 + "," + item.branAddress3,
                        branAddress3 = item.branAddress3
                    });
                }
                
                    drpBranch.ItemsSource = BranchList;
                    // An empty list leaves SelectedIndex at -1, so the other lookups fall back to
                    // "ALL".
                    if (BranchList.Count > 0)
                    {
                        drpBranch.SelectedIndex = 0;
                    }
                return result;
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Loads agents into both agent pickers. The branch is resolved from drpBranch by name,
        /// with the last match winning, and is sent only for non-agent users.
        /// </summary>
        public ObservableCollection<AgentMaster> GetAgentList()
        {
            ObservableCollection<AgentMaster> result = null;
            try
            {
                string URL = "";
                int RegID = Preferences.Get("RegID", 0);
                string BranchCode = "ALL";
                if (drpBranch.SelectedIndex != -1)
                {
                    var getBranchData = from s in BranchList
                                        where s.branName == drpBranch.Items[drpBranch.SelectedIndex]
                                        select s;
                    foreach (var item in getBranchData)
                    {
                        BranchCode = item.branCode;
                    }
                }
                // Agent users are filtered by RegID with AgentID 0, so the selected branch plays
                // no part in their query.
                if (Preferences.Get("UserType", string.Empty).Contains("AGENT"))
                {
                    URL = API_DOMAIN + "api/AgentMasters?AgentID=0&RegID=" + RegID;
                }
                else
                {
                    URL = API_DOMAIN + "api/AgentMasters?BranchCode=" + BranchCode;
                }
                using (HttpContent content = new HttpClient().GetAsync(URL).Result.Content)
                {
                    result = JsonConvert.DeserializeObject<ObservableCollection<AgentMaster>>(content.ReadAsStringAsync().Result);
                }
                AgentList = new ObservableCollection<AgentMaster>();
                foreach (var item in result.ToList())
                {
                    AgentList.Add(new AgentMaster()
                    {
                        agenCode = item.agenCode,
                        agenFirstName = item.agenFirstName,
                        agenEmployeePNTR = item.agenEmployeePNTR,
                        agenBranchPNTR = item.agenBranchPNTR,
                        agenSchemePNTR = item.agenSchemePNTR
                    });
                }
                // The top and history agent pickers share one collection and are both set to the
                // first agent.
                drpAgent.ItemsSource = AgentList;
                drpAgentH.ItemsSource = AgentList;
                if (AgentList.Count > 0)
                {
                    drpAgent.SelectedIndex = 0;
                    drpAgentH.SelectedIndex = 0;
                }
                return result;
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Loads schemes for the selected branch into both scheme pickers. Agent users also send
        /// their RegID.
        /// </summary>
        public ObservableCollection<SchemeMaster> GetSchemeList()
        {
            ObservableCollection<SchemeMaster> result = null;
            try
            {
                string URL = "";
                string BranchCode = "ALL";
                if (drpBranch.SelectedIndex != -1)
                {
                    var getBranchData = from s in BranchList
                                        where s.branName == drpBranch.Items[drpBranch.SelectedIndex]
                                        select s;
                    foreach (var item in getBranchData)
                    {
                        BranchCode = item.branCode;
                    }
                }
                string UserType = Preferences.Get("UserType", string.Empty);
                int RegID = Preferences.Get("RegID", 0);
                if (UserType.Contains("AGENT"))
                {
                    URL = API_DOMAIN + "api/SchemeMasters?RegID=" + RegID + "&BranchCode=" + BranchCode + "&SchemeType=AGENTS";
                }
                else
                {
                    URL = API_DOMAIN + "api/SchemeMasters?BranchCode=" + BranchCode + "&SchemeType=AGENTS";
                }

                using (HttpContent content = new HttpClient().GetAsync(URL).Result.Content)
                {
                    result = JsonConvert.DeserializeObject<ObservableCollection<SchemeMaster>>(content.ReadAsStringAsync().Result);
                }
                SchemeList = new ObservableCollection<SchemeMaster>();
                foreach (var item in result.ToList())
                {
                    // The display name gets the code appended; a scheme named X with code 7
                    // becomes "X[7]". Lookups compare picker text with this suffixed scheName, so
                    // both sides carry the suffix and still match.
                    SchemeList.Add(new SchemeMaster()
                    {
                        scheCode = item.scheCode,
                        scheName = item.scheName + "[" + item.scheCode + "]",
                        BranchPNTR = item.BranchPNTR,
                        EntryStatus = item.EntryStatus,
                        scheRemarks1 = item.scheRemarks1
                    });
                }
                // Both scheme pickers share SchemeList, and both select its first row when it is
                // not empty.
                drpScheme.ItemsSource = SchemeList;
                drpSchemeH.ItemsSource = SchemeList;
                if (SchemeList.Count > 0)
                {
                    drpScheme.SelectedIndex = 0;
                    drpSchemeH.SelectedIndex = 0;
                }
                return result;
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Searches customers with the current branch, agent and scheme selections plus the typed
        /// account text, then binds the matches to drpCustomer.
        /// </summary>
        public ObservableCollection<DailyCollectionAgentWiseCustomerList> GetCustomers()
        {
            ObservableCollection<DailyCollectionAgentWiseCustomerList> result = null;
            try
            {
                string URL = "";
                int Agen = 0;
                string BranchCode = "ALL";
                if (drpBranch.SelectedIndex != -1)
                {
                    var getBranchData = from s in BranchList
                                        where s.branName == drpBranch.Items[drpBranch.SelectedIndex]
                                        select s;
                    foreach (var item in getBranchData)
                    {
                        BranchCode = item.branCode;
                    }
                }
                if (drpAgent.SelectedIndex != -1)
                {

                    var getAgentData = from s in AgentList
                                       where s.agenFirstName == drpAgent.Items[drpAgent.SelectedIndex]
                                       select s;

                    foreach (var item in getAgentData)
                    {
                        Agen = item.agenCode;
                    }
                }
                string Scheme = "ALL";
                if (drpScheme.SelectedIndex != -1)
                {

                    var getSchemeData = from s in SchemeList
                                       where s.scheName == drpScheme.Items[drpScheme.SelectedIndex]
                                       select s;

                    foreach (var item in getSchemeData)
                    {
                        Scheme = item.scheCode;
                    }
                }
                // Any non-empty text in the box is sent as an account filter. A null Text makes
                // AccNO null, the Length check below throws, and the method returns null.
                string AccNO = "";
                if (txtACCNO.Text != "")
                {
                    AccNO = txtACCNO.Text;
                }
                string UserType = Preferences.Get("UserType", string.Empty);
                // With no account text, the AccNo parameter is left out, so the service gets only
                // the agent, branch and scheme filters.
                if (AccNO.Length > 0)
                {
                    if (UserType.Contains("AGENT"))
                    {
                        URL = API_DOMAIN + "api/DailyCollectionAgentWiseCustomers?AgentID=" + Agen + "&BranchCode=" + BranchCode + "&SchemeCode=" + Scheme + "&AccNo=" + AccNO;
                    }
                    else
                    {
                        URL = API_DOMAIN + "api/DailyCollectionAgentWiseCustomers?AgentID=" + Agen + "&BranchCode=ALL&SchemeCode=" + Scheme + "&AccNo=" + AccNO;
                    }
                }
                else
                {
                    if (UserType.Contains("AGENT"))
                    {
                        URL = API_DOMAIN + "api/DailyCollectionAgentWiseCustomers?AgentID=" + Agen + "&BranchCode=" + BranchCode + "&SchemeCode=" + Scheme;
                    }
                    else
                    {
                        URL = API_DOMAIN + "api/DailyCollectionAgentWiseCustomers?AgentID=" + Agen + "&BranchCode=ALL&SchemeCode=" + Scheme;
                    }
                }
                using (HttpContent content = new HttpClient().GetAsync(URL).Result.Content)
                {
                    result = JsonConvert.DeserializeObject<ObservableCollection<DailyCollectionAgentWiseCustomerList>>(content.ReadAsStringAsync().Result);
                }
                CustomerList = new ObservableCollection<DailyCollectionAgentWiseCustomerList>();
                foreach (var item in result.ToList())
                {
                    // CustomerAddress is rebuilt as name plus "[account]". For example, account
                    // 12345 gives "Name[12345]". GetCollectionHistory matches picker text against
                    // this value to recover AccountNoPNTR.
                    CustomerList.Add(new DailyCollectionAgentWiseCustomerList()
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
                        RemittancePeriod = item.RemittancePeriod,
                        RemitPeriodTypePNTR = item.RemitPeriodTypePNTR,
                        DepositPeriod = item.DepositPeriod,
                        DepositPeriodTypePNTR = item.DepositPeriodTypePNTR,
                        SMSAlertFLG = item.SMSAlertFLG,
                        DepositStatus = item.DepositStatus
                    });
                }
                drpCustomer.ItemsSource = CustomerList;
                // Selecting the first customer raises the picker's SelectedIndexChanged event. An
                // empty result leaves the previous selection state as it is.
                if (CustomerList.Count > 0)
                {
                    drpCustomer.SelectedIndex = 0;
                }
                // Returns the raw deserialized list. CustomerList holds the reshaped rows that the
                // picker uses.
                return result;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
