/*
 * Tests the admin content screens and their browser clients against the running server that
 * WebFixture provides. Each test builds a client over an HttpClient, with a TokenStore that holds
 * either the admin token or nothing. It then calls the client directly or registers it as a
 * singleton in a bUnit context from WebFixture.Screen and drives the rendered page. Screen tests
 * render MudSnackbarProvider before the page so that result messages appear in its markup. They
 * wait with WaitForAssertion because data loads and saves finish after the first render.
 */
using System.Collections;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using MudBlazor;
using PelteDor.Application.DTOs;
using PelteDor.Domain.Entities;
using PelteDor.Web.Components.Admin.Pages.Announcements;
using PelteDor.Web.Components.Admin.Pages.Blog;
using PelteDor.Web.Components.Admin.Pages.Companies;
using PelteDor.Web.Components.Admin.Pages.Faqs;
using PelteDor.Web.Components.Admin.Services;
using PelteDor.Web.Components.Admin.Services.AdminClients;
using PelteDor.Web.Components.Admin.Shared;

namespace PelteDor.Tests;

/// <summary>
/// Issue 6: the company, FAQ, announcement, blog and common-code screens' clients against the real
/// server.
/// </summary>
public class ContentScreensTests : IClassFixture<WebFixture>
{
    private readonly WebFixture web;

    public ContentScreensTests(WebFixture web) => this.web = web;

    /// <summary>
    /// The base address ends in a slash so that relative routes such as the client methods' own
    /// paths are placed beneath the API prefix; without the slash, URI resolution would replace its
    /// last segment.
    /// </summary>
    private HttpClient Api() => web.Client(path: "/peltedor/api/");
    /// <summary>
    /// The TokenStore is built with a null dependency, where null! only silences the nullable
    /// warning. It holds the fixture's admin token when signedIn is true and no token otherwise, so
    /// tests can see how the server answers an unsigned caller.
    /// </summary>
    private static TokenStore Token(bool signedIn = true) => new(null!) { AccessToken = signedIn ? WebFixture.AdminToken() : null };

    /// <summary>
    /// The browser's NavigationManager, standing at the site's base.
    /// </summary>
    private sealed class SiteNavigation : NavigationManager
    {
        /// <summary>
        /// The base URI and the current URI are both set to baseUri, so the manager reports the
        /// site's base as the page it stands on.
        /// </summary>
        public SiteNavigation(string baseUri) => Initialize(baseUri, baseUri);
    }

    /// <summary>
    /// Unlike the other clients, ApiClient gets an HttpClient at the server root together with a
    /// navigation manager based at the site's /peltedor/ path. Its calls then pass short routes
    /// such as company.
    /// </summary>
    private ApiClient Companies(bool signedIn = true) =>
        new(web.Client(), new SiteNavigation(new Uri(web.Server.BaseAddress, "/peltedor/").ToString()), Token(signedIn));

    [Fact]
    public async Task Companies_CreateListEditAndDelete()
    {
        var api = Companies();
        // Memo is typed as string? because a bare null cannot be an anonymous type member.
        var body = new { companyCode = "C100", companyName = "한빛상사", contactPerson = "홍길동", phone = "02-123-4567", email = "a@b.kr", memo = (string?)null };

        // The second post repeats the same company code; the test expects ApiClient to report that
        // refusal as null rather than throw.
        Assert.NotNull(await api.PostAsync<object>("company", body));
        Assert.Null(await api.PostAsync<object>("company", body));
        // The list is read as dynamic and cast to a string-keyed dictionary holding a data
        // collection of rows and a total, each row itself a dictionary.
        var page = (IDictionary<string, object>)(await api.GetAsync<dynamic>("company?page=1&pageSize=20"))!;
        // Single throws if the C100 row is missing or appears more than once, so the lookup also
        // checks that the duplicate post added nothing.
        var row = ((IEnumerable)page["data"]).Cast<IDictionary<string, object>>().Single(r => (string)r["companyCode"] == "C100");
        var id = (int)row["id"];
        // The update keeps the code unchanged, renames the company and sets isActive to false;
        // fields such as phone are not sent.
        Assert.NotNull(await api.PutAsync<object>($"company/{id}", new { companyCode = "C100", companyName = "한빛상사(주)", isActive = false }));
        var edited = (IDictionary<string, object>)(await api.GetAsync<object>($"company/{id}"))!;
        // The page and the edited row were captured before the delete, so the assertions below
        // compare those snapshots.
        await api.DeleteAsync($"company/{id}");

        Assert.Equal(1, (int)page["total"]);
        Assert.Equal(("한빛상사(주)", false), ((string)edited["companyName"], (bool)edited["isActive"]));
        // A missing row reads back as null, and so does a list requested by a client without a
        // token; both are expected to come back as null rather than as exceptions.
        Assert.Null(await api.GetAsync<object>($"company/{id}"));
        Assert.Null(await Companies(signedIn: false).GetAsync<object>("company?page=1"));
        // Deleting it again is refused, and the caller hears of it.
        await Assert.ThrowsAsync<HttpRequestException>(() => api.DeleteAsync($"company/{id}"));
    }

    [Fact]
    public async Task CompanyEdit_ShowsARefusedUpdateAndStays_ThenSavesAndLeaves()
    {
        var api = Companies();
        // Two companies are created so that C200 already exists when the edit of C201 tries to
        // take that code.
        await api.PostAsync<object>("company", new { companyCode = "C200", companyName = "가온상사" });
        await api.PostAsync<object>("company", new { companyCode = "C201", companyName = "나래상사" });
        var page = (IDictionary<string, object>)(await api.GetAsync<dynamic>("company?page=1&pageSize=20"))!;
        var id = ((IEnumerable)page["data"]).Cast<IDictionary<string, object>>().Where(r => (string)r["companyCode"] == "C201").Select(r => (int)r["id"]).Single();
        // The real ApiClient is registered as IApiClient, so CompanyEdit loads from and saves to
        // the server.
        await using var ctx = WebFixture.Screen(services => services.AddSingleton<IApiClient>(api));
        var snackbar = ctx.Render<MudSnackbarProvider>();
        var navigation = ctx.Services.GetRequiredService<NavigationManager>();
        // The starting URI is kept so that the test can prove a refused save does not navigate
        // away.
        var start = navigation.Uri;
        var edit = ctx.Render<CompanyEdit>(p => p.Add(c => c.Id, id));

        // MudBlazor renders again after a change, so a stale button is looked up once more.
        void Save(string code) => edit.WaitForAssertion(() =>
        {
            // The first input holds the company code, as the value check further down confirms.
            // Any exception in this block makes it run again on the next render, including the
            // Change.
            edit.Find("input").Change(code);
            edit.FindAll("button").Single(b => b.TextContent.Trim() == "수정").Click();
        });

        // Another company's code is refused: the error shows and the page stays.
        edit.WaitForAssertion(() => Assert.Equal("C201", edit.Find("input").GetAttribute("value")));
        Save("C200");
        snackbar.WaitForAssertion(() => Assert.Contains("수정 실패", snackbar.Markup));
        // The refused save leaves the page where it was.
        Assert.Equal(start, navigation.Uri);

        Save("C202");
        snackbar.WaitForAssertion(() => Assert.Contains("고객사가 수정되었습니다.", snackbar.Markup));
        // Navigation can follow the snackbar, so the URI is polled for up to five seconds instead
        // of being checked once.
        Assert.True(SpinWait.SpinUntil(() => navigation.Uri.EndsWith("/peltedor/admin/companies"), 5000));
    }

    [Fact]
    public async Task Faqs_CreateReorderUpdateAndDelete()
    {
        // The FAQ client takes the API-rooted HttpClient, a logger that discards output and the
        // admin token.
        var api = new FaqBrowserClient(Api(), NullLogger<FaqBrowserClient>.Instance, Token());

        var first = await api.CreateAsync(new Faq { Question = "신고 기한은?", Answer = "5월 31일", SortOrder = 1 });
        var second = await api.CreateAsync(new Faq { Question = "수임료는?", Answer = "상담 후 안내", SortOrder = 2 });
        // The sort orders are swapped on the returned objects, which are then sent back whole as
        // updates.
        first!.SortOrder = 2; second!.SortOrder = 1;
        await api.UpdateAsync(first.Id, first);
        var updated = await api.UpdateAsync(second.Id, second);
        // After the swap, ordering by SortOrder should put the second FAQ ahead of the first.
        var ordered = (await api.GetAllAsync()).OrderBy(f => f.SortOrder).Select(f => f.Id).ToList();
        Assert.True(await api.DeleteAsync(first.Id));

        Assert.Equal(1, updated!.SortOrder);
        Assert.Equal([second.Id, first.Id], ordered);
        Assert.Equal([second.Id], (await api.GetAllAsync()).Select(f => f.Id));
        // An empty question is refused, and CreateAsync is expected to return null rather than
        // throw.
        Assert.Null(await api.CreateAsync(new Faq { Question = "", Answer = "답" }));
    }

    [Fact]
    public async Task FaqList_MovesAnItemDownPastANeighbourOfTheSameOrder()
    {
        var api = new FaqBrowserClient(Api(), NullLogger<FaqBrowserClient>.Instance, Token());
        // Both FAQs get SortOrder 50, so moving one down has to break a tie rather than swap two
        // distinct orders.
        await api.CreateAsync(new Faq { Question = "같은 순서 가", Answer = "가", SortOrder = 50 });
        await api.CreateAsync(new Faq { Question = "같은 순서 나", Answer = "나", SortOrder = 50 });
        await using var ctx = WebFixture.Screen(services => services.AddSingleton<IFaqBrowserClient>(api));
        var page = ctx.Render<FaqList>();
        // Only rows with the shared marker text are kept, and each maps to 가 or 나, which gives the
        // order the table shows them in.
        List<string> Order() => page.FindAll("tbody tr").Select(r => r.TextContent).Where(t => t.Contains("같은 순서"))
            .Select(t => t.Contains("같은 순서 가") ? "가" : "나").ToList();

        // Waits until the list has loaded its rows before reading the order.
        page.WaitForElements("tbody tr");
        var before = Order();
        // Clicks the second button of the first marked row, which the test expects to move that
        // row down.
        page.FindAll("tbody tr").First(r => r.TextContent.Contains("같은 순서")).QuerySelectorAll("button")[1].Click();

        // Enumerable.Reverse is called statically because List.Reverse reverses in place and
        // returns nothing. For example, [가, 나] must become [나, 가].
        page.WaitForAssertion(() => Assert.Equal(Enumerable.Reverse(before), Order()));
    }

    [Fact]
    public async Task Announcements_CreateListAndUpdate()
    {
        var api = new AnnouncementBrowserClient(Api(), NullLogger<AnnouncementBrowserClient>.Instance, Token());

        var created = await api.CreateAsync(new AnnouncementDto { Title = "신고 기간 안내", SortOrder = 3 });
        // The update sends a fresh DTO holding only a title and IsActive false.
        var updated = await api.UpdateAsync(created!.Id, new AnnouncementDto { Title = "신고 기간 연장", IsActive = false });

        Assert.Equal(("신고 기간 연장", false), (updated!.Title, updated.IsActive));
        Assert.Contains(await api.GetAllAsync(), a => a.Id == created.Id && a.Title == "신고 기간 연장");
        // A title made only of white space is refused on create, and an empty one on update; both
        // calls return null.
        Assert.Null(await api.CreateAsync(new AnnouncementDto { Title = " " }));
        Assert.Null(await api.UpdateAsync(created.Id, new AnnouncementDto { Title = "" }));
    }

    [Fact]
    public async Task AnnouncementEdit_StaysOnTheFormWhenTheSaveIsRefused()
    {
        // The announcement client has no token, so the server refuses the save. The common-code
        // client below is signed in, so the form can still load its display types.
        var api = new AnnouncementBrowserClient(Api(), NullLogger<AnnouncementBrowserClient>.Instance, Token(signedIn: false));
        await using var ctx = WebFixture.Screen(services => services.AddSingleton<IAnnouncementBrowserClient>(api)
            .AddSingleton<ICommonCodeBrowserClient>(new CommonCodeBrowserClient(Api(), Token(), NullLogger<CommonCodeBrowserClient>.Instance)));
        // MudBlazor components that open popovers need a MudPopoverProvider in the render tree.
        ctx.Render<MudPopoverProvider>();
        var snackbar = ctx.Render<MudSnackbarProvider>();
        var navigation = ctx.Services.GetRequiredService<NavigationManager>();
        var start = navigation.Uri;
        // No Id is passed, so the form starts as a new announcement.
        var edit = ctx.Render<AnnouncementEdit>();

        // MudBlazor renders again once the display types load, so a stale button is looked up once more.
        edit.WaitForAssertion(() =>
        {
            edit.Find("input").Change("거절될 공지");
            edit.FindAll("button").Single(b => b.TextContent.Trim() == "저장").Click();
        });

        snackbar.WaitForAssertion(() => Assert.Contains("저장 실패", snackbar.Markup));
        // The button reads 저장 again once the save has run to its end.
        edit.WaitForAssertion(() => Assert.Single(edit.FindAll("button"), b => b.TextContent.Trim() == "저장"));
        // After the failure the page has not navigated, and the typed title is still in the field.
        Assert.Equal(start, navigation.Uri);
        Assert.Equal("거절될 공지", edit.Find("input").GetAttribute("value"));
    }

    [Fact]
    public async Task AnnouncementList_IsInTheMenuAndDeletesARowOnceConfirmed()
    {
        var api = new AnnouncementBrowserClient(Api(), NullLogger<AnnouncementBrowserClient>.Instance, Token());
        var created = await api.CreateAsync(new AnnouncementDto { Title = "지난 공지" });
        await using var ctx = WebFixture.Screen(services => services.AddSingleton<IAnnouncementBrowserClient>(api));
        // The list is rendered inside AdminShell, so one render can check both the menu links and
        // the table.
        var shell = ctx.Render<AdminShell>(p => p.AddChildContent<AnnouncementList>());

        // Each menu link must appear exactly once.
        Assert.Single(shell.FindAll("a[href='/peltedor/admin/announcements']"));
        Assert.Single(shell.FindAll("a[href='/peltedor/admin/common-codes']"));
        var row = shell.WaitForElements("tbody tr").Single(r => r.TextContent.Contains("지난 공지"));
        // The row's delete button only opens a confirmation dialog.
        row.QuerySelectorAll("button").Single(b => b.TextContent.Trim() == "삭제").Click();
        // The dialog has its own 삭제 button, and only that click deletes the row.
        shell.WaitForElements(".mud-dialog button").Single(b => b.TextContent.Trim() == "삭제").Click();

        shell.WaitForAssertion(() => Assert.DoesNotContain("지난 공지", shell.Markup));
        // The row has gone from both the rendered table and the server's list.
        Assert.DoesNotContain(await api.GetAllAsync(), a => a.Id == created!.Id);
    }

    [Fact]
    public async Task Blog_CreatePublishArchiveRestoreWithCategories()
    {
        // The schema seeds the categories whose slugs the tax season calendar names.
        var categories = await new CategoryBrowserClient(Api(), NullLogger<CategoryBrowserClient>.Instance).GetAllAsync();
        var api = new BlogBrowserClient(Api(), NullLogger<BlogBrowserClient>.Instance, Token());
        // categories[1] relies on the seed order, which the slug assertion below fixes as
        // year-end-settlement.
        var draft = new CreateBlogPostDto { Title = "연말정산 준비물", Content = "본문", CategoryId = categories[1].Id };

        var post = await api.CreateAsync(draft);
        // This publish request leaves out the category and the SEO fields and is expected to
        // return false; the next request supplies them and succeeds.
        Assert.False(await api.TogglePublishAsync(post!.Id, new CreateBlogPostDto { Title = draft.Title, Content = draft.Content, IsPublished = true }));
        Assert.True(await api.TogglePublishAsync(post.Id, new CreateBlogPostDto { Title = draft.Title, Content = draft.Content, CategoryId = draft.CategoryId, SeoTitle = "연말정산", SeoDescription = "준비물", IsPublished = true }));
        var loaded = await api.GetByIdAsync(post.Id);
        var (listed, total) = await api.GetAdminPagedAsync();
        // DeleteAsync archives the post rather than erasing it: the post then appears in the
        // archived list, drops out of the admin list, and RestoreAsync brings it back.
        Assert.True(await api.DeleteAsync(post.Id));
        var (archived, _) = await api.GetArchivedPagedAsync();
        var (afterDelete, _) = await api.GetAdminPagedAsync();
        Assert.True(await api.RestoreAsync(post.Id));

        Assert.Equal(["vat", "year-end-settlement", "corporate-tax", "income-tax", "real-estate-tax"], categories.Select(c => c.Slug));
        Assert.Equal(("연말정산", true, draft.CategoryId), (categories[1].Name, loaded!.IsPublished, loaded.CategoryId));
        // The admin list is expected to hold exactly this post, with a total of one.
        Assert.Equal((post.Id, 1), (listed.Single().Id, total));
        Assert.Equal([post.Id], archived.Select(p => p.Id));
        Assert.Empty(afterDelete);
        Assert.Equal([post.Id], (await api.GetAdminPagedAsync()).Items.Select(p => p.Id));
    }

    [Fact]
    public async Task BlogCreate_ReportsASaveThatCannotReachTheServer_AndKeepsThePost()
    {
        // Nothing listens on this local port, so the post request fails as on a lost network.
        var offline = new HttpClient { BaseAddress = new Uri("http://127.0.0.1:1/peltedor/api/") };
        // Categories come from the real server so that the form can load. Only the blog client
        // points at the unreachable address, so only the save request fails.
        await using var ctx = WebFixture.Screen(services => services
            .AddSingleton<ICategoryBrowserClient>(new CategoryBrowserClient(Api(), NullLogger<CategoryBrowserClient>.Instance))
            .AddSingleton<IBlogBrowserClient>(new BlogBrowserClient(offline, NullLogger<BlogBrowserClient>.Instance, Token())));
        ctx.Render<MudPopoverProvider>();
        var snackbar = ctx.Render<MudSnackbarProvider>();
        var page = ctx.Render<BlogCreate>();

        // The first input is the title and the textarea is the body.
        page.Find("input").Change("끊긴 저장");
        page.Find("textarea").Change("본문");
        page.FindAll("button").Single(b => b.TextContent.Trim() == "저장").Click();

        // A connection failure is expected to show the same failure snackbar as a refusal, with
        // the page still standing.
        snackbar.WaitForAssertion(() => Assert.Contains("저장 실패", snackbar.Markup));
        Assert.Equal("끊긴 저장", page.Find("input").GetAttribute("value"));
    }

    [Fact]
    public async Task CommonCodes_ListGroupsAddEditAndDelete()
    {
        // This client takes the token before the logger, unlike the other clients.
        var api = new CommonCodeBrowserClient(Api(), Token(), NullLogger<CommonCodeBrowserClient>.Instance);

        // Upserting the same group and value twice updates the code instead of adding a second
        // one, and the later name is the one read back.
        Assert.True(await api.UpsertAsync(new CommonCode { CodeGroup = "FAQ_CATEGORY", CodeValue = "VAT", CodeName = "부가가치세", SortOrder = 9 }));
        Assert.True(await api.UpsertAsync(new CommonCode { CodeGroup = "FAQ_CATEGORY", CodeValue = "VAT", CodeName = "부가세", SortOrder = 9 }));
        // A code value containing a space is refused, and UpsertAsync returns false.
        Assert.False(await api.UpsertAsync(new CommonCode { CodeGroup = "FAQ_CATEGORY", CodeValue = "BAD VALUE", CodeName = "x" }));
        var groups = await api.GetGroupsAsync();
        var code = await api.GetAsync("FAQ_CATEGORY", "VAT");
        Assert.True(await api.DeleteAsync("FAQ_CATEGORY", "VAT"));

        Assert.Contains("FAQ_CATEGORY", groups);
        Assert.Equal("부가세", code!.CodeName);
        Assert.DoesNotContain(await api.GetByGroupAsync("FAQ_CATEGORY"), c => c.CodeValue == "VAT");
        // A signed-out client gets an empty group list rather than an exception.
        Assert.Empty(await new CommonCodeBrowserClient(Api(), Token(signedIn: false), NullLogger<CommonCodeBrowserClient>.Instance).GetGroupsAsync());
    }
}
