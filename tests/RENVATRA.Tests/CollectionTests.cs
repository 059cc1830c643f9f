/*
 * Drives the collection page after an agent sign-in. It checks the preset pickers, enters an
 * account number and an amount, then taps save and checks both the alert text and what the server
 * lists as pending. Pending queries the API directly rather than reading the page, so each save is
 * checked against stored data. The failure test points the page at NoServer to check that a failed
 * save reports an error, re-enables the button and adds no record.
 */
using System;
using System.Net.Http;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xunit;

namespace RENVATRA.Tests
{
    public class CollectionTests : AppTest
    {
        /// <summary>
        /// Blocks on .Result for a synchronous GET with AgentID=0, covering every branch and
        /// scheme, and filters the pending collections only by account number. A new HttpClient is
        /// created for each call.
        /// </summary>
        static Models.AgentCollectionHistory[] Pending(string accountNo) => JsonConvert.DeserializeObject<Models.AgentCollectionHistory[]>(new HttpClient().GetStringAsync(
            App.API_DOMAIN + "api/vAgentCollectionMasters?AgentID=0&BranchCode=ALL&SchemeCode=ALL&status=Pending&AccNo=" + accountNo).Result);

        [Fact]
        public void AgentFindsACustomerAndCollectsCash()
        {
            SignIn(AgentPin);
            var page = Shown;
            Assert.Equal("DAILY DEPOSIT[DD01]", Get<Picker>(page, "drpScheme").Items[Get<Picker>(page, "drpScheme").SelectedIndex]);
            Assert.Equal("RAVI", Get<Picker>(page, "drpAgent").Items[Get<Picker>(page, "drpAgent").SelectedIndex]);
            Assert.Equal(new[] { "DD", "RD", "SB" }, Get<Picker>(page, "drpType").Items);
            Assert.Equal("Collection Date :" + DateTime.Now.ToString("dd-MMM-yyyy"), Get<Label>(page, "lblDate").Text);

            // The assertion expects the short number typed here to become the full account number,
            // with that account's outstanding amount loaded.
            Get<Entry>(page, "txtACCNO").Text = "0102";
            Assert.Equal("100100102", Get<Entry>(page, "txtACCNO").Text);
            Assert.Equal("Outstanding Amount : 1200", Get<Entry>(page, "txtOSAmount").Text);
            Get<Entry>(page, "txtAmount").Text = "150";
            // Total is outstanding plus the entered amount: 1200 + 150 gives 1350.
            Assert.Equal("Total Amount : 1350", Get<Entry>(page, "txtTotal").Text);

            Assert.Equal("Cash Collected Successfully..", Alert(() => Tap(Get<Button>(page, "btnSave"))));
            var saved = Assert.Single(Pending("100100102"), c => c.patmRemittanceAmount == 150);
            // The stored record must also carry the expected branch, scheme and agent pointers and
            // the expected patmPalmTechNo value, not just the amount.
            Assert.Equal(("1001", "DD01", 11, "A11100111DD010008"), (saved.patmBranchPNTR, saved.patmSchemePNTR, saved.patmAgentPNTR, saved.patmPalmTechNo));
            // The form is cleared after the alert, so the test polls until the customer picker is
            // deselected before it checks the emptied entries.
            Until(() => Get<Picker>(page, "drpCustomer").SelectedIndex == -1);
            Assert.Equal(("", ""), (Get<Entry>(page, "txtACCNO").Text, Get<Entry>(page, "txtAmount").Text));
        }

        [Fact]
        public void CollectCashWithoutCustomerOrAmountAlertsAndStoresNothing()
        {
            SignIn(AgentPin);
            var page = Shown;
            Assert.Equal("Customer Not Selected..", Alert(() => Tap(Get<Button>(page, "btnSave"))));

            Get<Entry>(page, "txtACCNO").Text = "0102";
            // An empty amount and a zero amount must both be refused with the same alert.
            foreach (var amount in new[] { "", "0" })
            {
                Get<Entry>(page, "txtAmount").Text = amount;
                Assert.Equal("Collection Amount Always Greather than Zero..", Alert(() => Tap(Get<Button>(page, "btnSave"))));
            }
            Get<Entry>(page, "txtAmount").Text = "150";
            Point(page, NoServer);
            Assert.StartsWith("Server Busy", Alert(() => Tap(Get<Button>(page, "btnSave"))));
            // The button must come back enabled after the failed call. Exactly one pending record
            // for the account remaining shows that the failed save stored nothing.
            Until(() => Get<Button>(page, "btnSave").IsEnabled);
            Assert.Single(Pending("100100102"));
        }

        [Fact]
        public void SearchByNameOrMobileFillsTheCustomersAndRefreshResets()
        {
            SignIn(AgentPin);
            var page = Shown;
            var search = Assert.Single(All<ImageButton>(page));
            foreach (var (by, text, found) in new[] { (1, "bindu", "BINDU NAIR"), (0, "9446000103", "CHACKO VARGHESE") })
            {
                Get<Picker>(page, "drpSearchBy").SelectedIndex = by;
                Get<Entry>(page, "txtSearch").Text = text;
                Tap(search);
                Assert.Equal(new[] { found }, Get<Picker>(page, "drpCustomer").Items);
            }
            Get<Picker>(page, "drpSearchBy").SelectedIndex = 1;
            Get<Entry>(page, "txtSearch").Text = "arun";
            Tap(search);
            // A name search can match several accounts, here two with the same name. The first
            // account's number and outstanding amount are the ones loaded.
            Assert.Equal(new[] { "ARUN MENON", "ARUN MENON" }, Get<Picker>(page, "drpCustomer").Items);
            Assert.Equal(("100100101", "Outstanding Amount : 2500"), (Get<Entry>(page, "txtACCNO").Text, Get<Entry>(page, "txtOSAmount").Text));
            Get<Entry>(page, "txtAmount").Text = "20";
            // 2500 outstanding plus 20 entered gives a total of 2520.
            Assert.Equal("Total Amount : 2520", Get<Entry>(page, "txtTotal").Text);
            Assert.Equal("Cash Collected Successfully..", Alert(() => Tap(Get<Button>(page, "btnSave"))));
            Assert.Single(Pending("100100101"), c => c.patmRemittanceAmount == 20);

            Get<Entry>(page, "txtAmount").Text = "20";
            // An amount is typed first, so Refresh is shown to discard unsaved input as well as
            // the found customers.
            Toolbar(page, "Refresh");
            Assert.Equal(("", "Total Amount : 0", "Outstanding Amount : 0"), (Get<Entry>(page, "txtAmount").Text, Get<Entry>(page, "txtTotal").Text, Get<Entry>(page, "txtOSAmount").Text));
            Assert.Empty(Get<Picker>(page, "drpCustomer").Items);
        }
    }
}
