/*
 * Loads agent collection records from a web API and lays them out in three data grids of
 * CollectionHistory. Filter values are read back from the pickers by matching the selected text
 * against BranchList, AgentList, SchemeList, CustomerList and MonthList, then put into one
 * vAgentCollectionMasters query string whose status is Pending, Accepted or T. Each reply is
 * reshaped row by row into its own list, PendingCollectionList, AcceptedCollectionList or
 * AccountedCollectionList, sorted by entry day into the matching grid and summed into that grid's
 * total label. Get_TodaysCollections does this for today's date and blocks on the request.
 * GetCollectionHistory awaits the request, adds the customer filter for the Pending and Accepted
 * lists, and runs the month-range history for any other status. The event handlers call
 * GetSchemeList, GetAgentList or GetCustomers, or run the searches, and they swallow any
 * exception.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

using Newtonsoft.Json;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Xamarin.Forms.DataGrid;

using RENVATRA.Models;

namespace RENVATRA.Views
{
    public partial class CollectionHistory : TabbedPage
    {
        /// <summary>
        /// Fetches today's Pending or Accepted records and fills that status's grid and total
        /// label; any other status sends no request and returns null. It waits on each network call
        /// through .Result, so the calling thread is held until the reply arrives. The return value
        /// is the list as deserialized, not the reshaped rows shown in the grid, and any exception,
        /// including an unreadable reply, comes back as null.
        /// </summary>
        public ObservableCollection<AgentCollectionHistory> Get_TodaysCollections(string status)
        {
            // Stays null unless a Pending or Accepted request gets through, so that is what an
            // unknown status returns.
            ObservableCollection<AgentCollectionHistory> _AgentCollectionHistoryList = null;
            try
            {
                String API_URL = "";

                int AgentID = 0;
               
                // Picker text is matched back to a code by branch name; with no selection or no
                // match the filter stays ALL, and if several branches share the name the last one
                // in BranchList wins.
                String BranchCode = "ALL"; if (drpBranch.SelectedIndex != -1) { foreach (BranchMaster _BranchMaster in BranchList.Where(w => w.branName == drpBranch.Items[drpBranch.SelectedIndex])) { BranchCode = _BranchMaster.branCode; } }
                // AgentID keeps 0 when no agent is picked or the text matches no entry; matching
                // is by first name only, so agents sharing a first name resolve to the last one in
                // AgentList.
                if (drpAgent.SelectedIndex != -1) { foreach (AgentMaster _AgentMaster in AgentList.Where(w => w.agenFirstName == drpAgent.Items[drpAgent.SelectedIndex])) { AgentID = _AgentMaster.agenCode; } }
                // Same rule for the scheme: ALL unless the picked name is found, with the last
                // match winning.
                String SchemeCode = "ALL"; if (drpScheme.SelectedIndex != -1) { foreach (SchemeMaster _scheme in SchemeList.Where(w => w.scheName == drpScheme.Items[drpScheme.SelectedIndex])) { SchemeCode = _scheme.scheCode; } }
                // Today's query never filters by customer and always sends 0 as the account
                // number; GetCollectionHistory takes it from drpCustomer instead.
                String AccNo = "0";
                // Both ends of the range are today, written as "14-Dec-2026" whatever the device
                // culture, the form the month range below uses too.
                string fromDate = DateTime.Today.Date.ToString("dd-MMM-yyyy", CultureInfo.InvariantCulture); string toDate = DateTime.Today.Date.ToString("dd-MMM-yyyy", CultureInfo.InvariantCulture);

                string UserType = Preferences.Get("UserType", String.Empty);
                if (status == "Pending")
                {
                    // Contains is case-sensitive, so only a saved type holding upper-case AGENT
                    // sends the picked branch; any other user, including one with no saved type,
                    // gets BranchCode=ALL whatever drpBranch shows.
                    if (UserType.Contains("AGENT"))
                    {
                        API_URL = API_DOMAIN + "api/vAgentCollectionMasters?AgentID=" + AgentID + "&BranchCode=" + BranchCode + "&SchemeCode=" + SchemeCode + "&AccNo=" + AccNo + "&status=Pending&dtFrom=" + fromDate + "&dtTo=" + toDate;
                    }
                    else
                    {
                        API_URL = API_DOMAIN + "api/vAgentCollectionMasters?AgentID=" + AgentID + "&BranchCode=ALL&SchemeCode=" + SchemeCode + "&AccNo=" + AccNo + "&status=Pending&dtFrom=" + fromDate + "&dtTo=" + toDate;
                    }

                    HttpClient _client = new HttpClient();

                    // The HTTP status is not checked: whatever body comes back is parsed, and a
                    // body that is not a list of records makes DeserializeObject throw, which the
                    // catch turns into null. A literal null reply deserializes to null and then
                    // fails at ToList, with the same result.
                    using (HttpContent _content = _client.GetAsync(API_URL).Result.Content)
                    {
                        _AgentCollectionHistoryList = JsonConvert.DeserializeObject<ObservableCollection<AgentCollectionHistory>>(_content.ReadAsStringAsync().Result);
                    }
                    // These locals start fresh on each call, so the total and the row numbers
                    // cover only this reply.
                    string CustNo = "";string DateText="";decimal Total = 0; int i = 0;
                    PendingCollectionList = new ObservableCollection<AgentCollectionHistory>();
                    foreach (var _AgentCollection in _AgentCollectionHistoryList.ToList())
                    {
                        
                        // Keeps the last four characters of the account number, so an account
                        // ending in 3456 shows its name as name[3456]. An account number shorter
                        // than four characters makes Substring throw, and the whole call returns
                        // null.
                        CustNo = _AgentCollection.patmAccountNo.Substring((_AgentCollection.patmAccountNo.Length - 4), 4);
                        // The entry date is shown as a "dd-MM-yy" string, and each row keeps it
                        // without the time of day, so the grid sort groups rows by day.
                        DateText = _AgentCollection.EntryDate.ToString("dd-MM-yy");
                        Total = Total + _AgentCollection.patmRemittanceAmount;
                        // i counts rows in the order the server sent them and is stored as text in
                        // patmRemark2 before sorting. After the sort by day the numbers still rise
                        // within each day, but they need not run 1, 2, 3 down the grid.
                        i = i + 1;
                        PendingCollectionList.Add(new AgentCollectionHistory
                        {
                            patmPalmTechNo = _AgentCollection.patmPalmTechNo.Substring((_AgentCollection.patmPalmTechNo.Length - 4), 4),
                            patmBranchPNTR = _AgentCollection.patmBranchPNTR,
                            patmSchemePNTR = _AgentCollection.patmSchemePNTR,
                            patmCustomerNoPNTR = _AgentCollection.patmCustomerNoPNTR,
                            custNo = _AgentCollection.custNo,
                            custFirstName = _AgentCollection.custFirstName + "[" + CustNo + "]",
                            patmAgentPNTR = _AgentCollection.patmAgentPNTR,
                            patmAccountNo = _AgentCollection.patmAccountNo,
                            patmValueDate = _AgentCollection.patmValueDate,
                            patmDueDate = _AgentCollection.patmDueDate,
                            patmRemittanceAmount = _AgentCollection.patmRemittanceAmount,
                            patmBalance = _AgentCollection.patmBalance,
                            patmRemark1 = DateText,
                            patmRemark2 = i.ToString(),
                            patmStatus = _AgentCollection.patmStatus,
                            EntryDate = _AgentCollection.EntryDate.Date
                        });
                    }
                    // OrderBy is a stable sort, so rows of the same day keep server order. The
                    // grid gets the sorted sequence rather than the ObservableCollection itself,
                    // so later changes to PendingCollectionList are not signalled to it; each call
                    // builds a fresh list and reassigns the source.
                    dgReport.ItemsSource = PendingCollectionList.OrderBy(x => x.EntryDate);
                    // The decimal total prints with the current culture; amounts of 500 and 1000
                    // give "Total Collection : 1500".
                    this.lblReportTitle.Text = "Total Collection : " + Total;
                }
                else if (status == "Accepted")
                {
                    // Mirrors the Pending branch except for status=Accepted and its targets,
                    // dgAccepted and lblReportTitleAccepted.
                    if (UserType.Contains("AGENT"))
                    {
                        API_URL = API_DOMAIN + "api/vAgentCollectionMasters?AgentID=" + AgentID + "&BranchCode=" + BranchCode + "&SchemeCode=" + SchemeCode + "&AccNo=" + AccNo + "&status=Accepted&dtFrom=" + fromDate + "&dtTo=" + toDate;
                    }
                    else
                    {
                        API_URL = API_DOMAIN + "api/vAgentCollectionMasters?AgentID=" + AgentID + "&BranchCode=ALL&SchemeCode=" + SchemeCode + "&AccNo=" + AccNo + "&status=Accepted&dtFrom=" + fromDate + "&dtTo=" + toDate;
                    }

                    HttpClient _client = new HttpClient();

                    using (HttpContent _content = _client.GetAsync(API_URL).Result.Content)
                    {
                        _AgentCollectionHistoryList = JsonConvert.DeserializeObject<ObservableCollection<AgentCollectionHistory>>(_content.ReadAsStringAsync().Result);
                    }
                    string CustNo = ""; string DateText = ""; decimal Total = 0; int i = 0;
                    AcceptedCollectionList = new ObservableCollection<AgentCollectionHistory>();
                    foreach (var _AgentCollection in _AgentCollectionHistoryList.ToList())
                    {
                        CustNo = _AgentCollection.patmAccountNo.Substring((_AgentCollection.patmAccountNo.Length - 4), 4);
                        DateText = _AgentCollection.EntryDate.ToString("dd-MM-yy");
                        Total = Total + _AgentCollection.patmRemittanceAmount;
                        i = i + 1;
                        AcceptedCollectionList.Add(new AgentCollectionHistory
                        {
                            patmPalmTechNo = _AgentCollection.patmPalmTechNo.Substring((_AgentCollection.patmPalmTechNo.Length - 4), 4),
                            patmBranchPNTR = _AgentCollection.patmBranchPNTR,
                            patmSchemePNTR = _AgentCollection.patmSchemePNTR,
                            patmCustomerNoPNTR = _AgentCollection.patmCustomerNoPNTR,
                            custNo = _AgentCollection.custNo,
                            custFirstName = _AgentCollection.custFirstName + "[" + CustNo + "]",
                            patmAgentPNTR = _AgentCollection.patmAgentPNTR,
                            patmAccountNo = _AgentCollection.patmAccountNo,
                            patmValueDate = _AgentCollection.patmValueDate,
                            patmDueDate = _AgentCollection.patmDueDate,
                            patmRemittanceAmount = _AgentCollection.patmRemittanceAmount,
                            patmBalance = _AgentCollection.patmBalance,
                            patmRemark1 = DateText,
                            patmRemark2 = i.ToString(),
                            patmStatus = _AgentCollection.patmStatus,
                            EntryDate = _AgentCollection.EntryDate.Date
                        });
                    }
                    dgAccepted.ItemsSource = AcceptedCollectionList.OrderBy(x => x.EntryDate);
                    this.lblReportTitleAccepted.Text = "Total Collection : " + Total;
                }
                // Callers get the untrimmed account numbers and patmPalmTechNo values, not the
                // shortened text placed in the grid rows.
                return _AgentCollectionHistoryList;
            }
            catch (Exception)
            {
                // A failure partway through the loop leaves the grid on its previous source,
                // because ItemsSource is set only after the loop, but the list field may already
                // hold a part-built list.
                return null;
            }
        }

        /// <summary>
        /// Async counterpart used by the search buttons and the customer picker. Pending and
        /// Accepted requests send no date range and add the picked customer's account; any other
        /// status, such as the Accounted that the history button passes, runs the month-range query
        /// with status=T into dgHistory. Returns the deserialized reply, or null on any exception.
        /// </summary>
        public async Task<ObservableCollection<AgentCollectionHistory>> GetCollectionHistory(string status)
        {
            ObservableCollection<AgentCollectionHistory> _AgentCollectionHistoryList = null;
            try
            {
                String API_URL = "";

                int AgentID = 0;
               
                String BranchCode = "ALL"; if (drpBranch.SelectedIndex != -1) { foreach (BranchMaster _BranchMaster in BranchList.Where(w => w.branName == drpBranch.Items[drpBranch.SelectedIndex])) { BranchCode = _BranchMaster.branCode; } }
                if (drpAgent.SelectedIndex != -1) { foreach (AgentMaster _AgentMaster in AgentList.Where(w => w.agenFirstName == drpAgent.Items[drpAgent.SelectedIndex])) { AgentID = _AgentMaster.agenCode; } }
                String SchemeCode = "ALL"; if (drpScheme.SelectedIndex != -1) { foreach (SchemeMaster _scheme in SchemeList.Where(w => w.scheName == drpScheme.Items[drpScheme.SelectedIndex])) { SchemeCode = _scheme.scheCode; } }
                // The customer is matched by CustomerAddress, the text the picker lists, and the
                // AccountNoPNTR of the last match becomes AccNo; with nothing picked or no match
                // AccNo stays 0.
                String AccNo = "0"; if (drpCustomer.SelectedIndex != -1) { foreach (DailyCollectionAgentWiseCustomerList _CustomerList in CustomerList.Where(w => w.CustomerAddress == drpCustomer.Items[drpCustomer.SelectedIndex])) { AccNo = _CustomerList.AccountNoPNTR; } }

                string UserType = Preferences.Get("UserType", String.Empty);
                if (status == "Pending")
                {
                    if (UserType.Contains("AGENT"))
                    {
                        API_URL = API_DOMAIN + "api/vAgentCollectionMasters?AgentID=" + AgentID + "&BranchCode=" + BranchCode + "&SchemeCode=" + SchemeCode + "&AccNo=" + AccNo + "&status=Pending";
                    }
                    else
                    {
                        API_URL = API_DOMAIN + "api/vAgentCollectionMasters?AgentID=" + AgentID + "&BranchCode=ALL&SchemeCode=" + SchemeCode + "&AccNo=" + AccNo + "&status=Pending";
                    }

                    HttpClient _client = new HttpClient();

                    // Awaited rather than waited on, so the caller's thread is not held while the
                    // request runs.
                    using (HttpContent _content = (await _client.GetAsync(API_URL)).Content)
                    {
                        _AgentCollectionHistoryList = JsonConvert.DeserializeObject<ObservableCollection<AgentCollectionHistory>>(await _content.ReadAsStringAsync());
                    }
                    string CustNo=""; string DateText="";decimal Total = 0; 
                    PendingCollectionList = new ObservableCollection<AgentCollectionHistory>();
                    int i = 0;
                    // Rows are built the same way as in Get_TodaysCollections: last four
                    // characters of the account and of patmPalmTechNo, the day as dd-MM-yy text, a
                    // running number in patmRemark2 and a running total.
                    foreach (var _AgentCollection in _AgentCollectionHistoryList.ToList())
                    {
                        
                        CustNo = _AgentCollection.patmAccountNo.Substring((_AgentCollection.patmAccountNo.Length - 4), 4);
                        DateText = _AgentCollection.EntryDate.ToString("dd-MM-yy");
                        Total = Total + _AgentCollection.patmRemittanceAmount;
                        i = i + 1;
                        PendingCollectionList.Add(new AgentCollectionHistory
                        {
                            patmPalmTechNo = _AgentCollection.patmPalmTechNo.Substring((_AgentCollection.patmPalmTechNo.Length - 4), 4),
                            patmBranchPNTR = _AgentCollection.patmBranchPNTR,
                            patmSchemePNTR = _AgentCollection.patmSchemePNTR,
                            patmCustomerNoPNTR = _AgentCollection.patmCustomerNoPNTR,
                            custNo = _AgentCollection.custNo,
                            custFirstName = _AgentCollection.custFirstName + "[" + CustNo + "]",
                            patmAgentPNTR = _AgentCollection.patmAgentPNTR,
                            patmAccountNo = _AgentCollection.patmAccountNo,
                            patmValueDate = _AgentCollection.patmValueDate,
                            patmDueDate = _AgentCollection.patmDueDate,
                            patmRemittanceAmount = _AgentCollection.patmRemittanceAmount,
                            patmBalance = _AgentCollection.patmBalance,
                            patmRemark1 = DateText,
                            patmRemark2 = i.ToString(),
                            patmStatus = _AgentCollection.patmStatus,
                            EntryDate = _AgentCollection.EntryDate.Date
                        });
                    }
                    dgReport.ItemsSource = PendingCollectionList.OrderBy(x => x.EntryDate);
                    this.lblReportTitle.Text = "Total Collection : " + Total;
                }
                else if (status == "Accepted")
                {
                    if (UserType.Contains("AGENT"))
                    {
                        API_URL = API_DOMAIN + "api/vAgentCollectionMasters?AgentID=" + AgentID + "&BranchCode=" + BranchCode + "&SchemeCode=" + SchemeCode + "&AccNo=" + AccNo + "&status=Accepted";
                    }
                    else
                    {
                        API_URL = API_DOMAIN + "api/vAgentCollectionMasters?AgentID=" + AgentID + "&BranchCode=ALL&SchemeCode=" + SchemeCode + "&AccNo=" + AccNo + "&status=Accepted";
                    }

                    HttpClient _client = new HttpClient();

                    using (HttpContent _content = (await _client.GetAsync(API_URL)).Content)
                    {
                        _AgentCollectionHistoryList = JsonConvert.DeserializeObject<ObservableCollection<AgentCollectionHistory>>(await _content.ReadAsStringAsync());
                    }
                    string CustNo = ""; string DateText = "";  decimal Total = 0;int i = 0;
                    AcceptedCollectionList = new ObservableCollection<AgentCollectionHistory>();
                    // Same reshaping as the Pending branch, feeding dgAccepted and
                    // lblReportTitleAccepted.
                    foreach (var _AgentCollection in _AgentCollectionHistoryList.ToList())
                    {
                        CustNo = _AgentCollection.patmAccountNo.Substring((_AgentCollection.patmAccountNo.Length - 4), 4);
                        DateText = _AgentCollection.EntryDate.ToString("dd-MM-yy");
                        Total = Total + _AgentCollection.patmRemittanceAmount;
                        i = i + 1;
                        AcceptedCollectionList.Add(new AgentCollectionHistory
                        {
                            patmPalmTechNo = _AgentCollection.patmPalmTechNo.Substring((_AgentCollection.patmPalmTechNo.Length - 4), 4),
                            patmBranchPNTR = _AgentCollection.patmBranchPNTR,
                            patmSchemePNTR = _AgentCollection.patmSchemePNTR,
                            patmCustomerNoPNTR = _AgentCollection.patmCustomerNoPNTR,
                            custNo = _AgentCollection.custNo,
                            custFirstName = _AgentCollection.custFirstName + "[" + CustNo + "]",
                            patmAgentPNTR = _AgentCollection.patmAgentPNTR,
                            patmAccountNo = _AgentCollection.patmAccountNo,
                            patmValueDate = _AgentCollection.patmValueDate,
                            patmDueDate = _AgentCollection.patmDueDate,
                            patmRemittanceAmount = _AgentCollection.patmRemittanceAmount,
                            patmBalance = _AgentCollection.patmBalance,
                            patmRemark1 = DateText,
                            patmRemark2 = i.ToString(),
                            patmStatus = _AgentCollection.patmStatus,
                            EntryDate = _AgentCollection.EntryDate.Date
                        });
                    }
                    dgAccepted.ItemsSource = AcceptedCollectionList.OrderBy(x => x.EntryDate);
                    this.lblReportTitleAccepted.Text = "Total Collection : " + Total;
                }
                else
                {
                    // The history pickers override the agent and scheme only when they hold a
                    // selection that matches; otherwise the AgentID and SchemeCode already read
                    // from drpAgent and drpScheme are sent. The branch still comes from drpBranch.
                    if (drpAgentH.SelectedIndex != -1) { foreach (AgentMaster _AgentMaster in AgentList.Where(w => w.agenFirstName == drpAgentH.Items[drpAgentH.SelectedIndex])) { AgentID = _AgentMaster.agenCode; } }
                    if (drpSchemeH.SelectedIndex != -1) { foreach (SchemeMaster _scheme in SchemeList.Where(w => w.scheName == drpSchemeH.Items[drpSchemeH.SelectedIndex])) { SchemeCode = _scheme.scheCode; } }
                    // History is not filtered by customer, so any account picked in drpCustomer is
                    // set back to 0 here.
                    AccNo = "0";
                    string FromMonth = ""; string ToMonth = "";
                    // The range starts on day 1 of the picked month by prefixing "01-" to its
                    // MonthName. With no month picked FromMonth stays empty and dtFrom= is sent
                    // with no value.
                    if (drpFrom.SelectedIndex != -1) { foreach (MonthOfTrans _MonthOfTrans in MonthList.Where(w => w.MonthName == drpFrom.Items[drpFrom.SelectedIndex])) { FromMonth = "01-"+ _MonthOfTrans.MonthName; } }
                    // The range ends on the last day of the picked month: when GetMonthLastDay
                    // returns 30 the text is "30-" followed by MonthName. The month is found by
                    // MonthName, but the day count comes from its MonthOf field.
                    if (drpTo.SelectedIndex != -1) { foreach (MonthOfTrans _MonthOfTrans in MonthList.Where(w => w.MonthName == drpTo.Items[drpTo.SelectedIndex])) { ToMonth = GetMonthLastDay(_MonthOfTrans.MonthOf) + "-" + _MonthOfTrans.MonthName; } }

                    if (UserType.Contains("AGENT"))
                    {
                        API_URL = API_DOMAIN + "api/vAgentCollectionMasters?AgentID=" + AgentID + "&BranchCode=" + BranchCode + "&SchemeCode=" + SchemeCode + "&AccNo=" + AccNo + "&status=T&dtFrom=" + FromMonth + "&dtTo=" + ToMonth;
                    }
                    else
                    {
                        API_URL = API_DOMAIN + "api/vAgentCollectionMasters?AgentID=" + AgentID + "&BranchCode=ALL&SchemeCode=" + SchemeCode + "&AccNo=" + AccNo + "&status=T&dtFrom=" + FromMonth + "&dtTo=" + ToMonth;
                    }
                    HttpClient _client = new HttpClient();

                    using (HttpContent _content = (await _client.GetAsync(API_URL)).Content)
                    {
                        _AgentCollectionHistoryList = JsonConvert.DeserializeObject<ObservableCollection<AgentCollectionHistory>>(await _content.ReadAsStringAsync());
                    }
                    string CustNo = ""; string DateText = ""; decimal Total = 0;
                    AccountedCollectionList = new ObservableCollection<AgentCollectionHistory>();
                    int i = 0;
                    // Reshaped like the other two lists, then sorted into dgHistory with its total
                    // in lblReportTitleH.
                    foreach (var _AgentCollection in _AgentCollectionHistoryList.ToList())
                    {
                        CustNo = _AgentCollection.patmAccountNo.Substring((_AgentCollection.patmAccountNo.Length - 4), 4);
                        DateText = _AgentCollection.EntryDate.ToString("dd-MM-yy");
                        Total = Total + _AgentCollection.patmRemittanceAmount;
                        i = i + 1;
                        AccountedCollectionList.Add(new AgentCollectionHistory
                        {
                            patmPalmTechNo = _AgentCollection.patmPalmTechNo.Substring((_AgentCollection.patmPalmTechNo.Length - 4), 4),
                            patmBranchPNTR = _AgentCollection.patmBranchPNTR,
                            patmSchemePNTR = _AgentCollection.patmSchemePNTR,
                            patmCustomerNoPNTR = _AgentCollection.patmCustomerNoPNTR,
                            custNo = _AgentCollection.custNo,
                            custFirstName = _AgentCollection.custFirstName + "[" + CustNo + "]",
                            patmAgentPNTR = _AgentCollection.patmAgentPNTR,
                            patmAccountNo = _AgentCollection.patmAccountNo,
                            patmValueDate = _AgentCollection.patmValueDate,
                            patmDueDate = _AgentCollection.patmDueDate,
                            patmRemittanceAmount = _AgentCollection.patmRemittanceAmount,
                            patmBalance = _AgentCollection.patmBalance,
                            patmRemark1 = DateText,
                            patmRemark2 = i.ToString(),
                            patmStatus = _AgentCollection.patmStatus,
                            EntryDate = _AgentCollection.EntryDate.Date
                        });
                    }
                    dgHistory.ItemsSource = AccountedCollectionList.OrderBy(x => x.EntryDate);
                    this.lblReportTitleH.Text = "Total Collection : " + Total;

                }
                // Unlike Get_TodaysCollections, every status reaches a request here, because
                // anything other than Pending or Accepted takes the history branch.
                return _AgentCollectionHistoryList;
            }
            catch (Exception)
            {
                return null;
            }
        }


        /// <summary>
        /// A branch change calls GetSchemeList; an exception from it is swallowed with no message.
        /// </summary>
        void DrpBranch_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                GetSchemeList();
            }
            catch { }
        }
        /// <summary>
        /// Picking an agent only moves focus to the account number box; no request is sent.
        /// </summary>
        void DrpAgent_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                txtACCNO.Focus();
            }
            catch { }
        }
        /// <summary>
        /// A scheme change calls GetAgentList, with any exception swallowed.
        /// </summary>
        void DrpScheme_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                GetAgentList();
            }
            catch { }
        }
        /// <summary>
        /// Picking a customer refreshes both of today's tabs. Each call awaits its own request
        /// in turn.
        /// </summary>
        async void DrpCustomer_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                await GetCollectionHistory("Pending");
                await GetCollectionHistory("Accepted");
            }
            catch { }
        }
        /// <summary>
        /// Calls GetCustomers directly, without the length check that TxtACCNO_TextChanged applies.
        /// </summary>
        void ImageButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                GetCustomers();
            }
            catch { }
        }
        /// <summary>
        /// GetCollectionHistory catches its own failures and returns null, so the Accepted request
        /// still runs when the Pending one fails.
        /// </summary>
        async void BtnSearch_Clicked(object sender, EventArgs e)
        {
            try
            {
                await GetCollectionHistory("Pending"); await GetCollectionHistory("Accepted");
            }
            catch { }
        }
        /// <summary>
        /// Accounted matches neither Pending nor Accepted, so GetCollectionHistory takes its
        /// month-range branch.
        /// </summary>
        async void BtnSearchH_Clicked(object sender, EventArgs e)
        {
            try
            {
                await GetCollectionHistory("Accounted");
            }
            catch { }
        }
        /// <summary>
        /// The month and history pickers are read only when BtnSearchH_Clicked runs the query.
        /// </summary>
        void DrpFrom_SelectedIndexChanged(object sender, EventArgs e)
        {

        }
       void DrpTo_SelectedIndexChanged(object sender, EventArgs e)
        {

        }
        void DrpSchemeH_SelectedIndexChanged(object sender, EventArgs e)
        {

        }
        void DrpAgentH_SelectedIndexChanged(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// A null Text throws on Length, and the catch below swallows it.
        /// </summary>
        void TxtACCNO_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // GetCustomers runs only while the box holds 4 to 6 characters: typing "1234"
                // calls it, while "123" or "1234567" does not, and each keystroke inside that
                // window calls it again.
                if (txtACCNO.Text.Length > 3 && txtACCNO.Text.Length < 7)
                {
                    GetCustomers();
                }
            }
            catch { }
        }
    }
}
