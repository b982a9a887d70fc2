using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Xunit;
using static TestHelpers;

// Create an incident (CreateIncidentApplet) from the start page, over HTTP. The seed's types POTHOLE (event
// type REPORTED), SIGNALOUT (assets, persons, vehicles and location required; event type DARK; detail pages "Signal
// timing", always, and "Collision report", when the incident has comments) and DEBRIS (assets and vehicles not present,
// persons, location and comments display only) are the types used.
[Collection("site")]
public class CreateIncidentJobTests
{
    const string Next = "__wxcmd|btnNext|click", Save = "__wxcmd|Button1|click";
    readonly Site site;
    public CreateIncidentJobTests(Site site) { this.site = site; }

    Browser Start(string args = "")
    {
        var b = new Browser(site);
        // Args are appended to the query unchanged, so "&arg=2" gives
        // "...CreateIncidentApplet&arg=2".
        b.Get("Start.aspx?applet=Welririx.Incident.CreateIncidentApplet" + args);
        return b;
    }

    // Picks a row of the address control's lookup (address, parcel, property).
    static void Pick(Browser b, string what, string text)
    {
        // Opens the lookup of this kind, then opens the result row that shows the text.
        b.Post("__wxcmd|addrRequest|pick|" + what);
        b.Post("__wxcmd|gResults|open|" + Row(b, "gResults", text));
    }

    XElement Stored(string table, string column, string value)
    {
        // Single throws unless exactly one row has the value, so callers look up by unique names
        // or keys.
        return XDocument.Parse(site.Data()).Root.Elements(table).Single(e => (string)e.Element(column) == value);
    }

    [Fact]
    public void Page1TakesTypeProblemAndLocationAndNextValidates()
    {
        var b = Start();
        b.Post(Next);
        Assert.Contains("A value is required.", b.Html);
        b.Post("__wxcmd|ebIncidentType|popup");
        b.Post("__wxcmd|_ctl0_SearchGridLayout1|search", "_ctl0_SearchEdit_ebIncCode", "POT*");
        b.Post("__wxcmd|_ctl0_gIncType|open|" + Row(b, "_ctl0_gIncType", "POTHOLE"));
        Assert.Contains("Pothole in the roadway", b.Html);
        b.Post("__wxcmd|enIncProblem|popup", "ebIncidentType", "SIGNALOUT");   // the type's change rule shows page 1 anew first
        b.Post("__wxcmd|gResults|open|" + Row(b, "gResults", "SD"));
        Assert.Contains("Signal dark", b.Html);
        Assert.Contains("Traffic signal out", b.Html);
        Pick(b, "address", "45");
        Assert.Contains("45 Oak Ave, Springfield, IL 62702", b.Html);
        Pick(b, "parcel", "14-22-300-001");
        Pick(b, "property", "P-1002");
        b.Post("__wxcmd|mapLocation|map", "mapLocation$x", "1200.5", "mapLocation$y", "88.25");
        b.Post(Next);
        Assert.Contains("CreateIncidentPage2.aspx", b.Address);
        // After Previous, page 1 keeps every value. Parcel and property hold the keys of the
        // picked rows, not their text.
        b.Post("__wxcmd|btnPrevious|click");
        var f = b.Fields();
        Assert.Equal(new[] { "SIGNALOUT", "SD", "2", "3", "1200.5", "88.25" },
            new[] { f["ebIncidentType"], f["enIncProblem"], f["ebParcelID"], f["ebPropertyKey"], f["ebGPSX"], f["ebGPSY"] });
        Assert.Contains("45 Oak Ave", b.Html);
    }

    [Fact]
    public void Page2TakesEventsAssetsPersonsVehiclesAndSaveStoresThemInOneGo()
    {
        string name = Unique("Crash ");
        var b = Start();
        // A post with no command sets these fields without pressing anything.
        b.Post(null, "ebIncidentType", "POTHOLE", "enIncProblem", "PH", "ebIncStatus", "OPEN", "ebIncName", name);
        Pick(b, "address", "1200");
        b.Post(Next);
        b.Post("__wxcmd|gEventsGrid|add");
        b.Post("__wxcmd|ebEventType|popup");
        b.Post("__wxcmd|SearchGridLayout1|search");
        // The event type lookup lists only the incident type's event types: POTHOLE's REPORTED,
        // not SIGNALOUT's DARK.
        Assert.Contains("REPORTED", b.Html);
        Assert.DoesNotContain("DARK", b.Html);
        b.Post("__wxcmd|sGrid|open|r0");
        b.Post("__wxcmd|btnSave|click", "ebEventCode", "1", "ebDescription", "first");
        b.Post("__wxcmd|gEventsGrid|add");
        b.Post("__wxcmd|btnSave|click", "ebEventType", "REPORTED", "ebDescription", "second");
        b.Post("__wxcmd|gEventsGrid|edit|" + Row(b, "gEventsGrid", "first"));
        // Closing the popup drops its edits.
        b.Post("__wxcmd|__fw|close", "ebDescription", "closed unsaved");
        Assert.DoesNotContain("closed unsaved", b.Html);
        b.Post("__wxcmd|gEventsGrid|edit|" + Row(b, "gEventsGrid", "first"));
        b.Post("__wxcmd|btnSave|click", "ebDescription", "first, edited");
        b.Post("__wxcmd|gEventsGrid|delete|" + Row(b, "gEventsGrid", "second"));
        b.Post("__wxcmd|gAssetsGrid|add");
        b.Post("__wxcmd|btnApply|click", "AssetControl1", "SIG-0001", "ebInvolvement", "Struck", "AssetControl2", "HYD-0107");
        b.Post("__wxcmd|gAssetsGrid|edit|" + Row(b, "gAssetsGrid", "SIG-0001"));
        b.Post("__wxcmd|btnApply|click", "ebInvolvement", "Knocked down");
        b.Post("__wxcmd|gPersonsGrid|add");
        b.Post("__wxcmd|btnSave|click", "ebPersonName", name, "ebDOB", "1980-02-03");
        b.Post("__wxcmd|gPersonsGrid|edit|" + Row(b, "gPersonsGrid", name));
        b.Post("__wxcmd|btnSave|click", "ebSeatPos", "Driver");
        b.Post("__wxcmd|gVehiclesGrid|add", "gVehiclesGrid$n$gcVINNo", name.Replace(" ", ""), "gVehiclesGrid$n$gcRegNum", "REG 6");
        b.Post(Save, "ebWeather", "Rain", "HTMLComments", "Hit the signal pole.");
        Assert.Contains("Incident type: POTHOLE. Status: OPEN. Problem: PH - Pothole. Address: 1200 Main St, Springfield, IL 62701.", b.Html);

        // The incident and its rows are read from the store only after Save. They are linked by
        // the incident's key.
        string key = (string)Stored("Incident", "Name", name).Element("IncidentKey");
        Assert.Equal("Rain", (string)Stored("Incident", "Name", name).Element("WeatherCondition"));
        var ev = Stored("IncidentEvent", "Incident", key);
        // The stored columns hold keys, not the codes that were typed.
        Assert.Equal(new[] { "first, edited", "2" }, new[] { (string)ev.Element("Description"), (string)ev.Element("EventType") });
        var asset = Stored("IncidentAsset", "Incident", key);
        Assert.Equal(new[] { "2", "2", "Knocked down", "3" }, new[] { (string)asset.Element("Asset"), (string)asset.Element("AssetType"), (string)asset.Element("Involvement"), (string)asset.Element("SentTo") });
        Assert.Equal("Driver", (string)Stored("IncidentPersons", "Incident", key).Element("SeatPosition"));
        string vin = (string)Stored("IncidentVehicles", "Incident", key).Element("VINNumber");
        // The incident's vehicle row holds the vehicle's key, and the Vehicle row behind it
        // carries the VIN as its code.
        Assert.Equal(name.Replace(" ", ""), (string)Stored("Vehicle", "VehicleKey", vin).Element("Code"));
    }

    [Fact]
    public void TheTypesDetailPagesShowAlwaysOrWhenTheirConditionHolds()
    {
        var b = Start();
        b.Post(Next, "ebIncidentType", "SIGNALOUT");
        Assert.Contains("Signal timing", b.Html);
        Assert.DoesNotContain("Collision report", b.Html);
        // Comments posted with Previous are kept, so the next Next shows the page that depends on
        // them.
        b.Post("__wxcmd|btnPrevious|click", "HTMLComments", "Hit by a truck.");
        b.Post(Next);
        Assert.Contains("Collision report", b.Html);
    }

    [Fact]
    public void WorkflowConstraintsHideLockAndRefuseASaveMissingRequiredItems()
    {
        var b = Start();
        b.Post(null, "ebIncidentType", "DEBRIS");
        Assert.DoesNotContain("addrRequest|pick", b.Html);
        Assert.Matches("name=\"ebGPSX\"[^>]*disabled", b.Html);
        b.Post(Next);
        // Items that are not present get no grid. Display-only persons keep their grid but have no
        // add command.
        Assert.DoesNotContain("id=\"gAssetsGrid\"", b.Html);
        Assert.DoesNotContain("id=\"gVehiclesGrid\"", b.Html);
        Assert.Contains("id=\"gPersonsGrid\"", b.Html);
        Assert.DoesNotContain("gPersonsGrid|add", b.Html);
        Assert.Matches("<textarea[^>]*name=\"HTMLComments\"[^>]*disabled", b.Html);

        string name = Unique("Out ");
        b = Start();
        b.Post(Next, "ebIncidentType", "SIGNALOUT", "ebIncName", name);
        b.Post(Save);
        // Every missing required item comes in one message, and the refused save stores nothing.
        var messages = Regex.Matches(b.Html, "<li class=\"wx-message\">([^<]*)</li>").Cast<Match>().Select(m => m.Groups[1].Value).ToList();
        Assert.Single(messages);
        foreach (string item in new[] { "Assets", "Persons", "Vehicle details", "location" }) Assert.Contains(item, messages[0]);
        Assert.DoesNotContain(name, site.Data());
    }

    [Fact]
    public void TheSummaryOpensTheViewerAndStartsAgainWithOrWithoutTheType()
    {
        var b = Start();
        b.Post(Next, "ebIncidentType", "POTHOLE");
        b.Post(Save);
        b.Post("__wxcmd|btnRestart|click");
        // Restart clears the type. The same-type restart keeps the type and its workflow.
        Assert.Equal("", b.Fields()["ebIncidentType"]);
        b.Post(Next, "ebIncidentType", "DEBRIS");
        b.Post(Save);
        b.Post("__wxcmd|btnRestartSameType|click");
        Assert.Equal("DEBRIS", b.Fields()["ebIncidentType"]);
        b.Post(Next);
        Assert.DoesNotContain("id=\"gAssetsGrid\"", b.Html);
        b.Post(Save);
        Assert.Contains("Incident type: DEBRIS.", b.Html);
        string key = Regex.Match(b.Html, "id=\"lbIncidentNo\">(\\d+)<").Groups[1].Value;
        Assert.Equal("62", (string)Stored("Incident", "IncidentKey", key).Element("IncidentType"));
        b.Post("__wxcmd|btnOpen|click");
        Assert.Contains("IncidentViewer.aspx", b.Address);
    }

    [Fact]
    public void OtherModulesOpenTheWizardPrefilledAndAServiceRequestIsLinked()
    {
        // With a service request key as arg, its address and text prefill the wizard, and the
        // saved incident is linked to it.
        var b = Start("&arg=2");
        Assert.Contains("1200 Main St", b.Html);
        b.Post(Next, "ebIncidentType", "POTHOLE");
        Assert.Contains("Deep pothole in the right lane.", b.Html);
        b.Post(Save);
        string key = Regex.Match(b.Html, "id=\"lbIncidentNo\">(\\d+)<").Groups[1].Value;
        Assert.Equal("2", (string)Stored("IncidentServiceRequest", "Incident", key).Element("ServiceRequest"));

        // An arg may name its kind before the colon. Two plain numbers are taken as X and Y.
        b = Start("&arg=Welririx.CRM.ServiceRequest:3");
        Assert.Contains("45 Oak Ave", b.Html);
        b.Post(Next, "ebIncidentType", "POTHOLE");
        Assert.Contains("Water running down the street.", b.Html);
        Assert.Contains("310 Elm St", Start("&arg=Welririx.Property.Address:4").Html);
        Assert.Equal("1500.5", Start("&arg=1500.5&arg=2500.25").Fields()["ebGPSX"]);
    }
}

namespace Welririx.Incident.Tests
{
    // An incident's events, as the create wizard saves them with the incident.
    public class CreateIncidentRuleTests : IClassFixture<StoreFixture>
    {
        [Fact]
        public void AnEventCodeNotOfTheIncidentsTypeIsRefused()
        {
            // With this set, Add takes the events collection along, so the event's code is checked
            // against the incident's type.
            var incident = new Incident { ProcessCollectionsRecursively = true };
            incident.IncidentType.IncidentCode = "POTHOLE";
            var ev = new IncidentEvent();
            ev.EventType.EventCode = "DARK";
            incident.EventIncKey.Add(ev);
            var res = incident.Add();
            Assert.True(res.HasFailed);
            Assert.Contains("DARK", res.Description);
        }
    }
}
