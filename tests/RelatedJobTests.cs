using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Xunit;

// The incident viewer's Related tab links and unlinks incidents (the link popup, then the incident lookup's
// popup form); the CRM / CDR modules start the link popup with a record number and the incidents chosen are linked to
// that record. The seed's incidents 71 and 72 and service request 2 are the rows used (other classes link 71 and 72 to
// request 3, and new incidents to request 2).
[Collection("site")]
public class RelatedJobTests
{
    readonly Site site;
    public RelatedJobTests(Site site) { this.site = site; }

    // Posts the button showing text (the first one whose name contains part).
    static void Click(Browser b, string text, string part = "", params string[] nameValues)
    {
        // The button's text must equal text exactly. First throws when no such button's name
        // contains part, and an empty part accepts any name.
        var m = Regex.Matches(b.Html, "<button[^>]*name=\"([^\"]*)\"[^>]*>" + Regex.Escape(text) + "</button>").Cast<Match>()
            .First(x => x.Groups[1].Value.Contains(part));
        b.Post(m.Groups[1].Value, nameValues);
    }

    static string Field(Browser b, string suffix)
    {
        // Control names carry prefixes such as _ctl0_, so this finds the first field name ending
        // in suffix. It returns "" when there is none.
        return Regex.Match(b.Html, "name=\"([^\"]*" + Regex.Escape(suffix) + ")\"").Groups[1].Value;
    }

    // In the incident lookup's popup form: finds the incident by its key, ticks it and presses OK.
    static void PickIncident(Browser b, string key)
    {
        // The "..." button next to ebLinkTo opens the incident lookup's popup form.
        Click(b, "...", "ebLinkTo");
        Click(b, "Search", "", Field(b, "_ebIncidentKey"), key);
        // A search by key gives one row, so row r0 is the incident wanted.
        Click(b, "OK", "", Field(b, "_gdSearch$sel$r0"), "1");
    }

    // The stored rows of a table (none before the site's first use of the store).
    System.Collections.Generic.IEnumerable<XElement> Rows(string table)
    {
        string data = site.Data();
        // Data() returns "" before the store's file exists, and XDocument.Parse would throw on
        // that.
        return data == "" ? new XElement[0] : XDocument.Parse(data).Root.Elements(table);
    }

    string LinkOf(string incident)
    {
        // Single throws unless exactly one stored incident has this key.
        return Rows("Incident").Single(e => (string)e.Element("IncidentKey") == incident).Element("IncidentLink").Value;
    }

    [Fact]
    public void TheRelatedTabLinksAnotherIncidentAndUnlinksIt()
    {
        var b = new Browser(site);
        b.Get("Start.aspx?applet=Welririx.Incident.IncidentViewerApplet&arg=71");
        Click(b, "Related");
        Click(b, "Add", "gdLinkedIncidents");
        Assert.Contains("Link Incidents", b.Html);
        PickIncident(b, "72");
        Assert.Contains("name=\"ebLinkTo\" value=\"72\"", b.Html);
        Click(b, "Link");
        Assert.Contains("class=\"INCKEY\">72<", b.Html);
        Assert.Equal("71", LinkOf("72"));

        // The row id of the linked-incidents row that shows 72. The (?!</tr>) keeps the match
        // inside one row.
        string row = Regex.Match(b.Html, "gdLinkedIncidents\\$(r\\d+)\"><td>(?:(?!</tr>).)*class=\"INCKEY\">72<").Groups[1].Value;
        Click(b, "Delete", "gdLinkedIncidents|delete|" + row);
        Assert.DoesNotContain("class=\"INCKEY\">72<", b.Html);
        // Once unlinked, 72's IncidentLink reads "1" rather than 71.
        Assert.Equal("1", LinkOf("72"));
    }

    [Fact]
    public void ServiceRequestLinksTheIncidentsChosenInTheLookupOnce()
    {
        int Links() => Rows("IncidentServiceRequest").Count(e => (string)e.Element("Incident") == "72" && (string)e.Element("ServiceRequest") == "2");
        // This count starts at 0 only because no other test links 72 to request 2.
        Assert.Equal(0, Links());
        for (int i = 0; i < 2; i++)   // the second time the link exists already (LinkExists): no second row
        {
            var b = new Browser(site);
            b.Get("Start.aspx?applet=Welririx.Incident.LinkedIncidentApplet&arg=2&arg=ServiceRequest");
            Assert.Contains("Link selected request to", b.Html);
            PickIncident(b, "72");
            Assert.Contains("name=\"ebLinkTo\" value=\"72\"", b.Html);
            Click(b, "Link");
            Assert.Equal(1, Links());
        }
    }
}
