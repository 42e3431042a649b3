/*
 * Drives the admin browser clients against the real server and renders admin Blazor pages with
 * bUnit. All clients share one HttpClient rooted at the /peltedor/api/ path and a TokenStore
 * preloaded with the admin token. Most tests create their own client record through NewClientAsync
 * under a distinct name, then filter results by that record's id or name, because the class shares
 * one database. Screen tests register the live browser clients in the bUnit container and render
 * the MudBlazor popover, dialog and snackbar providers before the page, so that those elements
 * have a host. Several tests finish by checking how refused input surfaces to the caller: as null,
 * as 0 or as a thrown exception.
 */
using System.Net;
using System.Net.Http.Json;
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using MudBlazor;
using MudBlazor.Services;
using PelteDor.Application.DTOs;
using PelteDor.Application.Seasonal;
using PelteDor.Domain.Entities;
using PelteDor.Web.Components.Admin.Pages;
using PelteDor.Web.Components.Admin.Services;
using PelteDor.Web.Components.Admin.Services.AdminClients;
using PelteDor.Web.Components.Admin.Shared;

namespace PelteDor.Tests;

/// <summary>
/// The admin screens of issue 7 through their browser clients, against the real server.
/// </summary>
public class TaxAndRevenueScreensTests : IClassFixture<WebFixture>
{
    private readonly WebFixture web;
    private readonly HttpClient api;
    /// <summary>
    /// The TokenStore is built with a null dependency and given the admin token directly, so the
    /// browser clients carry it without any sign-in step.
    /// </summary>
    private readonly TokenStore tokens = new(null!) { AccessToken = WebFixture.AdminToken() };

    public TaxAndRevenueScreensTests(WebFixture web)
    {
        this.web = web;
        // The trailing slash matters. Relative routes such as taxprofile/{id} resolve beneath
        // api/, whereas without the slash the Uri rules would replace the last path segment.
        api = web.Client(admin: true, path: "/peltedor/api/");
    }

    private async Task<int> NewClientAsync(string name)
    {
        var clients = new ClientBrowserClient(api, NullLogger<ClientBrowserClient>.Instance, tokens);
        // The null-forgiving operator assumes creation succeeded; a null result would throw here
        // rather than hand back a bad id.
        return (await clients.CreateAsync(new CreateClientDto { Name = name }))!.Id;
    }

    /// <summary>A screen with the client and common-code lists that the forms here read.</summary>
    private BunitContext Screen(Action<IServiceCollection> services) => WebFixture.Screen(all =>
    {
        // Forms on these screens read the client and common-code lists, so every screen gets the
        // live clients for both.
        all.AddSingleton<IClientBrowserClient>(new ClientBrowserClient(api, NullLogger<ClientBrowserClient>.Instance, tokens));
        all.AddSingleton<ICommonCodeBrowserClient>(new CommonCodeBrowserClient(api, tokens, NullLogger<CommonCodeBrowserClient>.Instance));
        // The test's own registrations are added after the defaults, and Microsoft DI resolves a
        // single service from its last registration, so a test can override one.
        services(all);
    });

    [Fact]
    public async Task TaxFilings_AddMarkFiledAndDelete()
    {
        var filings = new TaxFilingBrowserClient(api, NullLogger<TaxFilingBrowserClient>.Instance, tokens);
        var clientId = await NewClientAsync("신고고객");

        // No Status is set here; the first read shows that the server starts the filing as
        // pending.
        var created = await filings.CreateAsync(new TaxFiling { ClientId = clientId, FilingType = "부가가치세", DueDate = DateTime.Today.AddDays(10) });
        var pending = await filings.GetAllAsync();
        // The returned entity is changed in place and sent back whole, so only Status differs from
        // what was stored.
        created!.Status = "filed";
        await filings.UpdateAsync(created.Id, created);
        // Filtering by this client's id leaves out filings that other tests left in the shared
        // database.
        var afterFiled = (await filings.GetAllAsync()).Where(f => f.ClientId == clientId);
        var deleted = await filings.DeleteAsync(created.Id);

        // The list joins in the client's name, so the row can be checked against the name given at
        // creation.
        Assert.Contains(pending, f => f.Id == created.Id && f.ClientName == "신고고객" && f.Status == "pending");
        Assert.Equal("filed", Assert.Single(afterFiled).Status);
        Assert.True(deleted);
        // After the delete, the per-client query returns an empty list rather than null.
        Assert.Empty(await filings.GetByClientIdAsync(clientId));
        // A filing without a type is refused, and the client reports it as null.
        Assert.Null(await filings.CreateAsync(new TaxFiling { ClientId = clientId, FilingType = "", DueDate = DateTime.Today }));
    }

    [Fact]
    public async Task FilingSchedules_CreateCompleteAndDelete()
    {
        var schedules = new TaxFilingScheduleBrowserClient(api, tokens, NullLogger<TaxFilingScheduleBrowserClient>.Instance);
        var clientId = await NewClientAsync("일정고객");

        // CreateAsync returns the new schedule's id; the last argument is the year the filing
        // belongs to.
        var id = await schedules.CreateAsync(clientId, "종합소득세", DateTime.Today.AddDays(5), DateTime.Today.Year);
        await schedules.MarkCompletedAsync(id);
        var completed = await schedules.GetByClientIdAsync(clientId);
        // The schedule falls due within the 30 days but is already completed, so the upcoming list
        // must leave it out.
        var upcoming = await schedules.GetUpcomingDuesAsync(30);
        await schedules.DeleteAsync(id);

        Assert.Equal("completed", Assert.Single(completed).Status);
        Assert.DoesNotContain(upcoming, s => s.Id == id);
        // Reading a deleted schedule by id yields null instead of throwing.
        Assert.Null(await schedules.GetByIdAsync(id));
        // A due date in the past is refused: the client gives 0.
        Assert.Equal(0, await schedules.CreateAsync(clientId, "종합소득세", DateTime.Today.AddDays(-1), DateTime.Today.Year));
    }

    [Fact]
    public async Task FilingSchedules_CountDownToTheDueDateShiftedPastTheWeekend()
    {
        var schedules = new TaxFilingScheduleBrowserClient(api, tokens, NullLogger<TaxFilingScheduleBrowserClient>.Instance);
        var clientId = await NewClientAsync("주말마감고객");
        var today = DateTime.Today;
        // This finds a Saturday at least a week ahead. The modulo term counts the days until the
        // next Saturday, with 0 when today is Saturday, and then 7 is added. On a Wednesday (3)
        // that gives (6 − 3 + 7) % 7 = 3, plus 7 = 10 days; on a Saturday it gives 0 + 7 = 7. The
        // date is therefore always in the future, which CreateAsync requires.
        var saturday = today.AddDays(7 + ((int)DayOfWeek.Saturday - (int)today.DayOfWeek + 7) % 7);
        await schedules.CreateAsync(clientId, "부가가치세", saturday, saturday.Year);
        // The expected date comes from the same BusinessDayCalculator the page uses, so the
        // weekend date is moved to a business day.
        var effective = BusinessDayCalculator.GetEffectiveDueDate(DateOnly.FromDateTime(saturday));
        await using var ctx = Screen(services => services.AddSingleton<ITaxFilingScheduleBrowserClient>(schedules));
        // MudBlazor popovers need a provider rendered in the same context before the page.
        ctx.Render<MudPopoverProvider>();

        var page = ctx.Render<TaxFilingSchedules>();

        // The expected cell text is the effective date followed by the day count. For example, a
        // Saturday 10 days out that moves to Monday is 12 days away, giving yyyy-MM-dd(D-12).
        var expected = $"{effective:yyyy-MM-dd}(D-{effective.DayNumber - DateOnly.FromDateTime(today).DayNumber})";
        // WaitForAssertion retries while the page loads its data asynchronously. Single fails if
        // this client's name appears on more than one row.
        page.WaitForAssertion(() => Assert.Contains(expected, page.FindAll("tbody tr").Single(r => r.TextContent.Contains("주말마감고객")).TextContent));
    }

    [Fact]
    public async Task TaxProfiles_CreateUpdateAndDelete()
    {
        var profiles = new TaxProfileBrowserClient(api, tokens, NullLogger<TaxProfileBrowserClient>.Instance);
        var clientId = await NewClientAsync("프로필고객");

        var id = await profiles.CreateAsync(clientId, "개인");
        // This first update sets every field; the two updates after it test what is kept when a
        // field is missing.
        await profiles.UpdateAsync(id, "법인", accountingMethod: "복식부기", nextFilingDueDate: new DateTime(2027, 3, 31), taxRiskLevel: "high");
        // A blank accounting method keeps the stored one.
        await profiles.UpdateAsync(id, null, accountingMethod: null, nextFilingDueDate: new DateTime(2027, 3, 31), taxRiskLevel: "high");
        // A caller that sends no risk level keeps the stored one.
        (await api.PutAsJsonAsync($"taxprofile/{id}", new { accountingMethod = "복식부기", nextFilingDueDate = new DateTime(2027, 3, 31) })).EnsureSuccessStatusCode();
        // This is read after all three updates, so it reflects the combined result.
        var updated = (await profiles.GetAllAsync()).Single(p => p.Id == id);
        await profiles.DeleteAsync(id);

        // BusinessType is still the value from the first update, which shows that the null
        // business type in the second update also kept the stored value.
        Assert.Equal(("법인", "복식부기", "high"), (updated.BusinessType, updated.AccountingMethod, updated.TaxRiskLevel));
        Assert.DoesNotContain(await profiles.GetAllAsync(), p => p.Id == id);
        // A business type made only of whitespace is refused, and the client reports that as 0.
        Assert.Equal(0, await profiles.CreateAsync(clientId, " "));
    }

    [Fact]
    public async Task TaxProfiles_SpecialNotesAreSavedOnCreateAndEdit_AndShownAgain()
    {
        var profiles = new TaxProfileBrowserClient(api, tokens, NullLogger<TaxProfileBrowserClient>.Instance);
        var clientId = await NewClientAsync("메모고객");
        // The profile starts with no notes, so any notes read later came from the screen.
        await profiles.CreateAsync(clientId, "개인");
        await using var ctx = Screen(services => services.AddSingleton<ITaxProfileBrowserClient>(profiles));
        ctx.Render<MudPopoverProvider>();
        var snackbar = ctx.Render<MudSnackbarProvider>();
        var page = ctx.Render<TaxProfiles>();
        // Find throws until the form has rendered, so the fill-and-click runs inside
        // WaitForAssertion and is retried until the elements exist.
        void Save(string notes) => page.WaitForAssertion(() =>
        {
            page.Find("textarea").Change(notes);
            page.Find("#btn-save-profile").Click();
        });
        // Clicking this client's row loads its profile into the form.
        void Open() => page.WaitForElements("tbody tr").Single(r => r.TextContent.Contains("메모고객")).Click();

        Open();
        Save("창업 감면 대상");
        snackbar.WaitForAssertion(() => Assert.Contains("세무 프로필이 수정되었습니다.", snackbar.Markup));
        // Opened again on a fresh visit, the profile shows its notes. A new profile goes to the
        // newest client, who has none yet.
        var newClientId = await NewClientAsync("신규고객");
        // A fresh render builds a new page that reloads from the server, so the notes it shows
        // come from storage and not from the earlier page's state.
        page = ctx.Render<TaxProfiles>();
        Open();
        // SpinUntil polls for up to 10000 ms and returns false on timeout, which fails the
        // assertion.
        Assert.True(SpinWait.SpinUntil(() => page.Find("textarea").GetAttribute("value") == "창업 감면 대상", 10000));
        // The add button switches the form to a new profile.
        page.Find("#btn-add-profile").Click();
        // The business type is picked as its select would pick it.
        await page.InvokeAsync(() => page.FindComponents<CommonCodeSelect>()[0].Instance.ValueChanged.InvokeAsync("개인"));
        Save("신규 메모");
        snackbar.WaitForAssertion(() => Assert.Contains("세무 프로필이 추가되었습니다.", snackbar.Markup));

        // Both profiles are checked by client id, so the edit and the new entry each kept their
        // own notes.
        var stored = await profiles.GetAllAsync();
        Assert.Contains(stored, p => p.ClientId == clientId && p.SpecialNotes == "창업 감면 대상");
        Assert.Contains(stored, p => p.ClientId == newClientId && p.SpecialNotes == "신규 메모");
    }

    [Fact]
    public async Task ConsultingActivities_CreateUpdateAndDelete()
    {
        var activities = new ConsultingActivityBrowserClient(api, tokens, NullLogger<ConsultingActivityBrowserClient>.Instance);
        var clientId = await NewClientAsync("상담고객");

        // Create returns the new activity's id.
        var id = await activities.CreateAsync(clientId, "전화상담", DateTime.Today, "부가세 문의");
        // The update passes only an outcome and a follow-up date; the next read shows the type and
        // description are left as created.
        await activities.UpdateAsync(id, "자료 요청함", DateTime.Today);
        var byClient = await activities.GetByClientIdAsync(clientId);
        // The activity counts as a pending follow-up once the update has given it a follow-up
        // date.
        var followups = await activities.GetPendingFollowupsAsync();
        var one = await api.GetFromJsonAsync<ConsultingActivity>($"consultingactivity/{id}");
        // A refused update or delete reaches the caller, which reports it.
        var signedOut = new ConsultingActivityBrowserClient(web.Client(path: "/peltedor/api/"), new TokenStore(null!), NullLogger<ConsultingActivityBrowserClient>.Instance);
        // The signed-out client uses an unauthenticated HttpClient and an empty TokenStore. Its
        // update and delete throw HttpRequestException rather than returning a result.
        await Assert.ThrowsAsync<HttpRequestException>(() => signedOut.UpdateAsync(id, "거절", null));
        await Assert.ThrowsAsync<HttpRequestException>(() => signedOut.DeleteAsync(id));
        await activities.DeleteAsync(id);

        // The update changes outcome and follow-up only; type and description stay.
        var row = Assert.Single(byClient);
        Assert.Equal(("전화상담", "부가세 문의", "자료 요청함"), (row.ActivityType, row.Description, row.Outcome));
        Assert.Contains(followups, a => a.Id == id && a.Description == "부가세 문의");
        Assert.Equal(id, one!.Id);
        Assert.Empty(await activities.GetByClientIdAsync(clientId));
        // Once deleted, a direct GET answers 404 instead of returning an empty body.
        Assert.Equal(HttpStatusCode.NotFound, (await api.GetAsync($"consultingactivity/{id}")).StatusCode);
    }

    [Fact]
    public async Task ConsultingActivities_EditingOnTheScreenKeepsTheOutcome()
    {
        var activities = new ConsultingActivityBrowserClient(api, tokens, NullLogger<ConsultingActivityBrowserClient>.Instance);
        var clientId = await NewClientAsync("화면고객");
        var id = await activities.CreateAsync(clientId, "방문상담", DateTime.Today, "세무조사 대응");
        // The outcome is set before the screen opens, so the test can tell whether saving through
        // the dialog erases it.
        await activities.UpdateAsync(id, "자료 요청함", DateTime.Today);
        await using var ctx = Screen(services => services.AddSingleton<IConsultingActivityBrowserClient>(activities));
        ctx.Render<MudPopoverProvider>();
        var dialogs = ctx.Render<MudDialogProvider>();
        var snackbar = ctx.Render<MudSnackbarProvider>();
        var page = ctx.Render<ConsultingActivities>();

        // The first button in the activity's row opens its edit dialog.
        page.WaitForElements("tbody tr").Single(r => r.TextContent.Contains("세무조사 대응")).QuerySelector("button")!.Click();
        // Saving without touching any field must leave the stored outcome unchanged.
        dialogs.WaitForElements("button").Single(b => b.TextContent.Trim() == "저장").Click();

        snackbar.WaitForAssertion(() => Assert.Contains("활동이 업데이트되었습니다.", snackbar.Markup));
        // The outcome is read back from the server, not from the screen, to confirm what was
        // stored.
        Assert.Equal("자료 요청함", (await activities.GetByClientIdAsync(clientId)).Single().Outcome);
    }

    [Fact]
    public async Task Contracts_CreateMonthlyRevenueAndDelete()
    {
        var contracts = new ContractBrowserClient(api, tokens, NullLogger<ContractBrowserClient>.Instance);
        var clientId = await NewClientAsync("계약고객");

        // The two monthly fees add up to 300000 + 150000 = 450000. After the second contract is
        // deleted, 300000 is expected.
        var first = await contracts.CreateAsync(clientId, "C-001", "기장", DateTime.Today, monthlyFee: 300000m);
        var second = await contracts.CreateAsync(clientId, "C-002", "기장", DateTime.Today, monthlyFee: 150000m);
        var mrr = await contracts.GetMonthlyRecurringRevenueAsync();
        var active = await contracts.GetActiveContractsAsync();
        await contracts.DeleteAsync(second);

        Assert.Equal(450000m, mrr);
        Assert.Contains(active, c => c.Id == first && c.ContractNumber == "C-001");
        Assert.Equal(300000m, await contracts.GetMonthlyRecurringRevenueAsync());
        Assert.Equal(first, Assert.Single(await contracts.GetByClientIdAsync(clientId)).Id);
        // An empty contract number is refused and reported as 0; no monthly fee is given in this
        // call.
        Assert.Equal(0, await contracts.CreateAsync(clientId, "", "기장", DateTime.Today));
    }

    [Fact]
    public async Task Revenue_CreateMarkPaidAndDelete()
    {
        var revenue = new RevenueTrackingBrowserClient(api, tokens, NullLogger<RevenueTrackingBrowserClient>.Instance);
        var clientId = await NewClientAsync("매출고객");
        var today = DateTime.Today;

        // The first invoice gets a service type and is marked paid below; the second is left open.
        var paidId = await revenue.CreateAsync(clientId, "INV-001", today, 330000m, "기장");
        var openId = await revenue.CreateAsync(clientId, "INV-002", today, 110000m);
        await revenue.MarkPaidAsync(paidId, today);
        var pending = await revenue.GetPendingPaymentsAsync();
        // Monthly revenue for the current month is expected to include the invoice that was marked
        // paid today.
        var monthly = await revenue.GetMonthlyRevenueAsync(today.Year, today.Month);
        var paid = await api.GetFromJsonAsync<RevenueTracking>($"revenuetracking/{paidId}");
        // The open invoice is deleted after the pending list has been read, so the checks below
        // see its state both before and after the delete.
        await revenue.DeleteAsync(openId);

        Assert.Equal(("INV-001", "paid"), (paid!.InvoiceNumber, paid.PaymentStatus));
        Assert.Contains(pending, r => r.Id == openId && r.InvoiceNumber == "INV-002");
        Assert.DoesNotContain(pending, r => r.Id == paidId);
        Assert.Contains(monthly, r => r.Id == paidId && r.Amount == 330000m);
        Assert.Equal(paidId, Assert.Single(await revenue.GetByClientIdAsync(clientId)).Id);
        Assert.Equal(HttpStatusCode.NotFound, (await api.GetAsync($"revenuetracking/{openId}")).StatusCode);
        // An amount of zero is refused, and the client reports that as 0.
        Assert.Equal(0, await revenue.CreateAsync(clientId, "INV-003", today, 0m));
    }

    [Fact]
    public async Task SeasonSimulator_ShowsTheHomePageBadgeForAPickedSeason()
    {
        // This screen needs no browser clients, so a plain context is used; Loose mode answers any
        // JavaScript call with a default value.
        await using var ctx = new BunitContext();
        ctx.JSInterop.Mode = JSRuntimeMode.Loose;
        ctx.Services.AddMudServices();
        var page = ctx.Render<SeasonSimulator>();

        // The button whose label starts with "1/1 — " picks 1 January.
        page.FindAll("button").First(b => b.TextContent.Contains("1/1 — ")).Click();

        // On 1 January the count runs to 25 January moved to a business day, as on the home page.
        var year = DateTime.Today.Year;
        // The count runs from 1 January to the effective date of 25 January in the current year.
        // If 25 January falls on a weekend, the date moves past it and the count is larger than
        // 24.
        var days = BusinessDayCalculator.GetDaysUntilEffectiveDate(new DateOnly(year, 1, 25), new DateOnly(year, 1, 1));
        Assert.Contains($"부가세 신고 마감 D-{days}", page.Markup);
        // A leftover {n} would mean the day count was never substituted into the badge text.
        Assert.DoesNotContain("{n}", page.Markup);
    }
}
