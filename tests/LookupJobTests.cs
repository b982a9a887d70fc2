/*
 * HTTP tests of incident lookup. Each search posts the search command with criteria fields
 * prefixed _ctl0_, and Keys reads the incident keys out of the result grid. Finds runs each search
 * in a new session and checks only whether seed incidents 71 and 72 appear, so rows added by other
 * tests do not disturb it. Given a record number and a kind, the lookup runs as a popup form,
 * where OK or a double click links the chosen incidents to that record. The task info applet edits
 * a task whose new code is picked from the type's task search.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using static TestHelpers;

// Look up incidents (LookupIncidentApplet), its popup form, the task search and the task info dialog, over
// HTTP. The seed's incidents 71 (POTHOLE/PH/OPEN, 1200 Main St, street asset, VIN 1FTFW1ET5DFC10312, by JSMITH,
// March 2024, task INSPECT) and 72 (SD/INPROG, 45 Oak Ave, signal SIG-0001, by MJONES, April 2024) are the rows to find.
[Collection("site")]
public class LookupJobTests
{
    /// <summary>
    /// The search button's submit field; posting it sends the current criteria with it.
    /// </summary>
    const string Search = "__wxcmd|_ctl0_SearchGridLayout1|search";
    readonly Site site;
    public LookupJobTests(Site site) { this.site = site; }

    /// <summary>
    /// A new session per lookup; args appends applet arguments, such as the record number and kind
    /// of the popup form.
    /// </summary>
    Browser Lookup(string args = "")
    {
        var b = new Browser(site);
        b.Get("Start.aspx?applet=Welririx.Incident.LookupIncidentApplet" + args);
        return b;
    }

    // The incident keys of the result grid (a zoom button in the lookup, plain text in its popup form).
    static string[] Keys(string html)
    {
        // The optional button tag lets one pattern read both the lookup's zoom buttons and the
        // popup form's plain keys.
        return Regex.Matches(html, "<td class=\"gcIncidentKey\">(?:<button[^>]*>)?(\\d+)<").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
    }

    void Finds(bool finds71, bool finds72, params string[] criteria)
    {
        var b = Lookup();
        // Criteria come as name, value pairs, and only names at even indexes get the search
        // control's _ctl0_ prefix; ("ebStatus","INPROG") posts _ctl0_ebStatus=INPROG.
        b.Post(Search, criteria.Select((s, i) => i % 2 == 0 ? "_ctl0_" + s : s).ToArray());
        var keys = Keys(b.Html);
        // One assertion covers both keys, and its message lists the criteria and every key found.
        Assert.True(keys.Contains("71") == finds71 && keys.Contains("72") == finds72, string.Join(" ", criteria) + " found " + string.Join(",", keys));
    }

    [Fact]
    public void LookUpIncidentsByEachCriterionAndSeveralAtOnce()
    {
        // With no criteria, both seed incidents are found.
        Finds(true, true);
        Finds(true, false, "ebIncidentKey", "71");
        Finds(false, true, "ebStatus", "INPROG");
        // Lowercase input with a trailing star still finds both seed incidents by type.
        Finds(true, true, "ebIncidentType", "pot*");
        Finds(true, false, "ebProblem", "PH");
        Finds(false, true, "ebSource", "Patrol");
        Finds(true, false, "ebVIN", "1FTFW1ET*");
        Finds(false, true, "ebAsset", "SIG-0001");
        Finds(true, false, "ebAssettypecodeEB", "STREET");
        // Criteria that work together, house number and street, are given in one search.
        Finds(false, true, "ebHouseNumber", "45", "ebStreet", "Oak*");
        Finds(true, false, "ebParcel", "14-22-300-001");
        Finds(false, true, "ebProperty", "P-1002");
        Finds(true, false, "ebCreatedBy", "JSMITH");
        Finds(true, false, "ebFromCreationDate", "2024-02-01", "ebToCreationDate", "2024-03-31");
        // A range whose from and to are the same day still finds 72, so both ends are inclusive.
        Finds(false, true, "ebFromIncidentDate", "2024-04-09", "ebToIncidentDate", "2024-04-09");
        Finds(true, false, "ebStatus", "OPEN", "ebProblem", "PH", "ebSource", "Phone");
        // Criteria combine with AND: one incident's status with the other's source finds neither.
        Finds(false, false, "ebStatus", "OPEN", "ebSource", "Patrol");

        var b = Lookup();
        // An unmatched VIN gives an empty grid with its no-rows text.
        b.Post(Search, "_ctl0_ebVIN", "NO-SUCH-VIN");
        Assert.Empty(Keys(b.Html));
        Assert.Contains("No rows.", b.Html);
    }

    [Fact]
    public void CreatedByIsPickedFromTheEmployeePopup()
    {
        var b = Lookup();
        // The popup command opens the employee search, and selecting a ticked row returns its code
        // into the criteria field.
        b.Post("__wxcmd|_ctl0_ebCreatedBy|popup");
        b.Post("__wxcmd|gResults|select", "gResults$sel$" + Row(b, "gResults", "MJONES"), "1");
        Assert.Contains("name=\"_ctl0_ebCreatedBy\" value=\"MJONES\"", b.Html);
        b.Post(Search);
        // Only 71 and 72 are compared, so other tests' incidents do not matter.
        Assert.Equal(new[] { "72" }, Keys(b.Html).Where(k => k == "71" || k == "72"));
    }

    [Fact]
    public void AResultZoomsToTheIncidentViewer()
    {
        var b = Lookup();
        b.Post(Search, "_ctl0_ebIncidentKey", "72");
        // Zooming a result goes to the viewer page, whose incident number shows the zoomed key.
        b.Post("__wxcmd|_ctl0_gdSearch|zoom|" + Row(b, "_ctl0_gdSearch", "72") + "|gcIncidentKey");
        Assert.Contains("/Incident/IncidentViewer.aspx?vid=", b.Address);
        Assert.Contains("name=\"ebIncidentNo\" value=\"72\"", b.Html);
    }

    [Fact]
    public void ThePopupFormLinksTheSelectedIncidentsToAServiceRequestOrACase()
    {
        // Popup form mode: the first argument is the record number and the second the kind of
        // record.
        var b = Lookup("&arg=3&arg=ServiceRequest");
        b.Post(Search);
        // The OK button's submit name is generated, so it is read from the page.
        string ok = Regex.Match(b.Html, "name=\"(__wxcmd\\|[^\"]*)\"[^>]*>OK<").Groups[1].Value;
        b.Post(ok);
        Assert.Contains("/Host.aspx?vid=", b.Address);   // nothing selected: the popup stays
        // Ticking both rows and pressing OK links them and leaves the popup.
        b.Post(ok, "_ctl0_gdSearch$sel$" + Row(b, "_ctl0_gdSearch", "71"), "1", "_ctl0_gdSearch$sel$" + Row(b, "_ctl0_gdSearch", "72"), "1");
        Assert.EndsWith("/Default.aspx", b.Address);

        b = Lookup("&arg=2&arg=Case");
        b.Post(Search, "_ctl0_ebIncidentKey", "72");
        b.Post("__wxcmd|_ctl0_gdSearch|open|" + Row(b, "_ctl0_gdSearch", "72"));   // double click selects
        Assert.EndsWith("/Default.aspx", b.Address);

        // Whitespace between tags is removed, so each link's elements can be matched as adjacent
        // pairs.
        string data = Regex.Replace(site.Data(), ">\\s+<", "><");
        Assert.Contains("<Incident>71</Incident><ServiceRequest>3</ServiceRequest>", data);
        Assert.Contains("<Incident>72</Incident><ServiceRequest>3</ServiceRequest>", data);
        Assert.Contains("<Incident>72</Incident><Application>2</Application>", data);
        // 71 was not chosen for the case, so it must have no link to it.
        Assert.DoesNotContain("<Incident>71</Incident><Application>2</Application>", data);
    }

    [Fact]
    public void ATaskOfAnIncidentIsEditedWithItsCodeFromTheTaskSearch()
    {
        var b = new Browser(site);
        // Opens task 71, which starts with code INSPECT.
        b.Get("Start.aspx?applet=Welririx.Incident.IncidentTaskInfoApplet&arg=71");
        Assert.Contains("name=\"ebTaskCode\" value=\"INSPECT\"", b.Html);
        b.Post("__wxcmd|btnSave|click", "ebTaskCode", "NOPE");
        // A code that is not a task of the incident's type is refused with a validation message.
        Assert.Contains("class=\"wx-validation\"", b.Html);   // not a task of the incident's type

        // The popup post also carries a new description, which must survive the trip through the
        // task search.
        b.Post("__wxcmd|ebTaskCode|popup", "ebTaskCode", "INSPECT", "ebDescription", "Inspect the site and the curb");
        Assert.Contains("Patch the pothole", b.Html);       // the task definitions of type POTHOLE
        Assert.Contains("Inspect the site", b.Html);
        // Selecting PATCH returns to the task viewer with the code replaced and the typed
        // description kept.
        b.Post("__wxcmd|_ctl0_gIncidentTask|select", "_ctl0_gIncidentTask$sel$" + Row(b, "_ctl0_gIncidentTask", "PATCH"), "1");
        Assert.Contains("IncidentTaskInfoviewer.aspx", b.Address);
        Assert.Contains("name=\"ebTaskCode\" value=\"PATCH\"", b.Html);
        Assert.Contains("value=\"Inspect the site and the curb\"", b.Html);

        // Saving with due days and comments leaves for the default page.
        b.Post("__wxcmd|btnSave|click", "ebDueDays", "2", "HTMLComments1", "Curb damaged too.");
        Assert.EndsWith("/Default.aspx", b.Address);
        // Cuts task 71's element out of the whitespace-stripped data.
        string task = Regex.Match(Regex.Replace(site.Data(), ">\\s+<", "><"), "<IncidentTaskInfoKey>71<.*?</IncidentTaskInfo>").Value;
        Assert.Contains("<TaskCode>PATCH</TaskCode>", task);
        Assert.Contains("<TaskDescription>Inspect the site and the curb</TaskDescription>", task);
        Assert.Contains("<StandardCompletionDays>2</StandardCompletionDays>", task);
        Assert.Contains("<Comments>Curb damaged too.</Comments>", task);
    }
}
