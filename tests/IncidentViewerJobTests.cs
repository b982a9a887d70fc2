/*
 * End-to-end tests that drive the incident viewer over HTTP as users of the shared "site"
 * collection, most of them starting from a new incident made by Open. Each action posts a
 * "__wxcmd|control|action|..." submit field together with form overrides. Private helpers read
 * results back out of the returned HTML with regular expressions. Val reads input values, N finds
 * the generated names of controls inside tab user controls, Cells returns a grid row's markup and
 * Stored returns the incident's element in the site's XML data file. Grid rows are found by their
 * visible text through TestHelpers.Row.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using static TestHelpers;

// The incident viewer: one incident in its tabbed viewer, as its users reach and work it.
[Collection("site")]
public class IncidentViewerJobTests
{
    /// <summary>
    /// The collection's single Site, shared by every class in the collection, so incidents created
    /// here stay in its data file for later tests.
    /// </summary>
    readonly Site site;
    public IncidentViewerJobTests(Site site) { this.site = site; }

    // A new POTHOLE incident through "Create incident", opened from the creation summary.
    Browser Open(string source, out string key)
    {
        // A new Browser has its own cookie container, so each opened incident lives in a separate
        // session.
        var b = new Browser(site);
        b.Get("Start.aspx?applet=Welririx.Incident.CreateIncidentApplet");
        // The wizard's first page takes type, problem, incident date, status and the caller's
        // source, which makes each test's incident recognisable.
        b.Post("__wxcmd|btnNext|click", "ebIncidentType", "POTHOLE", "enIncProblem", "PH", "ebIncDate", "2024-06-01", "ebIncStatus", "OPEN", "ebIncSource", source);
        // Button1 advances the wizard, and btnOpen then opens the new incident from the creation
        // summary; the address check confirms the viewer was reached.
        b.Post("__wxcmd|Button1|click");
        b.Post("__wxcmd|btnOpen|click");
        Assert.Contains("IncidentViewer.aspx", b.Address);
        // The viewer's incident number field holds the new key, which is returned so that Stored
        // can find the record.
        key = Val(b, "ebIncidentNo");
        return b;
    }

    /// <summary>
    /// Takes the value attribute that directly follows name="..." and returns an empty string when
    /// no such field is on the page.
    /// </summary>
    static string Val(Browser b, string name) { return Regex.Match(b.Html, "name=\"" + Regex.Escape(name) + "\" value=\"([^\"]*)\"").Groups[1].Value; }
    // The posted name of a control inside a tab's user control (_ctl<N>_<id>).
    static string N(Browser b, string id) { return Regex.Match(b.Html, "id=\"(_ctl\\d+_" + id + ")\"").Groups[1].Value; }
    /// <summary>
    /// A tab switch is itself a form post, so any field overrides given with it are submitted too.
    /// </summary>
    static void Tab(Browser b, string tab) { b.Post("__wxcmd|tpnIncidentInfo|tab|" + tab); }
    static string Cells(Browser b, string grid, string row)
    {
        // Row ids are the grid id, a dollar sign and r<N>, and the lazy Singleline match stops at
        // that row's first closing tr.
        return Regex.Match(b.Html, "<tr id=\"" + Regex.Escape(grid + "$" + row) + "\">(.*?)</tr>", RegexOptions.Singleline).Groups[1].Value;
    }
    string Stored(string key)
    {
        // Cuts the incident's element out of the raw data file by key; the key goes into the
        // pattern unescaped, so it must be plain digits.
        return Regex.Match(site.Data(), "<Incident>\\s*<IncidentKey>" + key + "</IncidentKey>.*?</Incident>", RegexOptions.Singleline).Value;
    }

    [Fact]
    public void OpensFromTheCreationSummaryAndFromTheLookupAndStepsThroughItsResults()
    {
        string key;
        var b = Open("V8 open", out key);
        // The four header fields must read back exactly what the wizard posted; the source sits
        // inside a tab user control, so its name comes from N.
        Assert.Equal(new[] { "POTHOLE", "PH", "2024-06-01", "OPEN" }, new[] { "ebIncidentType", "ebIncidentProblem", "ebIncidentDate", "ebStatus" }.Select(id => Val(b, id)));
        Assert.Equal("V8 open", Val(b, N(b, "ebSource")));

        var l = new Browser(site);
        l.Get("Start.aspx?applet=Welririx.Incident.LookupIncidentApplet");
        // Searches by type only, so the results also include POTHOLE incidents from other tests;
        // the new key only has to be among them.
        l.Post("__wxcmd|_ctl0_SearchGridLayout1|search", "_ctl0_ebIncidentType", "POTHOLE");
        // Collects the keys shown on the zoom buttons, in grid order.
        var keys = Regex.Matches(l.Html, "zoom\\|r\\d+\\|gcIncidentKey\" value=\"1\" class=\"wx-zoom\">(\\d+)<").Cast<Match>().Select(m => m.Groups[1].Value).ToList();
        Assert.Contains(key, keys);
        // Zooming row r1 opens the second result, which is why keys[1] is expected. Next then
        // shows keys[2], and two prev clicks go back to keys[0], so the test needs at least three
        // results.
        l.Post("__wxcmd|_ctl0_gdSearch|zoom|r1|gcIncidentKey");
        Assert.Equal(keys[1], Val(l, "ebIncidentNo"));
        l.Post("__wxcmd|nextButton|click");
        Assert.Equal(keys[2], Val(l, "ebIncidentNo"));
        l.Post("__wxcmd|prevButton|click");
        l.Post("__wxcmd|prevButton|click");
        Assert.Equal(keys[0], Val(l, "ebIncidentNo"));
    }

    [Fact]
    public void TabsShowTheirDataAndSaveKeepsTheEditsAndWhoUpdatedWhen()
    {
        string key;
        var b = Open("V8 save", out key);
        // A new incident shows no updater until its first save.
        Assert.Equal("", Val(b, N(b, "ebUpdatedBy")));
        Tab(b, "tpgSummary");
        Assert.Equal("OPEN", Val(b, "ebStatus"));
        // The weather field's name is read while the summary tab is shown, and the tab switch
        // posts the edit; the save that follows stores it.
        b.Post("__wxcmd|tpnIncidentInfo|tab|tpgComments", N(b, "ebWeatherCond"), "Fog8");
        b.Post("__wxcmd|btnSave|click", N(b, "HTMLComments"), "V8 comments");
        Assert.Contains("The record was saved.", Messages(b));
        // After the save the updater is the user the session runs as, and the last-updated field
        // is filled.
        Assert.Equal("JSMITH", Val(b, N(b, "ebUpdatedBy")));
        Assert.NotEqual("", Val(b, N(b, "ebLastUpdated")));
        // Both the edit posted with the tab switch and the one posted with the save must reach the
        // data file.
        Assert.Contains("<WeatherCondition>Fog8</WeatherCondition>", Stored(key));
        Assert.Contains("<Comments>V8 comments</Comments>", Stored(key));

        Tab(b, "tpgVehicleDetails");
        string g = N(b, "gVehicleDetails");
        // A new grid row is posted through fields named grid$n$column; the added row is r0, read
        // back through grid$c$r0$column.
        b.Post("__wxcmd|" + g + "|add", g + "$n$gcVIN", "V8VIN", g + "$n$gcRegNo", "V8 REG");
        Assert.Equal("V8VIN", Val(b, g + "$c$r0$gcVIN"));
        Tab(b, "tpgAttachments");
        // A new incident has no attachments, so the tab shows its empty text.
        Assert.Contains("No attachments.", b.Html);
    }

    [Fact]
    public void TheTypesWorkflowHidesAndLocksTabsRefusesAMissingRequiredItemAndShowsItsDetailPage()
    {
        var b = new Browser(site);
        b.Get("Start.aspx?applet=Welririx.Incident.IncidentViewerApplet&arg=81");   // SIGNALOUT: persons required, a detail page
        // The match is limited to the viewer's group box, so the type's detail page must render
        // inside it.
        Assert.Contains("Signal timing", Regex.Match(b.Html, "id=\"gbIncidentViewer\".*</fieldset>", RegexOptions.Singleline).Value);
        // Saving with no person must show the required-item validation and no saved message.
        b.Post("__wxcmd|btnSave|click");
        Assert.Contains("Persons are required.", Messages(b));
        Assert.DoesNotContain("The record was saved.", Messages(b));

        b.Get("Start.aspx?applet=Welririx.Incident.IncidentViewerApplet&arg=82");   // DEBRIS: no vehicles; persons, location, comments display only
        Tab(b, "tpgPersons");
        // A locked persons grid renders no add command.
        Assert.DoesNotContain(N(b, "gPersonsGrid") + "|add", b.Html);
        Tab(b, "tpgLocation");
        // With no pick commands on the page, the location can no longer be changed.
        Assert.DoesNotContain("|pick|", b.Html);
        Tab(b, "tpgComments");
        // Display-only comments render as a disabled text area.
        Assert.Matches("<textarea[^>]*disabled", b.Html);
        // Locked tabs do not block saving for this type.
        b.Post("__wxcmd|btnSave|click");
        Assert.Contains("The record was saved.", Messages(b));
        // The vehicles tab is hidden for this type and the assets tab by licence, while the
        // persons tab is still shown even though it is locked.
        Assert.DoesNotContain("tab|tpgVehicleDetails", b.Html);
        Assert.DoesNotContain("tab|tpgAssets", b.Html);   // the "Asset Management" licence
        Assert.Contains("tab|tpgPersons", b.Html);
    }

    [Fact]
    public void AnotherIncidentShownByNextTakesTheOldTypesDetailPageAway()
    {
        var b = new Browser(site);
        b.Get("Start.aspx?applet=Welririx.Incident.LookupIncidentApplet");
        // The trailing star makes a key prefix search, which finds seed incidents 81 and 82.
        b.Post("__wxcmd|_ctl0_SearchGridLayout1|search", "_ctl0_ebIncidentKey", "8*");
        // Finds the row whose zoom button shows 81 and zooms to it, opening SIGNALOUT with its
        // detail page.
        b.Post("__wxcmd|_ctl0_gdSearch|zoom|" + Regex.Match(b.Html, "zoom\\|(r\\d+)\\|gcIncidentKey\" value=\"1\" class=\"wx-zoom\">81<").Groups[1].Value + "|gcIncidentKey");
        Assert.Contains("Signal timing", b.Html);   // SIGNALOUT's detail page
        // Next shows 82 in the same viewer, so the old type's detail page must be removed.
        b.Post("__wxcmd|nextButton|click");
        Assert.Equal("82", Val(b, "ebIncidentNo"));
        Assert.DoesNotContain("Signal timing", b.Html);
        // Prev shows 81 again and next returns to 82, which must again be without SIGNALOUT's
        // detail page.
        b.Post("__wxcmd|prevButton|click");
        b.Post("__wxcmd|nextButton|click");
        Assert.DoesNotContain("Signal timing", b.Html);
    }

    [Fact]
    public void LocationTakesAnAddressParcelPropertyAndMapXY()
    {
        string key;
        var b = Open("V8 location", out key);
        Tab(b, "tpgLocation");
        // The generated name of the address request control prefixes its pick commands.
        string addr = N(b, "addrRequest");
        // Each entry is a pick kind and the gResults text to open: an address, then a parcel, then
        // a property, each chosen in turn.
        foreach (var pick in new[] { "address|Oak Ave", "parcel|14-22-300-015", "property|P-1002" })
        {
            b.Post("__wxcmd|" + addr + "|pick|" + pick.Split('|')[0]);
            b.Post("__wxcmd|gResults|open|" + Row(b, "gResults", pick.Split('|')[1]));
        }
        Assert.Contains("45 Oak Ave", b.Html);
        Assert.Equal("14-22-300-015", Val(b, N(b, "ebParcelID")));
        // The map pick follows a save and posts x and y as fields named after the map control; the
        // GPS X field then shows the picked x.
        b.Post("__wxcmd|btnSave|click");
        string map = N(b, "mapLocation");
        b.Post("__wxcmd|" + map + "|map", map + "$x", "12.5", map + "$y", "7.25");
        Assert.Equal("12.5", Val(b, N(b, "ebGPSX")));
        // Whitespace is stripped so the pattern can require, in this order, address, parcel and
        // property keys of 3 and the two map coordinates.
        Assert.Matches("<Address>3</Address>.*<ParcelKey>3</ParcelKey>.*<PropertyKey>3</PropertyKey>.*<XCoordinate>12.5</XCoordinate>.*<YCoordinate>7.25</YCoordinate>",
                       Regex.Replace(Stored(key), "\\s+", ""));
    }

    [Fact]
    public void EventsAreAddedAndEditedInlineAndThroughTheEventPopup()
    {
        string key;
        var b = Open("V8 events", out key);
        Tab(b, "tpgSummary");
        string g = N(b, "gEvents");
        // The inline add posts the new row's id, type and description, and the row becomes r0.
        b.Post("__wxcmd|" + g + "|add", g + "$n$gcEventId", "1", g + "$n$gcEventType", "REPORTED", g + "$n$gcEventDesc", "V8 inline");
        // A grid save posts r0's edited description cell.
        b.Post("__wxcmd|" + g + "|save", g + "$c$r0$gcEventDesc", "V8 inline edited");
        Assert.Equal("V8 inline edited", Val(b, g + "$c$r0$gcEventDesc"));

        // btnAddEvent leaves the viewer for the event popup page, and its save returns to the
        // viewer with the new event as r1.
        b.Post("__wxcmd|" + N(b, "btnAddEvent") + "|click");
        Assert.Contains("IncidentEventDetailsPopup.aspx", b.Address);
        b.Post("__wxcmd|btnSave|click", "ebEventType", "REPORTED", "ebEventCode", "2", "ebDescription", "V8 popup");
        Assert.Equal("V8 popup", Val(b, g + "$c$r1$gcEventDesc"));
        // Opening r1 reloads the popup with that event, and its save updates the same row rather
        // than adding one.
        b.Post("__wxcmd|" + g + "|open|r1");
        Assert.Equal("V8 popup", Val(b, "ebDescription"));
        b.Post("__wxcmd|btnSave|click", "ebDescription", "V8 popup edited");
        Assert.Equal("V8 popup edited", Val(b, g + "$c$r1$gcEventDesc"));
        b.Post("__wxcmd|" + g + "|save", g + "$c$r0$gcEventDesc", "V8 both 0", g + "$c$r1$gcEventDesc", "V8 both 1");   // two rows edited at once
        Assert.Equal(new[] { "V8 both 0", "V8 both 1" }, new[] { Val(b, g + "$c$r0$gcEventDesc"), Val(b, g + "$c$r1$gcEventDesc") });
    }

    [Fact]
    public void PersonsAreAddedAndEditedThroughThePersonEntryPage()
    {
        string key;
        var b = Open("V8 persons", out key);
        Tab(b, "tpgPersons");
        string g = N(b, "gPersonsGrid");
        // The persons grid's add goes to a separate entry page instead of adding a row inline.
        b.Post("__wxcmd|" + g + "|add");
        Assert.Contains("CreatePersonEntry.aspx", b.Address);
        b.Post("__wxcmd|btnSave|click", "ebPersonName", "V8 Robin", "ebLicNo", "L-8");
        // The new person's row is found by name, and edit reopens the entry page with that person
        // loaded.
        string row = Row(b, g, "V8 Robin");
        b.Post("__wxcmd|" + g + "|edit|" + row);
        Assert.Equal("V8 Robin", Val(b, "ebPersonName"));
        // Only gender is overridden; every other field is posted as loaded.
        b.Post("__wxcmd|btnSave|click", "ebGender", "F");
        Assert.Contains(">F<", Cells(b, g, row));
        // The name is looked for anywhere in the data file, not only in this incident's element.
        Assert.Contains("<Name>V8 Robin</Name>", site.Data());
    }

    [Fact]
    public void TasksAreAddedFromTheTypeEditedDeletedAndCompleted()
    {
        string key;
        var b = Open("V8 tasks", out key);
        Tab(b, "tpgTasks");
        string g = N(b, "gIncidentTasks");
        // Each add opens the task picker, whose grid lists the task definitions of the type;
        // opening a row adds that task.
        foreach (var code in new[] { "INSPECT", "PATCH" })
        {
            b.Post("__wxcmd|" + g + "|add");
            b.Post("__wxcmd|_ctl0_gIncidentTask|open|" + Row(b, "_ctl0_gIncidentTask", code));
        }
        // Adding PATCH a second time must be refused with the duplicate message.
        b.Post("__wxcmd|" + g + "|add");
        b.Post("__wxcmd|_ctl0_gIncidentTask|open|" + Row(b, "_ctl0_gIncidentTask", "PATCH"));
        Assert.Contains("The incident already has this task.", Messages(b));
        b.Post("__wxcmd|" + g + "|edit|" + Row(b, g, "PATCH"));
        b.Post("__wxcmd|btnSave|click", "ebDescription", "V8 patch it");
        Assert.Contains("V8 patch it", Cells(b, g, Row(b, g, "PATCH")));

        // Ticking INSPECT's row posts grid$sel$row=1. Complete-selected then shows the completion
        // dialog, and Button1 confirms it with only a date.
        b.Post("__wxcmd|" + N(b, "btnCompleteSelectedTasks") + "|click", g + "$sel$" + Row(b, g, "INSPECT"), "1");
        b.Post("__wxcmd|Button1|click", "ebCompletedDate", "2024-05-06");
        // With no completer posted, INSPECT is completed by the session's user, and PATCH stays
        // uncompleted.
        Assert.Contains("2024-05-06</td><td class=\"gcCompletedBy\">JSMITH", Cells(b, g, Row(b, g, "INSPECT")));
        Assert.DoesNotContain("JSMITH", Cells(b, g, Row(b, g, "PATCH")));
        // Complete-all with an explicit completer fills PATCH, while INSPECT still shows its first
        // completer.
        b.Post("__wxcmd|" + N(b, "btnCompleteAllTasks") + "|click");
        b.Post("__wxcmd|Button1|click", "ebCompletedDate", "2024-05-07", "ebCompletedBy", "MJONES");
        Assert.Contains("2024-05-07</td><td class=\"gcCompletedBy\">MJONES", Cells(b, g, Row(b, g, "PATCH")));
        Assert.Contains("JSMITH", Cells(b, g, Row(b, g, "INSPECT")));

        // Deleting PATCH removes its row and leaves INSPECT.
        b.Post("__wxcmd|" + g + "|delete|" + Row(b, g, "PATCH"));
        Assert.DoesNotContain(">PATCH<", b.Html);
        Assert.Contains(">INSPECT<", b.Html);
    }
}
