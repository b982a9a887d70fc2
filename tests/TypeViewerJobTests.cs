using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using Xunit;
using static TestHelpers;

// The incident-type viewer (IncidentTypeViewerApplet), opened from the console's tree: its tabs, save, previous /
// next over the tree's types, the tasks / event types / detail types of its tabs, and the console's refresh on close.
[Collection("site")]
public class TypeViewerJobTests
{
    readonly Site site;
    public TypeViewerJobTests(Site site) { this.site = site; }

    // The name of the page's command field that contains part ("Tree1|menu|Incident.X|OpenIncidentNodeRule").
    static string Cmd(Browser b, string part)
    {
        // Attribute values come HTML-encoded, so names are decoded before matching. The first
        // command containing part wins, so part must be specific enough to pick one.
        var names = Regex.Matches(b.Html, "name=\"(__wxcmd\\|[^\"]*)\"").Cast<Match>().Select(m => HttpUtility.HtmlDecode(m.Groups[1].Value));
        var name = names.FirstOrDefault(n => n.Contains(part));
        Assert.True(name != null, "no command " + part + " on " + b.Address + ":\n" + b.Html);
        return name;
    }

    // Presses the last button showing text (a dialog's own Close comes after the framework's).
    static void Click(Browser b, string text, params string[] fields)
    {
        var m = Regex.Matches(b.Html, "<button[^>]*name=\"(__wxcmd\\|[^\"]*)\"[^>]*>([^<]*)</button>").Cast<Match>()
                     .LastOrDefault(x => HttpUtility.HtmlDecode(x.Groups[2].Value) == text);
        Assert.True(m != null, "no button " + text + " on " + b.Address + ":\n" + b.Html);
        b.Post(HttpUtility.HtmlDecode(m.Groups[1].Value), fields);
    }

    static string Value(Browser b, string name)
    {
        // The optional "_ctlN_" prefix lets a control be found with or without its container
        // prefix. A missing field gives null, which is why the NotNull check on ebExpireDate tests
        // that the Information tab is shown.
        var m = Regex.Match(b.Html, "name=\"(_ctl\\d+_)?" + name + "\" value=\"([^\"]*)\"");
        return m.Success ? HttpUtility.HtmlDecode(m.Groups[2].Value) : null;
    }

    // The console showing a new category with the given types (code, description "<code> type").
    Browser Console(string category, params string[] codes)
    {
        var b = new Browser(site);
        b.Get("Start.aspx?applet=Welririx.Incident.IncidentTypeBaseApplet");
        b.Post(Cmd(b, "Tree1|menu|Root|OnAddCategory"));
        Click(b, "Save", "ebCatName", category);
        // The category goes into this pattern unescaped, so it must hold no regex special
        // characters. The node id is read from the tree link whose text is the category.
        var node = Regex.Match(b.Html, "Tree1\\|click\\|(Category\\.\\d+)\"[^>]*>" + category + "<").Groups[1].Value;
        foreach (var code in codes)
        {
            b.Post(Cmd(b, "Tree1|menu|" + node + "|CreateIncidentRule"));
            Click(b, "Save", "ebIncidentCode", code, "ebDescription", code + " type");
            // Each saved type returns to the console, so the next CreateIncidentRule command is
            // found on the tree.
            Assert.Contains("IncidentDefinition.aspx", b.Address);
        }
        return b;
    }

    static void Open(Browser b, string code)
    {
        b.Post(Cmd(b, "Tree1|menu|Incident." + code + "|OpenIncidentNodeRule"));
        Assert.Contains("IncidentTypeViewer.aspx", b.Address);
        Assert.Equal(code, Value(b, "ebIncidentCode"));
    }

    [Fact]
    public void OpenSwitchTabsStepSaveAndCloseRefreshesTheConsole()
    {
        // A, B and C follow one another in the tree. Opening the middle one lets both directions
        // be stepped.
        string p = Unique("V"), a = p + "A", bb = p + "B", c = p + "C";
        var b = Console("Cat " + p, a, bb, c);

        // The type's code, description and the Information tab
        Open(b, bb);
        Assert.Equal(bb + " type", Value(b, "ebDescription"));
        Assert.NotNull(Value(b, "ebExpireDate"));

        // Each tab shows; comments and constraints are read-only
        foreach (var tab in new[] { "tpgComments", "tpgTasks", "tpgEvents", "tpgDetails", "tpgWorkFlowItems" })
        {
            b.Post(Cmd(b, "tpnIncidentInfo|tab|" + tab));
            Assert.Matches("id=\"" + tab + "\">", b.Html);
        }
        Assert.Contains("Attachments", b.Html);
        var constraints = Regex.Match(b.Html, "id=\"_ctl\\d+_IncidentTypeConstraintGrid\".*?</table>", RegexOptions.Singleline).Value;
        // The constraints grid must list exactly 7 work-flow items.
        Assert.Equal(7, Regex.Matches(constraints, "class=\"gcWorkFlowItem\"").Count);
        Assert.DoesNotMatch("<select|<input type=\"text\"", constraints);
        Assert.Matches("<textarea[^>]*HTMLComments1[^>]*readonly", b.Html);

        // Previous / next through the category's types
        Click(b, "Next");
        Assert.Equal(c, Value(b, "ebIncidentCode"));
        // At the last type, Next shows a message and stays on C. The two Previous presses that
        // follow therefore land on A.
        Click(b, "Next");
        Assert.Contains("This is the last one of the list.", b.Html);
        Click(b, "Previous");
        Click(b, "Previous");
        Assert.Equal(a, Value(b, "ebIncidentCode"));
        Click(b, "Next");
        Assert.Equal(bb, Value(b, "ebIncidentCode"));

        // A taken or a bad code is refused on the code box; code, description and expiry date are saved
        Click(b, "Save", "ebIncidentCode", a);
        // Without Singleline, ".*" does not cross a line break, so the message must be on the
        // field's own line.
        Assert.Matches("ebIncidentCode__field.*wx-validation\">" + a + " is already taken", b.Html);
        Click(b, "Save", "ebIncidentCode", bb + ".X");
        Assert.Matches("ebIncidentCode__field[^\\n]*wx-validation", b.Html);
        // The expiry date is posted under its prefixed name, while the other fields use bare
        // names.
        Click(b, "Save", "ebIncidentCode", bb + "Z", "ebDescription", "renamed " + p, "_ctl0_ebExpireDate", "2031-02-03");
        Assert.Contains("The record was saved.", b.Html);
        // The saved values are checked in the stored data, not only on the page.
        Assert.Contains("<IncidentCode>" + bb + "Z</IncidentCode>", site.Data());
        Assert.Contains("2031-02-03", site.Data());

        // The renamed type is found on stepping back to it
        Click(b, "Next");
        Click(b, "Previous");
        Assert.Equal("renamed " + p, Value(b, "ebDescription"));

        // Closing refreshes the console's tree and info panel, with the new code
        Click(b, "Close");
        Assert.Contains("IncidentDefinition.aspx", b.Address);
        Assert.Contains(bb + "Z - renamed " + p, b.Html);
        Assert.Equal("renamed " + p, Value(b, "ebDescription"));
    }

    [Fact]
    public void TasksEventTypesAndDetailTypesAreMaintainedFromTheTabs()
    {
        string p = Unique("V");
        var b = Console("Cat " + p, p);
        Open(b, p);

        // Add (the child dialog), edit (the viewer's own dialog: save, close), delete
        b.Post(Cmd(b, "tpnIncidentInfo|tab|tpgTasks"));
        b.Post(Cmd(b, "TasksGrid1|add"));
        Click(b, "Save", "ebTaskCode", p + "T", "ebDescription", "task");
        Assert.Contains(">" + p + "T<", b.Html);
        // The type is new, so r0 is the only row.
        b.Post(Cmd(b, "TasksGrid1|edit|r0"));
        Click(b, "Save", "ebDescription", "task edited " + p);
        Assert.Contains("task edited " + p, b.Html);
        b.Post(Cmd(b, "TasksGrid1|edit|r0"));
        Click(b, "Close");
        Assert.Contains("IncidentTypeViewer.aspx", b.Address);
        b.Post(Cmd(b, "TasksGrid1|delete|r0"));
        Assert.DoesNotContain(p + "T", site.Data());

        b.Post(Cmd(b, "tpnIncidentInfo|tab|tpgEvents"));
        b.Post(Cmd(b, "EventsGrid1|add"));
        Click(b, "Save", "ebEventCode", p + "E", "ebDescription", "event");
        Assert.Contains(">" + p + "E<", b.Html);
        b.Post(Cmd(b, "EventsGrid1|edit|r0"));
        Click(b, "Save", "ebDescription", "event edited " + p);
        Assert.Contains("event edited " + p, site.Data());
        b.Post(Cmd(b, "EventsGrid1|edit|r0"));
        b.Post(Cmd(b, "ebDetail|popup"));
        Click(b, "Next", "rbDetail", "1");
        Click(b, "Save", "ebName", p + "Page", "ebTitle", "page");
        // This second Save stores the event with the detail page just created.
        Click(b, "Save");
        Assert.Contains(">Incident." + p + "Page<", b.Html);
        b.Post(Cmd(b, "EventsGrid1|edit|r0"));
        Click(b, "Close");
        Assert.Contains("IncidentTypeViewer.aspx", b.Address);
        b.Post(Cmd(b, "EventsGrid1|delete|r0"));
        Assert.DoesNotContain(p + "E", site.Data());

        b.Post(Cmd(b, "tpnIncidentInfo|tab|tpgDetails"));
        b.Post(Cmd(b, "gridIncidentDetails|add"));
        Click(b, "Save", "ebDescription", "detail " + p);
        Assert.Contains(">detail " + p + "<", b.Html);
        b.Post(Cmd(b, "gridIncidentDetails|edit|r0"));
        Click(b, "Save", "ebDescription", "detail edited " + p);
        Assert.Contains(">detail edited " + p + "<", b.Html);
        b.Post(Cmd(b, "gridIncidentDetails|delete|r0"));
        Assert.DoesNotContain("detail edited " + p, site.Data());
    }
}
