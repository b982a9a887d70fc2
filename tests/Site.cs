/*
 * Test infrastructure for the job tests. Site starts the web site once per test collection through
 * bash, on free loopback ports and with its own temporary XML data file, and waits until it
 * answers. Browser keeps one user's cookies and last page, builds form posts the way a browser
 * would, and follows redirects itself. TestHelpers reads grid rows and messages from that page.
 * Every class in the "site" collection shares one Site, so data written by one test is seen by
 * later ones.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using Xunit;

// The site as its users run it: build.sh serves web/ on a free port with a fresh copy of the seed data.
public sealed class Site : IDisposable
{
    /// <summary>
    /// Found once by walking up from the test binary's directory.
    /// </summary>
    public static readonly string Root = FindRoot();
    /// <summary>
    /// A new temporary file per Site, handed to the server through WELRIRIX_DATA and deleted on
    /// Dispose.
    /// </summary>
    public readonly string DataFile;
    readonly Process process;
    readonly int port;

    public Site()
    {
        port = FreePort();
        DataFile = Path.Combine(Path.GetTempPath(), "welririx-" + Guid.NewGuid().ToString("N") + ".xml");
        // Output and error are redirected and read asynchronously, so the server cannot block on a
        // full pipe.
        var start = new ProcessStartInfo("bash", "build.sh serve") { WorkingDirectory = Root, UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
        start.EnvironmentVariables["PORT"] = port.ToString();
        // A second free port is needed for the FastCGI side.
        start.EnvironmentVariables["FCGI_PORT"] = FreePort().ToString();
        start.EnvironmentVariables["WELRIRIX_DATA"] = DataFile;
        process = Process.Start(start);
        process.BeginOutputReadLine();
        process.BeginErrorReadLine();
        // Polls the home page every half second for up to three minutes. Once the deadline passes
        // the exception filter is false, so the last failure escapes and the fixture fails.
        var deadline = DateTime.Now.AddMinutes(3);
        while (true)
        {
            try { new Browser(this).Get("Default.aspx"); break; }
            catch (Exception) when (DateTime.Now < deadline) { System.Threading.Thread.Sleep(500); }  // not up yet, or still compiling (504)
        }
    }

    /// <summary>
    /// A leading slash on path is dropped, so "/Default.aspx" and "Default.aspx" give the same URL.
    /// </summary>
    public string Url(string path) { return "http://127.0.0.1:" + port + "/" + path.TrimStart('/'); }

    /// <summary>
    /// Empty until the site first writes its data file.
    /// </summary>
    public string Data() { return File.Exists(DataFile) ? File.ReadAllText(DataFile) : ""; }

    public void Dispose()
    {
        // Sends TERM through kill and waits up to ten seconds; errors are swallowed so the data
        // file is still deleted.
        try { Process.Start("kill", "-TERM " + process.Id).WaitForExit(); process.WaitForExit(10000); } catch { }
        File.Delete(DataFile);
    }

    static int FreePort()
    {
        // Port 0 lets the system choose a port, but the listener is stopped at once, so the port
        // is only free at that moment and not reserved.
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int p = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return p;
    }

    static string FindRoot()
    {
        // Moves up one directory at a time until build.sh is found; trimming the trailing slash
        // makes GetDirectoryName go up a level.
        var dir = AppDomain.CurrentDomain.BaseDirectory;
        while (!File.Exists(Path.Combine(dir, "build.sh"))) dir = Path.GetDirectoryName(dir.TrimEnd('/'));
        return dir;
    }
}

// A browser of one user: cookies, the current page, its form fields, and posts of the rules its buttons name.
public sealed class Browser
{
    readonly Site site;
    /// <summary>
    /// Keeps the session cookie across requests, so one Browser stays one user.
    /// </summary>
    readonly CookieContainer cookies = new CookieContainer();
    /// <summary>
    /// Html and Address describe the last page received and are what Post and the helpers read.
    /// </summary>
    public string Html = "";
    public string Address = "";

    public Browser(Site site) { this.site = site; }

    /// <summary>
    /// Absolute URLs pass through unchanged, and other paths are resolved against the site.
    /// </summary>
    public string Get(string path) { return Send(path.StartsWith("http") ? path : site.Url(path), null); }

    // Posts the current page's form with its fields, the given overrides and the named submit field.
    public string Post(string submitName, params string[] nameValues)
    {
        // Starts from the fields the page would submit. Overrides come in pairs and replace or add
        // fields, and an odd trailing name is ignored.
        var fields = Fields();
        for (int i = 0; i + 1 < nameValues.Length; i += 2) fields[nameValues[i]] = nameValues[i + 1];
        var m = Regex.Match(Html, "<form[^>]*action=\"([^\"]*)\"", RegexOptions.IgnoreCase);
        // The form action is HTML-decoded and resolved against the current address, and a page
        // without a form posts back to itself.
        var action = m.Success ? new Uri(new Uri(Address), HttpUtility.HtmlDecode(m.Groups[1].Value)).ToString() : Address;
        var body = new StringBuilder();
        foreach (var f in fields) body.Append(HttpUtility.UrlEncode(f.Key)).Append('=').Append(HttpUtility.UrlEncode(f.Value)).Append('&');
        // The submit field is sent with value 1, which is how the command reaches the server; a
        // null name posts the form alone.
        if (submitName != null) body.Append(HttpUtility.UrlEncode(submitName)).Append("=1");
        return Send(action, body.ToString());
    }

    // The form fields the page would post: inputs (checked boxes only), selected options, text areas.
    public Dictionary<string, string> Fields()
    {
        var fields = new Dictionary<string, string>();
        foreach (Match m in Regex.Matches(Html, "<input\\b[^>]*>", RegexOptions.IgnoreCase))
        {
            string tag = m.Value, name = Attr(tag, "name"), type = (Attr(tag, "type") ?? "text").ToLower();
            // Buttons are only sent as the chosen submit field, never as form data.
            if (name == null || type == "submit" || type == "button" || type == "image") continue;
            if ((type == "checkbox" || type == "radio") && !Regex.IsMatch(tag, "\\schecked", RegexOptions.IgnoreCase)) continue;
            // Unchecked boxes and radios are skipped, and a checked box without a value posts
            // "on".
            fields[name] = HttpUtility.HtmlDecode(Attr(tag, "value") ?? (type == "checkbox" ? "on" : ""));
        }
        foreach (Match m in Regex.Matches(Html, "<textarea\\b([^>]*)>(.*?)</textarea>", RegexOptions.IgnoreCase | RegexOptions.Singleline))
        {
            var name = Attr(m.Groups[1].Value, "name");
            if (name != null) fields[name] = HttpUtility.HtmlDecode(m.Groups[2].Value);
        }
        foreach (Match m in Regex.Matches(Html, "<select\\b([^>]*)>(.*?)</select>", RegexOptions.IgnoreCase | RegexOptions.Singleline))
        {
            var name = Attr(m.Groups[1].Value, "name");
            var sel = Regex.Match(m.Groups[2].Value, "<option\\b[^>]*selected[^>]*>", RegexOptions.IgnoreCase);
            // Falls back to the first option when none is marked selected.
            if (!sel.Success) sel = Regex.Match(m.Groups[2].Value, "<option\\b[^>]*>", RegexOptions.IgnoreCase);
            if (name != null && sel.Success) fields[name] = HttpUtility.HtmlDecode(Attr(sel.Value, "value") ?? "");
        }
        return fields;
    }

    static string Attr(string tag, string name)
    {
        // Only quoted attribute values are recognised; an unquoted one reads as missing.
        var m = Regex.Match(tag, "\\s" + name + "\\s*=\\s*(\"([^\"]*)\"|'([^']*)')", RegexOptions.IgnoreCase);
        return m.Success ? (m.Groups[2].Success ? m.Groups[2].Value : m.Groups[3].Value) : null;
    }

    string Send(string url, string form)
    {
        for (int hops = 0; hops < 10; hops++)
        {
            var req = (HttpWebRequest)WebRequest.Create(url);
            req.CookieContainer = cookies;
            // Redirects are followed by hand, at most ten hops, so Address ends as the final URL
            // and the cookies are kept.
            req.AllowAutoRedirect = false;
            req.Timeout = 300000;
            if (form != null)
            {
                req.Method = "POST";
                req.ContentType = "application/x-www-form-urlencoded";
                var bytes = Encoding.UTF8.GetBytes(form);
                using (var s = req.GetRequestStream()) s.Write(bytes, 0, bytes.Length);
            }
            HttpWebResponse resp;
            try { resp = (HttpWebResponse)req.GetResponse(); }
            catch (WebException e) when (e.Response != null) { resp = (HttpWebResponse)e.Response; }
            using (resp)
            {
                if ((int)resp.StatusCode >= 300 && (int)resp.StatusCode < 400)
                {
                    url = new Uri(new Uri(url), resp.Headers["Location"]).ToString();
                    // After a redirect the form is dropped, so the next hop is a GET.
                    form = null;
                    continue;
                }
                using (var r = new StreamReader(resp.GetResponseStream())) Html = r.ReadToEnd();
                Address = url;
                // Html and Address are set before the check, and any 4xx or 5xx status fails the
                // test with the page text.
                Assert.True((int)resp.StatusCode < 400, url + " answered " + (int)resp.StatusCode + ":\n" + Html);
                return Html;
            }
        }
        throw new InvalidOperationException("too many redirects");
    }
}

// What the job tests read off a page, and their unique names.
public static class TestHelpers
{
    /// <summary>
    /// The prefix followed by the first eight hex digits of a new Guid, in upper case.
    /// </summary>
    public static string Unique(string prefix) { return prefix + Guid.NewGuid().ToString("N").Substring(0, 8).ToUpperInvariant(); }

    // The row id ("r<N>") of the grid's row that shows text in a cell (the grid's id with or without its _ctl<N>_ prefix).
    public static string Row(Browser b, string grid, string text)
    {
        // The tempered dot keeps the match inside one row, and the text must be a whole text node
        // between > and <; a missing row fails the test.
        var m = Regex.Match(b.Html, "<tr id=\"(?:_ctl\\d+_)?" + Regex.Escape(grid) + "\\$(r\\d+)\">(?:(?!</tr>).)*>" + Regex.Escape(text) + "<", RegexOptions.Singleline);
        Assert.True(m.Success, text + " is not in " + grid);
        return m.Groups[1].Value;
    }

    // The page's messages and validation texts, one a line.
    public static string Messages(Browser b) { return string.Join("\n", Regex.Matches(b.Html, "class=\"wx-(?:message|validation)\">([^<]*)<").Cast<Match>().Select(m => m.Groups[1].Value)); }
}

/// <summary>
/// Gives every class in the "site" collection one shared Site, created before its first test and
/// disposed after its last.
/// </summary>
[CollectionDefinition("site")]
public class SiteCollection : ICollectionFixture<Site> { }
