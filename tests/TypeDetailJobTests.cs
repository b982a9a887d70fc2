/*
 * Drives the incident-type console through a simulated browser to create a fresh incident type,
 * then works its tasks, event types, detail types and workflow constraints by posting command
 * fields and form values. Each step is checked against the returned HTML and against rows read
 * back from the site's XML data. Console makes and saves the type and opens one sub-node, and Rows
 * and TypeKey look stored rows up by the type's key rather than its code. Each test starts from
 * its own code made by Unique.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Xunit;
using static TestHelpers;

// A type's tasks, event types, detail types and workflow constraints, from the incident-type console.
[Collection("site")]
public class TypeDetailJobTests
{
    readonly Site site;
    public TypeDetailJobTests(Site site) { this.site = site; }

    // The console with a new incident type, its sub-node `node` ("IncidentTasks", …) opened.
    Browser Console(string code, string node)
    {
        var b = new Browser(site);
        b.Get("Start.aspx?applet=Welririx.Incident.IncidentTypeBaseApplet");
        b.Post("__wxcmd|Tree1|menu|Root|CreateIncidentRule");
        // The Save button's command name is read off the create dialog's HTML; group 1 captures
        // the name attribute up to its closing quote, and the new code is posted in
        // ebIncidentCode.
        b.Post(Regex.Match(b.Html, "name=\"(__wxcmd\\|[^\"]*)\"[^>]*>Save<").Groups[1].Value, "ebIncidentCode", code);
        // The new type's node "Incident.<code>" has to be expanded before its sub-node
        // "<node>.<code>" can be clicked in the next post.
        b.Post("__wxcmd|Tree1|expand|Incident." + code);
        b.Post("__wxcmd|Tree1|click|" + node + "." + code);
        return b;
    }

    XElement[] Rows(string table, string column, string value)
    {
        // Each child of the data root is one row named after its table; a row matches only when
        // the text of its column element equals value, and a row without that element casts to
        // null and never matches a non-null value.
        return XDocument.Parse(site.Data()).Root.Elements(table).Where(r => (string)r.Element(column) == value).ToArray();
    }

    /// <summary>
    /// Single throws unless exactly one IncidentType row has this code.
    /// </summary>
    string TypeKey(string code) { return (string)Rows("IncidentType", "IncidentCode", code).Single().Element("IncidentTypeKey"); }

    [Fact]
    public void TasksOfATypeAreAddedEditedAndDeletedAndATakenCodeIsRefused()
    {
        string code = Unique("T4");
        var b = Console(code, "IncidentTasks");
        b.Post("__wxcmd|_ctl0_TasksGrid1|add");
        b.Post("__wxcmd|btnSave|click", "ebTaskCode", "INSPECT", "ebDescription", "Inspect", "ebExpireDate", "2030-01-31");
        b.Post("__wxcmd|_ctl0_TasksGrid1|add");
        b.Post("__wxcmd|btnSave|click", "ebTaskCode", "INSPECT");
        // A second add with the same task code must be refused with this message.
        Assert.Contains("INSPECT is already taken.", b.Html);
        // Closes the refused dialog so the tasks grid is on the page again.
        b.Post("__wxcmd|__fw|close");
        b.Post("__wxcmd|_ctl0_TasksGrid1|edit|" + Row(b, "TasksGrid1", "INSPECT"));
        b.Post("__wxcmd|btnSave|click", "ebDescription", "Inspect twice");
        Assert.Contains("Inspect twice", b.Html);
        // Single also proves that the refused duplicate was never stored.
        var task = Rows("IncidentTask", "IncidentType", TypeKey(code)).Single();
        Assert.Equal("Inspect twice", (string)task.Element("TaskDescription"));
        b.Post("__wxcmd|_ctl0_TasksGrid1|delete|" + Row(b, "TasksGrid1", "INSPECT"));
        Assert.Empty(Rows("IncidentTask", "IncidentType", TypeKey(code)));
    }

    [Fact]
    public void EventTypesOfATypeGetADetailPageThroughTheWizardAndATakenCodeIsRefused()
    {
        string code = Unique("T4");
        var b = Console(code, "IncidentEvents");
        b.Post("__wxcmd|_ctl0_EventsGrid1|add");
        b.Post("__wxcmd|btnSave|click", "ebEventCode", "ARRIVE", "ebDescription", "Arrival");
        b.Post("__wxcmd|_ctl0_EventsGrid1|add");
        b.Post("__wxcmd|btnSave|click", "ebEventCode", "ARRIVE");
        Assert.Contains("ARRIVE is already taken.", b.Html);
        b.Post("__wxcmd|__fw|close");
        b.Post("__wxcmd|_ctl0_EventsGrid1|edit|" + Row(b, "EventsGrid1", "ARRIVE"));
        b.Post("__wxcmd|ebDetail|popup");
        // In this wizard, option 1 leads to a new page (name, title, content), option 3 to a grid
        // of existing pages, and option 4 to removing the page.
        b.Post("__wxcmd|btnNext|click", "rbDetail", "1");
        b.Post("__wxcmd|btnSave|click", "ebName", "Arrival" + code, "ebTitle", "Arrival details", "hcContent", "Who came");
        // The first Save stores the page, this one the event type that now points to it.
        b.Post("__wxcmd|btnSave|click");
        // The page's class name is the given name prefixed with "Incident.".
        Assert.Contains("Incident.Arrival" + code, b.Html);
        Assert.Equal("Arrival details", (string)Rows("AgencyPage", "ClassName", "Incident.Arrival" + code).Single().Element("Title"));

        // a second event type picks the page; removing it there is refused while ARRIVE uses it
        b.Post("__wxcmd|_ctl0_EventsGrid1|add");
        b.Post("__wxcmd|btnSave|click", "ebEventCode", "LEAVE", "ebDescription", "Leaving");
        b.Post("__wxcmd|_ctl0_EventsGrid1|edit|" + Row(b, "EventsGrid1", "LEAVE"));
        b.Post("__wxcmd|ebDetail|popup");
        b.Post("__wxcmd|btnNext|click", "rbDetail", "3");
        // Ticking a row posts "<grid>$sel$<row>" with value "1".
        b.Post("__wxcmd|btnSelect|click", "EventDetailGrid$sel$" + Row(b, "EventDetailGrid", "Incident.Arrival" + code), "1");
        b.Post("__wxcmd|ebDetail|popup");
        b.Post("__wxcmd|btnNext|click", "rbDetail", "4");
        // Removing the page is refused because ARRIVE still uses it.
        Assert.Contains("Page Used by incident type " + code + ", detail type Arrival.", b.Html);
        b.Post("__wxcmd|btnSave|click");
        // leave re-reads the data on each call, so it sees saves made later by either browser; it
        // filters by type key since other types may also have a LEAVE event.
        Func<XElement> leave = () => Rows("IncidentEventType", "EventCode", "LEAVE").Single(e => (string)e.Element("IncidentType") == TypeKey(code));
        Assert.Equal("Incident.Arrival" + code, (string)leave().Element("ClassName"));
        // another module opens an event type by its key
        var other = new Browser(site);
        // The applet's arg is the event type's key alone.
        other.Get("Start.aspx?applet=Welririx.Incident.IncidentTypeEventApplet&arg=" + (string)leave().Element("IncidentEventTypeKey"));
        other.Post("__wxcmd|btnSave|click", "ebDescription", "Left");
        Assert.Equal("Left", (string)leave().Element("Description"));

        b.Post("__wxcmd|_ctl0_EventsGrid1|delete|" + Row(b, "EventsGrid1", "ARRIVE"));
        // Deleting ARRIVE is allowed even though LEAVE shares its page, and only LEAVE remains.
        Assert.Equal("LEAVE", (string)Rows("IncidentEventType", "IncidentType", TypeKey(code)).Single().Element("EventCode"));
    }

    [Fact]
    public void DetailTypesGetAPageAndAFormulaAndAPageInUseIsNotRemoved()
    {
        string code = Unique("T4"), page = "Incident.Vehicle" + code;
        var b = Console(code, "IncidentDetails");
        b.Post("__wxcmd|_ctl0_gridIncidentDetails|add");
        // The description and expiry date are posted with the popup command, and the stored row
        // later shows both kept.
        b.Post("__wxcmd|ClassName|popup", "ebDescription", "Vehicle", "ebExpireDate", "2031-12-31");
        b.Post("__wxcmd|btnNext|click", "rbDetail", "1");
        b.Post("__wxcmd|btnSave|click", "ebName", "Vehicle" + code, "ebTitle", "Vehicle", "hcContent", "Plate");
        b.Post("__wxcmd|ebConditionFormula|popup");
        b.Post("__wxcmd|CalcGrid|add");
        b.Post("__wxcmd|btnSave|click", "ebName", "Cars " + code, "ebExpression", "VehicleCount > 1");
        // The formula made in CalcGrid is selected, and its name is copied into
        // ebConditionFormula.
        b.Post("__wxcmd|btnSelect|click", "CalcGrid$sel$" + Row(b, "CalcGrid", "Cars " + code), "1");
        Assert.Equal("Cars " + code, b.Fields()["ebConditionFormula"]);
        b.Post("__wxcmd|btnSave|click");
        b.Post("__wxcmd|_ctl0_gridIncidentDetails|edit|" + Row(b, "gridIncidentDetails", "Vehicle"));
        // The message names the unknown formula.
        b.Post("__wxcmd|btnSave|click", "ebConditionFormula", "Bikes " + code);   // no such formula: not saved
        Assert.Contains("Bikes " + code, Messages(b));
        b.Post("__wxcmd|__fw|close");
        // the formula popup as other modules open it, with the owner and event only
        Assert.Contains("Cars " + code, new Browser(site).Get("Start.aspx?applet=Welririx.Incident.ConditionFormulaPopupApplet&arg=Welririx.Incident.Incident&arg=AddIncidentTypeDetail"));

        b.Post("__wxcmd|_ctl0_gridIncidentDetails|add");
        b.Post("__wxcmd|ClassName|popup", "ebDescription", "Second");
        b.Post("__wxcmd|btnNext|click", "rbDetail", "3");
        b.Post("__wxcmd|btnSelect|click", "DetailTypeGrid$sel$" + Row(b, "DetailTypeGrid", page), "1");
        // A checked cbAlwaysShow is posted as "on" and stored as "Y" in AlwaysShown.
        b.Post("__wxcmd|btnSave|click", "cbAlwaysShow", "on");
        b.Post("__wxcmd|_ctl0_gridIncidentDetails|edit|" + Row(b, "gridIncidentDetails", "Second"));
        b.Post("__wxcmd|ClassName|popup");
        b.Post("__wxcmd|btnNext|click", "rbDetail", "4");
        Assert.Contains("Page Used by incident type " + code + ", detail type Vehicle.", b.Html);
        b.Post("__wxcmd|btnSave|click", "ebDescription", "Second page");

        var details = Rows("IncidentDetailType", "IncidentType", TypeKey(code));
        var first = details.Single(d => (string)d.Element("Description") == "Vehicle");
        // The date is stored as a date-time at midnight.
        Assert.Equal("2031-12-31T00:00:00", (string)first.Element("ExpireDate"));
        // AddOnConditionFormula holds an EventHandler's HandlerKey, whose display name is the
        // formula's name.
        Assert.Equal("Cars " + code, (string)Rows("EventHandler", "HandlerKey", (string)first.Element("AddOnConditionFormula")).Single().Element("HandlerDisplayName"));
        var second = details.Single(d => (string)d.Element("Description") == "Second page");
        Assert.Equal(new[] { page, "Y" }, new[] { (string)second.Element("ClassName"), (string)second.Element("AlwaysShown") });
        b.Post("__wxcmd|_ctl0_gridIncidentDetails|delete|" + Row(b, "gridIncidentDetails", "Second page"));
        // Only the first detail type, Vehicle, remains.
        Assert.Single(Rows("IncidentDetailType", "IncidentType", TypeKey(code)));

        // another module opens a new detail type of an incident type
        var other = new Browser(site);
        // The arg names the owning type as "<class>:<key>".
        other.Get("Start.aspx?applet=Welririx.Incident.IncidentDetailTypeApplet&arg=Welririx.Incident.IncidentType:" + TypeKey(code));
        other.Post("__wxcmd|btnSave|click", "ebDescription", "Third");
        Assert.Single(Rows("IncidentDetailType", "IncidentType", TypeKey(code)), d => (string)d.Element("Description") == "Third");
    }

    [Fact]
    public void AWorkflowChoiceIsAddedUpdatedAndRemovedWhenDefaultAgain()
    {
        string code = Unique("T4");
        var b = Console(code, "IncidentConstraints");
        Assert.Contains("Attachments", b.Html);
        // cell is row r0's gcCreateOption field; replacing "r0" with "r1" addresses the second
        // row.
        const string save = "__wxcmd|_ctl0_IncidentTypeConstraintGrid|save", cell = "_ctl0_IncidentTypeConstraintGrid$c$r0$gcCreateOption";
        Func<XElement[]> stored = () => Rows("IncidentConstraint", "IncidentType", TypeKey(code));
        b.Post(save, cell, "CreateAssetRequired");
        // Row r0 is the Assets workflow item, and one choice stores one constraint row.
        Assert.Equal("Assets", (string)stored().Single().Element("WorkFlowItem"));
        b.Post(save, cell, "CreateAssetDisplayOnly", cell.Replace("r0", "r1"), "CreatePersonsRequired");
        // Constraint rows come back in grid order, and saving updates the first row instead of
        // adding one.
        Assert.Equal(new[] { "CreateAssetDisplayOnly", "CreatePersonsRequired" }, stored().Select(e => (string)e.Element("CreateOption")));
        // Setting both rows back to Default_Create removes their stored constraints.
        b.Post(save, cell, "Default_Create", cell.Replace("r0", "r1"), "Default_Create");
        Assert.Empty(stored());
    }
}
