using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Xamarin.Forms;
using Xamarin.Forms.DataGrid;
using Xunit;

namespace RENVATRA.Tests
{
    public class CollectionHistoryTests : AppTest
    {
        /// <summary>
        /// Keeps the third and fourth cell of each data row, which the assertions show hold the
        /// customer with account number and the amount.
        /// </summary>
        static string[][] Rows(Page history, string grid) => Cells(Get<DataGrid>(history, grid)).Select(row => new[] { row[2], row[3] }).ToArray();

        [Fact]
        public void CollectedTabListsTodaysPendingCollections()
        {
            SignIn(AgentPin);
            var history = Menu("Collection History");
            Assert.Equal(new[] { new[] { "ARUN MENON[0101]", "100" }, new[] { "BINDU NAIR[0102]", "50" } }, Rows(history, "dgReport"));
            // The second cell shows the entry date as dd-MM-yy, so today's rows carry today's date
            // in that form.
            Assert.Equal(DateTime.Today.ToString("dd-MM-yy"), Cells(Get<DataGrid>(history, "dgReport"))[0][1]);
            Assert.Equal("Total Collection : 150", Get<Label>(history, "lblReportTitle").Text);

            // Reopening under en-GB, which puts the day first, must give the same total as under
            // the en-US culture that AppTest sets.
            CultureInfo.CurrentCulture = new CultureInfo("en-GB");
            Assert.Equal("Total Collection : 150", Get<Label>(Menu("Collection History"), "lblReportTitle").Text);
        }

        [Fact]
        public void AccountSearchLoadsTheCustomersPendingAndAcceptedListsAndRefreshEmptiesThem()
        {
            SignIn(AgentPin);
            var history = Menu("Collection History");
            // The next line reads the picker at once, so typing the account number must fill it
            // with the name and the full account number in brackets.
            Get<Entry>(history, "txtACCNO").Text = "0101";
            Assert.Equal(new[] { "ARUN MENON[100100101]" }, Get<Picker>(history, "drpCustomer").Items);
            // Both lists load in the background; the test waits for the accepted total, 40, before
            // reading either grid.
            Until(() => Get<Label>(history, "lblReportTitleAccepted").Text == "Total Collection : 40");
            Assert.Equal(new[] { new[] { "ARUN MENON[0101]", "70" }, new[] { "ARUN MENON[0101]", "100" } }, Rows(history, "dgReport"));
            // 170 is the sum of the two pending rows, 70 + 100.
            Assert.Equal("Total Collection : 170", Get<Label>(history, "lblReportTitle").Text);
            Assert.Equal(new[] { new[] { "ARUN MENON[0101]", "40" } }, Rows(history, "dgAccepted"));
            Assert.Equal("Total Collection : 40", Get<Label>(history, "lblReportTitleAccepted").Text);

            Toolbar(history, "Refresh");
            Assert.Empty(Rows(history, "dgReport"));
            Assert.Empty(Rows(history, "dgAccepted"));
            Assert.Equal("Total Collection : 0", Get<Label>(history, "lblReportTitle").Text);

            // This listener takes connections but never answers, so a search sent to it hangs; the
            // tap still has to return within five seconds, which shows the search does not hold up
            // the caller.
            var silent = new TcpListener(IPAddress.Loopback, 0);
            silent.Start();
            Point(history, "http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port + "/RENVATRA/");
            var tapped = Stopwatch.StartNew();
            Tap(Get<ImageButton>(history, "btnSearch"));
            Assert.True(tapped.Elapsed < TimeSpan.FromSeconds(5), "the search waited for the server");
            silent.Stop();
        }

        [Fact]
        public void HistoryTabListsAccountedCollectionsWithinTheMonths()
        {
            SignIn(AgentPin);
            var history = Menu("Collection History");
            // Month items read as Mmm-yyyy for the current year, so this picks April through June
            // of this year.
            Get<Picker>(history, "drpFrom").SelectedIndex = Get<Picker>(history, "drpFrom").Items.IndexOf("Apr-" + DateTime.Today.Year);
            Get<Picker>(history, "drpTo").SelectedIndex = Get<Picker>(history, "drpTo").Items.IndexOf("Jun-" + DateTime.Today.Year);
            Tap(Get<ImageButton>(history, "btnSearchH"));
            // 75 + 25 gives 100; the wait ends once that total shows and throws after ten seconds
            // if it never does.
            Until(() => Get<Label>(history, "lblReportTitleH").Text == "Total Collection : 100");
            Assert.Equal(new[] { new[] { "ARUN MENON[0101]", "75" }, new[] { "BINDU NAIR[0102]", "25" } }, Rows(history, "dgHistory"));
            Assert.Equal("Total Collection : 100", Get<Label>(history, "lblReportTitleH").Text);
        }
    }
}
