using Xunit;

[Collection("site")]
public class StartPageTests
{
    readonly Site site;
    public StartPageTests(Site site) { this.site = site; }

    [Fact]
    public void StartPageOffersTheModulesThreeEntries()
    {
        var html = new Browser(site).Get("Default.aspx");
        Assert.Contains("Incident types", html);
        Assert.Contains("Create incident", html);
        Assert.Contains("Look up incidents", html);
    }
}
