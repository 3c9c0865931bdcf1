// Talks HTTP to the running module (./lt.sh test starts it on fresh data), as its pages do.
using System.Net;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class LTTests
{
    /// <summary>
    /// Uploads land in this folder, named by the thread's or reply's seqno plus the file's
    /// extension, as the asserts below expect.
    /// </summary>
    const string Files = "/tmp/ERPFILES/OF/LT/";
    /// <summary>
    /// xUnit makes a new instance for each test, so each test has its own client, whose cookie
    /// container keeps the session the pages set across that test's calls.
    /// </summary>
    readonly HttpClient http = new(new HttpClientHandler { CookieContainer = new CookieContainer() })
    {
        BaseAddress = new Uri(Environment.GetEnvironmentVariable("LT_URL") ?? "http://127.0.0.1:8080/")
    };

    Task<string> Get(string url) => http.GetStringAsync(url);

    /// <summary>
    /// Each Table child of the answer's root is one row; the query, winno included, goes to
    /// aoflthItem.aspx unchanged.
    /// </summary>
    async Task<XElement[]> Read(string query) => XDocument.Parse(await Get("aoflthItem.aspx?" + query)).Root.Elements("Table").ToArray();

    /// <summary>
    /// The record is sent inside NewDataSet and Table elements. An rs answer gives back its key,
    /// and any other answer, such as err, is thrown with its full text, which tests use to expect a
    /// refused save.
    /// </summary>
    async Task<string> Save(string winno, string fields)
    {
        var answer = await (await http.PostAsync("aoflthSave.aspx?winno=" + winno, new StringContent("<NewDataSet><Table>" + fields + "</Table></NewDataSet>"))).Content.ReadAsStringAsync();
        return XElement.Parse(answer).Name == "rs" ? XElement.Parse(answer).Value : throw new Exception(answer);
    }

    /// <summary>
    /// Fields go as plain form parts, and each file goes as a part with its file name and text
    /// content.
    /// </summary>
    async Task<string> Post(string url, Dictionary<string, string> fields, params (string name, string file, string content)[] files)
    {
        var form = new MultipartFormDataContent();
        foreach (var field in fields)
            form.Add(new StringContent(field.Value), field.Key);
        foreach (var (name, file, content) in files)
            form.Add(new StringContent(content), name, file);
        return await (await http.PostAsync(url, form)).Content.ReadAsStringAsync();
    }

    async Task<string> NewThread(string lttopno, string title) =>
        await Save("lt_lt_set", $"<leditmode>1</leditmode><lttopno>{lttopno}</lttopno><lttitle>{title}</lttitle><ltdesc>text</ltdesc><userno>U001</userno>");

    /// <summary>
    /// Eight hex digits of a new Guid keep each test's topic apart from other tests and from
    /// earlier runs on the same data.
    /// </summary>
    static string NewTopic() => "T" + Guid.NewGuid().ToString("N")[..8];

    [Fact]
    public async Task DefaultPageLeadsToMainPack()
    {
        // The handler follows redirects, so RequestUri is the last page reached.
        var answer = await http.GetAsync("_default.aspx?pcursys=OF&pcurmodu=LT");
        Assert.EndsWith("/main_pack.aspx", answer.RequestMessage.RequestUri.AbsolutePath);
        Assert.Contains("aoflttopList.aspx", await answer.Content.ReadAsStringAsync());
    }

    [Fact]
    public async Task EveryPageOpens()
    {
        // A topic and a thread give the pages that take keys something to show; each page must
        // render through its closing html tag.
        var lttopno = NewTopic();
        await Save("lt_lt_top", $"<leditmode>1</leditmode><lttopno>{lttopno}</lttopno><lttopdesc>d</lttopdesc>");
        var ltno = await NewThread(lttopno, "t");
        foreach (var page in new[] { "aoflttopList.aspx", "aoflttopReply.aspx", "aoflttopedit.aspx?lttopno=" + lttopno, "aoflthReply.aspx?lttopno=" + lttopno,
            $"aoflthedit.aspx?ltno={ltno}&lttopno={lttopno}", "aofltieditlist.aspx?ltno=" + ltno, "aofltiedit.aspx?ltno=" + ltno })
            Assert.Contains("</html>", await Get(page));
    }

    [Fact]
    public async Task SettingsAreSavedOnceThenDeletedAndLimitTheUploads()
    {
        string Field(string page, string name) => Regex.Match(page, $"name=\"{name}\" value=\"([^\"]*)\"").Groups[1].Value;
        var settings = new Dictionary<string, string> { ["leditmode"] = "2", ["ldoby"] = "U001", ["picsize"] = "", ["filesize"] = "30", ["edate"] = "2026-12-31" };
        var page = await Post("aofltaccbyedit.aspx", settings);
        // An empty picsize comes back as 0, while the other fields come back as sent.
        Assert.Equal(("U001", "0", "30", "2026-12-31"), (Field(page, "ldoby"), Field(page, "picsize"), Field(page, "filesize"), Field(page, "edate")));
        settings["ldoby"] = "U002";
        settings["picsize"] = "20";
        page = await Post("aofltaccbyedit.aspx", settings);
        Assert.Equal(("U002", "20"), (Field(page, "ldoby"), Field(page, "picsize")));
        // The reply edit page's size check carries picsize 20 and filesize 30.
        Assert.Contains("ltSizeOk(f, 20, 30)", await Get("aofltiedit.aspx?ltno=1"));
        // leditmode 3 removes the settings, so the page then shows no ldoby.
        await Post("aofltaccbyedit.aspx", new() { ["leditmode"] = "3" });
        Assert.Equal("", Field(await Get("aofltaccbyedit.aspx"), "ldoby"));
        // Leaves the settings at U001 with zero sizes and no end date for the tests after this
        // one.
        await Post("aofltaccbyedit.aspx", new() { ["leditmode"] = "2", ["ldoby"] = "U001", ["picsize"] = "0", ["filesize"] = "0", ["edate"] = "" });
    }

    [Fact]
    public async Task XmlCallsSaveWhatTheyReadBack()
    {
        var lttopno = NewTopic();
        Assert.Equal(lttopno, await Save("lt_lt_top", $"<leditmode>1</leditmode><lttopno>{lttopno}</lttopno><lttopdesc>first</lttopdesc>"));
        // A second insert of the same lttopno fails, and Save throws its err answer.
        await Assert.ThrowsAsync<Exception>(() => Save("lt_lt_top", $"<leditmode>1</leditmode><lttopno>{lttopno}</lttopno>"));
        await Save("lt_lt_top", $"<leditmode>2</leditmode><lttopno>{lttopno}</lttopno><lttopdesc>second</lttopdesc>");
        // With no winno and an ltno, the read answers with the single topic.
        Assert.Equal("second", (await Read("userno=U001&ltno=" + lttopno)).Single().Element("lttopdesc").Value);

        var older = await NewThread(lttopno, "older");
        var reply = await Save("lt_lt_do", $"<leditmode>1</leditmode><ltno>{older}</ltno><ltidesc>r</ltidesc><userno>U001</userno>");
        var ltno = await NewThread(lttopno, "newer");
        // Created in turn, the older thread, the reply and the newer thread get n, n+1 and n+2, so
        // the newer thread's number is above the reply's.
        Assert.True(int.Parse(ltno) > int.Parse(reply), "threads and replies share one run of seqno");
        // The topic's threads come newest first.
        Assert.Equal(new[] { "newer", "older" }, (await Read($"winno=lt_lt_do&userno=U001&ltno={lttopno}")).Select(t => t.Element("lttitle").Value));
        await Save("lt_lt_set", $"<leditmode>2</leditmode><ltno>{ltno}</ltno><lttitle>changed</lttitle><ltdesc>d</ltdesc>");
        var thread = (await Read($"winno=lt_lt_set&userno=U001&ltno={ltno}")).Single();
        // The thread's read carries the topic's description, and its seqno equals its ltno.
        Assert.Equal(("changed", "second", ltno), (thread.Element("lttitle").Value, thread.Element("lttopdesc").Value, thread.Element("seqno").Value));

        await Save("lt_lt_do", $"<leditmode>2</leditmode><seqno>{reply}</seqno><ltno>{older}</ltno><ltidesc>r2</ltidesc><userno>U002</userno>");
        var rep = (await Read("winno=lt_lt_rep&seqno=" + reply)).Single();
        Assert.Equal(("r2", "U001", "U002"), (rep.Element("ltidesc").Value, rep.Element("userno").Value, rep.Element("modiby").Value));

        await Save("lt_lt_reg", "<leditmode>1</leditmode><userno>U003</userno><username>Cy</username><email>a@x</email>");
        // The second save updates the row the first one inserted, because SaveRegItem tries an
        // update first.
        await Save("lt_lt_reg", "<leditmode>2</leditmode><userno>U003</userno><username>Cy</username><email>cy@example.org</email>");
        Assert.Equal("cy@example.org", (await Read("winno=lt_lt_reg&userno=U003")).Single().Element("email").Value);
    }

    [Fact]
    public async Task DeletingRemovesWhatBelongsToIt()
    {
        var lttopno = NewTopic();
        await Save("lt_lt_top", $"<leditmode>1</leditmode><lttopno>{lttopno}</lttopno>");
        var kept = await NewThread(lttopno, "kept");
        var ltno = await NewThread(lttopno, "gone");
        // The reply carries a vote of 2. flag 2 attaches a file to the reply, and flag 1 attaches
        // one to the kept thread.
        var reply = await Save("lt_lt_do", $"<leditmode>1</leditmode><ltno>{ltno}</ltno><ltidesc>r</ltidesc><userno>U001</userno><votenum>2</votenum>");
        await Post("aoflthpicsave.aspx", new() { ["flag"] = "2", ["subltno"] = reply, ["subpic2"] = "a.txt", ["filetype2"] = ".txt" }, ("file2", "a.txt", "x"));
        await Post("aoflthpicsave.aspx", new() { ["flag"] = "1", ["subltno"] = kept, ["subpic2"] = "a.txt", ["filetype2"] = ".txt" }, ("file2", "a.txt", "x"));
        Assert.True(File.Exists(Files + reply + ".txt"));

        // Deleting the thread takes its reply, the reply's vote and the reply's file with it,
        // while the kept thread remains the topic's only thread.
        await Save("lt_lt_set", $"<leditmode>3</leditmode><ltno>{ltno}</ltno>");
        Assert.Empty(await Read("winno=lt_lt_rep&seqno=" + reply));
        Assert.DoesNotContain("votesum\">2", await Get("aofltieditlist.aspx?ltno=" + ltno));
        Assert.False(File.Exists(Files + reply + ".txt"));
        Assert.Single(await Read($"winno=lt_lt_do&userno=U001&ltno={lttopno}"));

        // Deleting the topic removes the remaining thread and that thread's file.
        await Save("lt_lt_top", $"<leditmode>3</leditmode><lttopno>{lttopno}</lttopno>");
        Assert.Empty(await Read($"winno=lt_lt_set&userno=U001&ltno={kept}"));
        Assert.False(File.Exists(Files + kept + ".txt"));
    }

    [Fact]
    public async Task PicsaveStoresReplacesAndRefuses()
    {
        var ltno = await NewThread(NewTopic(), "files");
        var sent = new Dictionary<string, string> { ["flag"] = "1", ["subltno"] = ltno, ["subpic1"] = "p.gif", ["filetype1"] = ".gif", ["subpic2"] = "a.txt", ["filetype2"] = ".txt", ["back"] = "aoflthedit.aspx?ltno=" + ltno };
        // Both files are stored under the thread's ltno, and the answer links back to the page
        // given in back.
        var page = await Post("aoflthpicsave.aspx", sent, ("file1", "p.gif", "GIF89a"), ("file2", "a.txt", "one"));
        Assert.Contains("Saved.", page);
        Assert.Contains("href=\"aoflthedit.aspx?ltno=" + ltno, page);
        Assert.Equal("one", File.ReadAllText(Files + ltno + ".txt"));

        // The second post names the stored files in fexist1 and fexist2. The answer reports a type
        // error, yet the .pdf replaces the .txt while picname1 stays the .gif.
        page = await Post("aoflthpicsave.aspx", new() { ["flag"] = "1", ["subltno"] = ltno, ["subpic1"] = "p.png", ["filetype1"] = ".png", ["fexist1"] = ltno + ".gif", ["subpic2"] = "b.pdf", ["filetype2"] = ".pdf", ["fexist2"] = ltno + ".txt" },
            ("file1", "p.png", "png"), ("file2", "b.pdf", "two"));
        Assert.Contains("File type error!", page);
        Assert.False(File.Exists(Files + ltno + ".txt"));
        var thread = (await Read($"winno=lt_lt_set&userno=U001&ltno={ltno}")).Single();
        Assert.Equal((ltno + ".gif", ltno + ".pdf"), (thread.Element("picname1").Value, thread.Element("picname2").Value));

        // download=yes sends the file as an attachment, while download=no only names it. A Path
        // that climbs out of the folder gives an Error answer.
        var file = await http.GetAsync($"aofltdownload.aspx?FileName={ltno}.pdf&Path=OF%5CLT&download=yes");
        Assert.Equal(("two", "attachment"), (await file.Content.ReadAsStringAsync(), file.Content.Headers.ContentDisposition.DispositionType));
        file = await http.GetAsync($"aofltdownload.aspx?FileName={ltno}.gif&Path=OF%5CLT&download=no");
        Assert.Equal(("GIF89a", "filename=" + ltno + ".gif"), (await file.Content.ReadAsStringAsync(), string.Join("", file.Content.Headers.GetValues("Content-Disposition"))));
        Assert.StartsWith("Error : ", await Get("aofltdownload.aspx?FileName=passwd&Path=../../../etc&download=no"));

        // Mono's Response.End() now and then lets the page render on, just after the module starts
        Assert.StartsWith("本單據已被刪除!", await Post("aoflthpicsave.aspx", new() { ["flag"] = "1", ["subltno"] = "999999" }));
    }

    [Fact]
    public async Task ThreadPageShowsPostVotesAndRepliesTenToAPage()
    {
        // The apostrophe in the e-mail, and below in the file name, checks that the page writes it
        // as the numeric entity for an apostrophe.
        await Save("lt_lt_reg", "<leditmode>1</leditmode><userno>U004</userno><username>Di</username><email>d'arcy@example.org</email>");
        var ltno = await NewThread(NewTopic(), "paged");
        var first = await Save("lt_lt_do", $"<leditmode>1</leditmode><ltno>{ltno}</ltno><ltidesc>[b]bold[/b]\nnext</ltidesc><userno>U004</userno><votenum>4</votenum>");
        // The edit by U005 with votenum 1 adds a second vote, so the total is 4 + 1 = 5, and the
        // page credits the edit to U005.
        await Save("lt_lt_do", $"<leditmode>2</leditmode><seqno>{first}</seqno><ltno>{ltno}</ltno><ltidesc>[b]bold[/b]\nnext</ltidesc><userno>U005</userno><votenum>1</votenum>");
        // Ten more replies, reply2 to reply11, make eleven in all. At ten a page, that is two
        // pages: the first holds the bold reply and nine others.
        for (var i = 2; i <= 11; i++)
            await Save("lt_lt_do", $"<leditmode>1</leditmode><ltno>{ltno}</ltno><ltidesc>reply{i}</ltidesc><userno>U001</userno><votenum>0</votenum>");
        await Post("aoflthpicsave.aspx", new() { ["flag"] = "2", ["subltno"] = first, ["subpic2"] = "notes.it's", ["filetype2"] = ".it's" }, ("file2", "notes.it's", "x"));

        var page = await Get("aofltieditlist.aspx?ltno=" + ltno);
        Assert.Contains("<b>bold</b><br>next", page);
        Assert.Contains("<a href='mailto:d&#39;arcy@example.org'>", page);
        Assert.Contains(first + ".it&#39;s</a>", page);
        Assert.DoesNotContain(first + ".it's", page);
        Assert.Matches("Edited on \\d{4}-\\d\\d-\\d\\d by U005", page);
        Assert.Contains("votesum\">5<", page);
        Assert.Contains("Pages: 2", page);
        string[] Replies(string html) => Regex.Matches(html, ">(reply\\d+)<").Select(m => m.Groups[1].Value).ToArray();
        Assert.Equal(9, Replies(page).Length);

        // Hidden reads a form field's decoded value. The pager's second link gives the postback
        // target, and posting it back with the view state shows page two, which holds the one
        // reply left over.
        string Hidden(string name) => WebUtility.HtmlDecode(Regex.Match(page, $"name=\"{name}\" id=\"{name}\" value=\"([^\"]*)\"").Groups[1].Value);
        var target = WebUtility.HtmlDecode(Regex.Match(page, "__doPostBack\\(&#39;([^&]+)&#39;,&#39;&#39;\\)\">2<").Groups[1].Value);
        var second = await Post("aofltieditlist.aspx?ltno=" + ltno, new() { ["__EVENTTARGET"] = target, ["__EVENTARGUMENT"] = "", ["__VIEWSTATE"] = Hidden("__VIEWSTATE"), ["__EVENTVALIDATION"] = Hidden("__EVENTVALIDATION") });
        Assert.Single(Replies(second));
        Assert.DoesNotContain(Replies(second)[0], Replies(page));

        // isread=1 shows the thread without links to the reply edit page.
        Assert.DoesNotContain("aofltiedit.aspx", await Get($"aofltieditlist.aspx?ltno={ltno}&isread=1"));
    }
}
