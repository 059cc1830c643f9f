/*
 * Checks the three report pages, each with a DataGrid named dgReport, by comparing its cell text
 * row by row. Branches needs no sign-in. Schemes and Customers change their title and rows with
 * the signed-in user's role.
 */
using Xamarin.Forms;
using Xamarin.Forms.DataGrid;
using Xunit;

namespace RENVATRA.Tests
{
    public class ListTests : AppTest
    {
        [Fact]
        public void BranchesListsEveryBranchWithItsAddress()
        {
            // Each row holds the branch code, name and address, in that order.
            Assert.Equal(new[] { new[] { "1001", "MAIN BRANCH", "12 Market Road,Kottayam" }, new[] { "1002", "HEAD OFFICE", "1 Bank Street,Ernakulam" } },
                Cells(Get<DataGrid>(Menu("Branches"), "dgReport")));
        }

        [Fact]
        public void SchemesListsTheAgentsSchemeOrEverySchemeForTheOffice()
        {
            SignIn(AgentPin);
            var schemes = Menu("Schemes");
            Assert.Equal("List Of Schemes for Agent : RAVI KUMAR", Get<Label>(schemes, "lblReportTitle").Text);
            // An agent sees a single scheme row.
            Assert.Equal(new[] { new[] { "DD01", "DAILY DEPOSIT", "1001" } }, Cells(Get<DataGrid>(schemes, "dgReport")));

            SignIn(OfficePin);
            // Signed in with OfficePin, the same page lists four schemes instead of one.
            Assert.Equal(4, Cells(Get<DataGrid>(Menu("Schemes"), "dgReport")).Length);
        }

        [Fact]
        public void CustomersListsThePickedAgentsCustomersInTheScheme()
        {
            SignIn(AgentPin);
            var customers = Menu("Customers");
            Assert.Equal("List Of Customers for Agent : RAVI KUMAR", Get<Label>(customers, "lblReportTitle").Text);
            Get<Picker>(customers, "drpScheme").SelectedIndex = 0;
            Get<Picker>(customers, "drpAgent").SelectedIndex = 0;
            // Each row holds the account number, name and scheme, and two accounts may share a
            // name.
            Assert.Equal(new[] { new[] { "100100101", "ARUN MENON", "DD01" }, new[] { "100100102", "BINDU NAIR", "DD01" }, new[] { "100100203", "CHACKO VARGHESE", "DD01" },
                new[] { "100100204", "ARUN MENON", "DD01" } }, Cells(Get<DataGrid>(customers, "dgReport")));
            // With the server unreachable, clearing the agent pick must leave the grid empty
            // rather than keep the earlier rows.
            Point(customers, NoServer);
            Get<Picker>(customers, "drpAgent").SelectedIndex = -1;
            Assert.Empty(Cells(Get<DataGrid>(customers, "dgReport")));

            SignIn(OfficePin);
            customers = Menu("Customers");
            Assert.Equal("List Of Customers", Get<Label>(customers, "lblReportTitle").Text);
            Get<Picker>(customers, "drpScheme").SelectedIndex = 0;
            Get<Picker>(customers, "drpAgent").SelectedIndex = 0;
            // Only the name column of each row is compared.
            Assert.Equal(new[] { "HARI SANKAR", "INDU MOHAN" }, System.Array.ConvertAll(Cells(Get<DataGrid>(customers, "dgReport")), row => row[1]));
        }
    }
}
