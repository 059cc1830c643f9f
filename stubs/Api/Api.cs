// Stand-in for the cooperative's REST API, which can't be had here: a minimal API serving
// /RENVATRA/api/... from data.json (or the file it is given), kept in memory. GETs filter the
// data, POSTs change it. JSON names are the app's model property names; "ALL", "0" and an empty
// value mean no filter on that field.
using System.Globalization;
using System.Text.Json.Nodes;

public static class Api
{
    public static void Main(string[] args) => Create(Path.Combine(AppContext.BaseDirectory, "data.json"), args).Run();

    public static WebApplication Create(string dataFile, params string[] args)
    {
        var app = WebApplication.CreateBuilder(args).Build();
        var data = JsonNode.Parse(File.ReadAllText(dataFile))!.AsObject();
        JsonArray Table(string name) => data[name]!.AsArray();
        var api = app.MapGroup("/RENVATRA/api");

        api.MapGet("Registrations", (HttpRequest r) =>
            Table("Registrations").Where(o => Text(o, "Password") == Query(r, "Password") && (Query(r, "UserName") == "NIL" || Text(o, "UserName") == Query(r, "UserName"))));

        api.MapPost("Registrations", async (HttpRequest r) =>
        {
            var form = await r.ReadFormAsync();
            var registration = Table("Registrations").FirstOrDefault(o => Text(o, "RegID") == Query(r, "RegID") && Text(o, "Password") == form["Password"]);
            if (registration == null)
            {
                return Results.BadRequest();
            }
            registration["Password"] = form["NewPassword"].ToString();
            return Results.Ok();
        });

        api.MapGet("BranchMasters", (HttpRequest r) => Table("BranchMasters").Where(o => Match(o, "branCode", Query(r, "BranchCode"))));

        api.MapGet("SchemeMasters", (HttpRequest r) =>
        {
            var agent = AgentOf(Query(r, "RegID"));
            return Table("SchemeMasters").Where(o => Match(o, "BranchPNTR", Query(r, "BranchCode"))
                && (Query(r, "SchemeType") != "AGENTS" || Text(o, "scheType") == "AGENTS")
                && (agent == null || Text(o, "scheCode") == Text(agent, "agenSchemePNTR")));
        });

        api.MapGet("AgentMasters", (HttpRequest r) =>
        {
            if (!r.Query.ContainsKey("AgentID"))
            {
                return Table("AgentMasters").Where(o => Match(o, "agenBranchPNTR", Query(r, "BranchCode")));
            }
            var agent = Query(r, "AgentID") is "" or "0" ? AgentOf(Query(r, "RegID")) : Table("AgentMasters").FirstOrDefault(o => Text(o, "agenCode") == Query(r, "AgentID"));
            return agent == null ? Enumerable.Empty<JsonNode?>() : new[] { agent };
        });

        api.MapGet("DailyCollectionAgentWiseCustomers", (HttpRequest r) =>
        {
            string field = Query(r, "FilterBy") switch { "AccName" => "CustomerName", "MobileNo" => "MobileNo", _ => "AccountNoPNTR" };
            string text = r.Query.ContainsKey("FilterBy") ? Query(r, "FilterText") : Query(r, "AccNo");
            return Table("DailyCollectionAgentWiseCustomers").Where(o => Match(o, "AgentPNTR", Query(r, "AgentID")) && Match(o, "BranchPNTR", Query(r, "BranchCode"))
                && Match(o, "SchemePNTR", Query(r, "SchemeCode")) && Text(o, field).Contains(text, StringComparison.OrdinalIgnoreCase));
        });

        api.MapGet("PalmtechMasters", (HttpRequest r) =>
            new[] { new { patmAccountTableSettingsPNTR = Table("vAgentCollectionMasters").Count(o => Text(o, "patmAgentPNTR") == Query(r, "AgentCode")) + 1 } });

        api.MapPost("PalmtechMasters", (HttpRequest r) =>
        {
            var customer = Table("DailyCollectionAgentWiseCustomers").FirstOrDefault(o => Text(o, "AccountNoPNTR") == Query(r, "AccountNo"));
            if (customer == null || !decimal.TryParse(Query(r, "Amount"), NumberStyles.Number, CultureInfo.InvariantCulture, out var amount) || amount <= 0)
            {
                return Results.BadRequest();
            }
            Table("vAgentCollectionMasters").Add(new JsonObject
            {
                ["patmPalmTechNo"] = Query(r, "DocNo"),
                ["patmBranchPNTR"] = Query(r, "BranchCode"),
                ["patmSchemePNTR"] = Query(r, "SchemeCode"),
                ["patmCustomerNoPNTR"] = Query(r, "CustomerNo"),
                ["custNo"] = Query(r, "CustomerNo"),
                ["custFirstName"] = Text(customer, "CustomerName"),
                ["patmAgentPNTR"] = int.Parse(Query(r, "AgentCode")),
                ["patmAccountNo"] = Query(r, "AccountNo"),
                ["patmRemittanceAmount"] = amount,
                ["patmRemark1"] = Query(r, "Remarks"),
                ["patmStatus"] = "Pending",
                ["EntryDate"] = DateTime.Now.ToString("s")
            });
            return Results.Ok();
        });

        api.MapGet("vAgentCollectionMasters", (HttpRequest r) =>
            Table("vAgentCollectionMasters").Where(o => Match(o, "patmAgentPNTR", Query(r, "AgentID")) && Match(o, "patmBranchPNTR", Query(r, "BranchCode"))
                && Match(o, "patmSchemePNTR", Query(r, "SchemeCode")) && Match(o, "patmAccountNo", Query(r, "AccNo")) && Text(o, "patmStatus") == Query(r, "status")
                && InRange(DateTime.Parse(Text(o, "EntryDate"), CultureInfo.InvariantCulture).Date, Query(r, "dtFrom"), Query(r, "dtTo"))));

        JsonNode? AgentOf(string regID)
        {
            var registration = Table("Registrations").FirstOrDefault(o => Text(o, "RegID") == regID);
            return registration == null ? null : Table("AgentMasters").FirstOrDefault(o => Text(o, "agenCode") == Text(registration, "BankCode"));
        }

        return app;
    }

    static string Query(HttpRequest request, string name) => request.Query[name].ToString();

    static string Text(JsonNode? node, string field) => node?[field]?.ToString() ?? "";

    static bool Match(JsonNode? node, string field, string value) => value is "" or "ALL" or "0" || Text(node, field) == value;

    // Dates come as the phone writes them, "14-Dec-2026" or "01-Apr-2026".
    static bool InRange(DateTime date, string from, string to) =>
        (from == "" || date >= DateTime.Parse(from, CultureInfo.InvariantCulture)) && (to == "" || date <= DateTime.Parse(to, CultureInfo.InvariantCulture));
}
