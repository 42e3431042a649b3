/*
 * Tests the public pages by sending real HTTP requests to the server that the shared WebFixture
 * hosts. Admin clients seed announcements, blog posts and FAQs through the JSON API, and anonymous
 * clients then read the rendered pages to check that the content appears. Browser and
 * PostFormAsync act like a browser: cookies stay in the client and redirects come back unfollowed.
 * This lets a form post pair the antiforgery cookie with the token scraped from the page. One
 * fixture serves the whole class, so data written by one test stays in the database, and the
 * assertions look for distinctive texts rather than exact counts.
 */
using System.Net;
using System.Net.Http.Json;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Mvc.Testing;

namespace PelteDor.Tests;

/// <summary>
/// The public pages (issue 8) through the real server: home, static pages, sitemap, contact form
/// and the redirecting pages.
/// </summary>
public class PublicSiteTests : IClassFixture<WebFixture>
{
    /// <summary>
    /// xUnit builds one fixture per test class through IClassFixture, so every test here talks to
    /// the same server and database.
    /// </summary>
    private readonly WebFixture web;

    public PublicSiteTests(WebFixture web) => this.web = web;

    /// <summary>A browser-like client: keeps cookies, does not follow redirects.</summary>
    internal static HttpClient Browser(WebFixture web) => web.CreateClient(new WebApplicationFactoryClientOptions
    {
        AllowAutoRedirect = false,
        BaseAddress = new Uri("http://localhost/peltedor/"),
    });

    /// <summary>GETs the page and posts its form with the page's antiforgery token.</summary>
    internal static async Task<HttpResponseMessage> PostFormAsync(HttpClient client, string page, string action, params (string Key, string Value)[] fields)
    {
        // The GET also puts the antiforgery cookie into the client, and the POST must send that
        // cookie back with the matching token, so both calls need the same client.
        var html = await client.GetStringAsync(page);
        // The pattern expects the attributes in the order name, type, value. If the rendered
        // markup orders them differently, the match fails and the form is posted with an empty
        // token.
        var token = Regex.Match(html, "name=\"__RequestVerificationToken\" type=\"hidden\" value=\"([^\"]+)\"").Groups[1].Value;
        // The caller's fields go first, in the order given, and the token is appended last.
        var form = fields.Select(f => new KeyValuePair<string, string>(f.Key, f.Value)).Append(new("__RequestVerificationToken", token));
        // Browser clients have AllowAutoRedirect off, so a successful post returns the redirect
        // itself and callers can inspect its Location.
        return await client.PostAsync(action, new FormUrlEncodedContent(form));
    }

    [Fact]
    public async Task Home_ShowsTheAnnouncementPostAndFaqEnteredThroughTheAdmin()
    {
        // EnsureSuccessStatusCode throws on a failed seed, so a broken API fails here instead of
        // at a misleading home-page assertion.
        var admin = web.Client(admin: true);
        (await admin.PostAsJsonAsync("api/announcement", new { title = "연말 휴무 안내", displayType = "banner", isActive = true })).EnsureSuccessStatusCode();
        (await admin.PostAsJsonAsync("api/blog", new { title = "홈에 보일 글", content = "본문", isPublished = true, seoTitle = "홈 글", seoDescription = "설명" })).EnsureSuccessStatusCode();
        (await admin.PostAsJsonAsync("api/faq", new { question = "상담 비용이 있나요?", answer = "첫 상담은 무료입니다.", isActive = true })).EnsureSuccessStatusCode();

        // An empty relative path resolves to the client's base address, which is the home page.
        var home = await web.Client().GetStringAsync("");

        Assert.Contains("연말 휴무 안내", home);
        Assert.Contains("홈에 보일 글", home);
        Assert.Contains("상담 비용이 있나요?", home);
        // This checks that the layout emits a description meta tag, not what the tag contains.
        Assert.Contains("<meta name=\"description\"", home);
    }

    [Fact]
    public async Task ServicesPrivacyTermsAndError_RenderInTheLayout()
    {
        var client = web.Client();
        // Each page must answer 200 and contain a title element, which shows the shared layout
        // wrapped it. Error is included so that requesting the error page directly also renders
        // normally.
        foreach (var page in new[] { "Services", "Privacy", "Terms", "Error" })
        {
            var response = await client.GetAsync(page);
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Contains("<title>", await response.Content.ReadAsStringAsync());
        }
    }

    [Fact]
    public async Task Sitemap_ListsStaticPagesAndPublishedPostsOnly_AsBareXml()
    {
        var admin = web.Client(admin: true);
        (await admin.PostAsJsonAsync("api/blog", new { title = "sitemap-published", content = "x", isPublished = true, seoTitle = "s", seoDescription = "s" })).EnsureSuccessStatusCode();
        (await admin.PostAsJsonAsync("api/blog", new { title = "sitemap-draft", content = "x", isPublished = false })).EnsureSuccessStatusCode();

        // The sitemap is read anonymously, as a crawler would read it.
        var response = await web.Client().GetAsync("Sitemap");
        var xml = await response.Content.ReadAsStringAsync();

        // The sitemap must be served as bare XML: the media type, the XML declaration at the very
        // start and the absence of any html tag all guard against it being wrapped in the page
        // layout.
        Assert.Equal("application/xml", response.Content.Headers.ContentType?.MediaType);
        Assert.StartsWith("<?xml", xml);
        Assert.DoesNotContain("<html", xml);
        // Static pages are listed as absolute URLs built from the test host and the /peltedor/
        // path base.
        Assert.Contains("<loc>http://localhost/peltedor/contact</loc>", xml);
        Assert.Contains("/peltedor/blog/sitemap-published</loc>", xml);
        // The draft's title must not appear anywhere in the document, not just inside a loc
        // element.
        Assert.DoesNotContain("sitemap-draft", xml);
    }

    [Fact]
    public async Task Contact_SubmitsAnInquiry_ThatTheAdminListShows()
    {
        // A browser client is used so that the antiforgery cookie survives from the GET to the
        // POST, and so that the redirect can be observed.
        var client = Browser(web);

        var posted = await PostFormAsync(client, "contact", "contact",
            ("Name", "폼 문의자"), ("Phone", "010-1234-5678"), ("Email", "form@example.com"),
            ("ServiceType", "양도세"), ("Message", "양도세 문의입니다"), ("Agree", "true"));
        // The redirect is followed by hand with the same client, so the next page is read with
        // whatever cookies the post set.
        var after = await client.GetStringAsync(posted.Headers.Location);
        // Reading the admin inquiry list shows the submission was actually stored, not just
        // acknowledged.
        var list = await web.Client(admin: true).GetStringAsync("api/inquiry");

        // A valid submission answers 302 (Redirect) rather than rendering a page.
        Assert.Equal(HttpStatusCode.Redirect, posted.StatusCode);
        Assert.Contains("문의가 접수되었습니다", after);
        Assert.Contains("폼 문의자", list);
        Assert.Contains("양도세 문의입니다", list);
    }

    [Fact]
    public async Task Contact_WithAMissingRequiredField_ShowsTheServiceMessageAndSavesNothing()
    {
        var client = Browser(web);

        // The first post omits Phone and the second omits Message; neither sends Email or Agree.
        var noPhone = await PostFormAsync(client, "contact", "contact", ("Name", "전화없음"), ("Message", "내용"));
        var noMessage = await PostFormAsync(client, "contact", "contact", ("Name", "내용없음"), ("Phone", "010-1234-5678"));
        var list = await web.Client(admin: true).GetStringAsync("api/inquiry");

        // An invalid form is re-rendered with 200 and its validation text instead of being
        // redirected.
        Assert.Equal(HttpStatusCode.OK, noPhone.StatusCode);
        Assert.Contains("올바른 전화번호를 입력하세요.", await noPhone.Content.ReadAsStringAsync());
        Assert.Contains("문의 내용을 입력하세요.", await noMessage.Content.ReadAsStringAsync());
        // Neither name appears in the admin list, so a rejected form writes no row.
        Assert.DoesNotContain("전화없음", list);
        Assert.DoesNotContain("내용없음", list);
    }

    [Fact]
    public async Task InquiryAndFaq_RedirectWhereTheirViewsSay()
    {
        var client = Browser(web);

        // Because this client does not follow redirects, the raw Location headers of the two
        // routes can be read.
        var inquiry = await client.GetAsync("inquiry");
        var faq = await client.GetAsync("faq");

        // OriginalString is compared because the Location value is relative, and a relative Uri
        // has no absolute form.
        Assert.Equal("/peltedor/contact", inquiry.Headers.Location?.OriginalString);
        Assert.Equal("/peltedor/#faq", faq.Headers.Location?.OriginalString);
    }
}
