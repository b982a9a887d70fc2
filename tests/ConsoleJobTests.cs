/*
 * Drives the incident-type console through a Browser on the shared site fixture, checking the page
 * HTML, the browser's address and the site's stored data after each step. Console opens the start
 * page and follows its incident-types link. Do posts a command string of the kind the rendered
 * controls carry. Node, HasToggle, TypeRow and GridDelete use regular expressions to read node
 * ids, toggles, stored rows and grid delete commands from that HTML or data. Each test builds its
 * categories and types through the tree's menus and popups, and each step acts on the page the
 * previous one left.
 */
using System.Text.RegularExpressions;
using Xunit;
using static TestHelpers;

// The incident-type console as its users work it: from the start page, through the tree's menus,
// the popups and the list grid. Every test makes its own categories and types (unique names).
[Collection("site")]
public class ConsoleJobTests
{
    readonly Site site;
    public ConsoleJobTests(Site site) { this.site = site; }

    Browser Console()
    {
        var b = new Browser(site);
        b.Get("Default.aspx");
        // Opens the href of the start page's IncidentTypes link, and the assertion checks that it
        // led to IncidentDefinition.aspx.
        b.Get(Regex.Match(b.Html, "id=\"IncidentTypes\" href=\"([^\"]*)\"").Groups[1].Value);
        Assert.Contains("IncidentDefinition.aspx", b.Address);
        return b;
    }

    /// <summary>
    /// Fields are passed as name and value pairs, as in ("ebCatName", name), after the command
    /// string.
    /// </summary>
    static string Do(Browser b, string command, params string[] fields) { return b.Post("__wxcmd|" + command, fields); }

    // The node id of the category shown with this name ("Category.<key>").
    static string Node(Browser b, string name)
    {
        // Finds the node-text button the tree renders for key|click|id and accepts only ids of the
        // form Category.<digits>; the name is escaped so it is matched literally.
        var m = Regex.Match(b.Html, "__wxcmd\\|Tree1\\|click\\|(Category\\.\\d+)\" value=\"1\" class=\"wx-node-text\">" + Regex.Escape(name) + "<");
        Assert.True(m.Success, name + " is not in the tree");
        return m.Groups[1].Value;
    }

    static string AddCategory(Browser b, string parentNode, string name)
    {
        // Each step checks the page it lands on: the menu opens the category popup, and the save
        // returns to the console, where Node must find the new category.
        Do(b, "Tree1|menu|" + parentNode + "|OnAddCategory");
        Assert.Contains("IncTypeCategory.aspx", b.Address);
        Do(b, "button1|click", "ebCatName", name);
        Assert.Contains("IncidentDefinition.aspx", b.Address);
        return Node(b, name);
    }

    static void AddType(Browser b, string parentNode, string code, string description)
    {
        Do(b, "Tree1|menu|" + parentNode + "|CreateIncidentRule");
        Assert.Contains("CreateIncidentType.aspx", b.Address);
        Do(b, "menuCommand1|click", "ebIncidentCode", code, "ebDescription", description, "ebExpireDate", "2031-05-06");
        Assert.Contains("IncidentDefinition.aspx", b.Address);
    }

    /// <summary>
    /// The stub tree writes an expand or collapse command for every node not marked NoMore, so no
    /// match means the node is shown as a leaf; the closing quote keeps Category.1 from matching
    /// Category.12.
    /// </summary>
    static bool HasToggle(Browser b, string node) { return Regex.IsMatch(b.Html, "Tree1\\|(expand|collapse)\\|" + node + "\""); }

    // The stored row of the type with this code.
    string TypeRow(string code)
    {
        // Singleline lets . cross line breaks, and the tempered token keeps the match inside one
        // IncidentType element; with no match Value is the empty string, so a Contains check on it
        // fails.
        return Regex.Match(site.Data(), "<IncidentType>(?:(?!</IncidentType>).)*?<IncidentCode>" + code + "</IncidentCode>(?:(?!</IncidentType>).)*", RegexOptions.Singleline).Value;
    }

    // The list grid's delete button of the row showing this code.
    static string GridDelete(Browser b, string code)
    {
        // A row id such as p_gIncidentTypes$r3 gives the command p_gIncidentTypes|delete|r3;
        // without Singleline the row must be on one line of the HTML.
        var m = Regex.Match(b.Html, "<tr id=\"([^\"]*gIncidentTypes)\\$(r\\d+)\">(?:(?!</tr>).)*>" + Regex.Escape(code) + "</td>");
        Assert.True(m.Success, code + " is not in the list");
        return m.Groups[1].Value + "|delete|" + m.Groups[2].Value;
    }

    [Fact]
    public void TheTreeAndTheListShowCategoriesTypesAndSubNodes()
    {
        var b = Console();
        Assert.True(b.Html.IndexOf(">Roads<") < b.Html.IndexOf(">Traffic Signals<"));
        string parent = AddCategory(b, "Root", Unique("P"));
        // B is added before A, so the order check below passes only if siblings are sorted and not
        // kept in insertion order.
        string later = AddCategory(b, parent, Unique("B")), empty = AddCategory(b, parent, Unique("A"));
        Assert.True(b.Html.IndexOf(empty + "\"") < b.Html.IndexOf(later + "\""), "categories are sorted by name");
        string sub = Unique("SUB"), top = Unique("TOP");
        AddType(b, later, sub, "Sub-category type");
        Assert.False(HasToggle(b, empty), "a category with nothing under it has no +");
        Assert.True(HasToggle(b, later));
        AddType(b, "Root", top, "Root type");
        // Substring(9) drops the Category. prefix, so Category.42 gives 42, the key in the type's
        // Category element; a type made under Root is stored with category 1.
        Assert.Contains("<Category>" + later.Substring(9) + "</Category>", TypeRow(sub));
        Assert.Contains("<Category>1</Category>", TypeRow(top));

        // Clicking a category also lists the types of its sub-categories, but not those of its
        // parent; clicking Root lists both.
        Do(b, "Tree1|click|" + parent);
        Assert.Contains(">" + sub + "</td>", b.Html);
        Assert.DoesNotContain(">" + top + "</td>", b.Html);
        Do(b, "Tree1|click|Root");
        Assert.Contains(">" + sub + "</td>", b.Html);
        Assert.Contains(">" + top + "</td>", b.Html);

        // Each level is expanded in turn down to the type node, whose four leaves are named after
        // the type code.
        Do(b, "Tree1|expand|" + parent);
        Do(b, "Tree1|expand|" + later);
        Do(b, "Tree1|expand|Incident." + sub);
        foreach (string leaf in new[] { "IncidentTasks.", "IncidentDetails.", "IncidentEvents.", "IncidentConstraints." })
            Assert.Contains("__wxcmd|Tree1|click|" + leaf + sub + "\"", b.Html);
        Do(b, "Tree1|click|Incident." + sub);
        Assert.Contains("value=\"" + sub + "\"", b.Html);
        Assert.Contains("value=\"Sub-category type\"", b.Html);
        Assert.Contains("value=\"2031-05-06\"", b.Html);
    }

    [Fact]
    public void SearchShowsOnlyTheMatchingBranchesAndAnEmptyKeywordResetsTheTree()
    {
        var b = Console();
        string key = Unique("KW"), category = Unique("S");
        string node = AddCategory(b, "Root", category);
        AddType(b, node, key + "X", "Found by keyword");
        // The keyword is sent in lower case. The tree must then show only the branch leading to
        // the match, and the list must show the type.
        Do(b, "button1|click", "ebIncidentCode", key.ToLowerInvariant());
        Assert.Contains("__wxcmd|Tree1|click|Incident." + key + "X\"", b.Html);
        Assert.Contains(">" + category + "<", b.Html);
        Assert.DoesNotContain(">Traffic Signals<", b.Html);
        Assert.Contains(">" + key + "X</td>", b.Html);
        Do(b, "button1|click", "ebIncidentCode", "");
        Assert.Contains(">Traffic Signals<", b.Html);
    }

    [Fact]
    public void CategoriesAreCreatedRenamedAndDeletedAndRefusedWithTheirMessages()
    {
        var b = Console();
        string name = Unique("P"), child = Unique("C"), renamed = Unique("R");
        string parent = AddCategory(b, "Root", name);
        string node = AddCategory(b, parent, child);
        Assert.Contains("<CategoryName>" + child + "</CategoryName>", site.Data());

        // A second child with the same name under the same parent is refused: the popup stays open
        // with its message, and __fw|close dismisses it.
        Do(b, "Tree1|menu|" + parent + "|OnAddCategory");
        Do(b, "button1|click", "ebCatName", child);
        Assert.Contains("IncTypeCategory.aspx", b.Address);
        Assert.Contains("The category name " + child + " is already used", Messages(b));
        Do(b, "__fw|close");
        string copy = AddCategory(b, "Root", child);   // the name under another parent
        Assert.NotEqual(node, copy);
        Do(b, "Tree1|menu|" + copy + "|OnDeleteCategory");
        Do(b, "Tree1|expand|" + parent);

        // The parent still has a child, so its deletion is refused and its row stays stored.
        Do(b, "Tree1|menu|" + parent + "|OnDeleteCategory");
        Assert.Contains("cannot be deleted", Messages(b));
        Assert.Contains("<CategoryName>" + name + "</CategoryName>", site.Data());

        Do(b, "Tree1|menu|" + node + "|OnUpdateCategory");
        Assert.Contains("value=\"" + child + "\"", b.Html);
        Do(b, "button1|click");   // saved unchanged
        Assert.Equal("", Messages(b));
        Do(b, "Tree1|menu|" + node + "|OnUpdateCategory");
        Do(b, "button1|click", "ebCatName", renamed);
        // Renaming keeps the node id, so Node finds the same Category.<key> under the new name.
        Assert.Equal(node, Node(b, renamed));
        Assert.DoesNotContain(">" + child + "<", b.Html);

        // Deleting the only child leaves the parent with no toggle, and after that the parent
        // itself can be deleted.
        Do(b, "Tree1|menu|" + node + "|OnDeleteCategory");
        Assert.DoesNotContain(renamed, site.Data());
        Assert.False(HasToggle(b, parent));
        Do(b, "Tree1|menu|" + parent + "|OnDeleteCategory");
        Assert.DoesNotContain(name, site.Data());
    }

    [Fact]
    public void ATypeCodeThatIsEmptyHasADotOrUnderscoreOrIsTakenIsRefusedAndCloseSavesNothing()
    {
        var b = Console();
        Do(b, "Tree1|menu|Root|CreateIncidentRule");
        Do(b, "menuCommand1|click", "ebIncidentCode", "");
        Assert.Contains("A value is required.", Messages(b));
        foreach (string bad in new[] { "A.B", "A_B" })
        {
            Do(b, "menuCommand1|click", "ebIncidentCode", bad);
            Assert.Contains("Invalid Character", Messages(b));
        }
        Do(b, "menuCommand1|click", "ebIncidentCode", "POTHOLE");
        Assert.Contains("POTHOLE is already taken.", Messages(b));
        Assert.Contains("CreateIncidentType.aspx", b.Address);
        string code = Unique("NOT");
        // Closing the popup with a code typed in leaves no trace of that code in the data.
        Do(b, "btnClose|click", "ebIncidentCode", code);
        Assert.Contains("IncidentDefinition.aspx", b.Address);
        Assert.DoesNotContain(code, site.Data());
    }

    [Fact] // the seed's incidents are POTHOLEs
    public void TypesAreDeletedFromTheTreeAndTheListButNotWhileIncidentsUseThem()
    {
        var b = Console();
        string node = AddCategory(b, "Root", Unique("D"));
        string first = Unique("DT"), second = Unique("DG"), third = Unique("DS");
        AddType(b, node, first, "Deleted from the tree");
        AddType(b, node, second, "Deleted from the list");
        AddType(b, node, third, "Deleted from a search's list");
        // One type is deleted from the tree's menu, one from the category's list grid and one from
        // the list that a search fills.
        Do(b, "Tree1|menu|Incident." + first + "|OnDeleteIncidentNodeRule");
        Assert.DoesNotContain(first, site.Data());
        Do(b, "Tree1|click|" + node);
        Do(b, GridDelete(b, second));
        Assert.DoesNotContain(second, site.Data());
        var s = Console();   // a fresh console: no node clicked before the search
        Do(s, "button1|click", "ebIncidentCode", third.ToLowerInvariant());
        Do(s, GridDelete(s, third));
        Assert.Equal("", Messages(s));
        Assert.DoesNotContain(third, site.Data());
        Assert.DoesNotContain("Incident." + third + "\"", s.Html);
        Assert.DoesNotContain(">" + third + "</td>", s.Html);

        // Tree.OnCommand acts only on nodes already in its model, so Roads is expanded first to
        // load its type nodes, POTHOLE's among them.
        Do(b, "Tree1|expand|" + Node(b, "Roads"));
        Do(b, "Tree1|menu|Incident.POTHOLE|OnDeleteIncidentNodeRule");
        Assert.Contains("Cannot delete incident type", Messages(b));
        Do(b, "Tree1|click|Root");
        // Deleting from the list is refused with its own message, and the type's row stays stored.
        Do(b, GridDelete(b, "POTHOLE"));
        Assert.Contains("POTHOLE is used by incidents", Messages(b));
        Assert.Contains("<IncidentCode>POTHOLE</IncidentCode>", site.Data());
    }
}
