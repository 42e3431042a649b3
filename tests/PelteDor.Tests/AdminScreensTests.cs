using Bunit;
using Microsoft.AspNetCore.Components;
using Dapper;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using MudBlazor;
using Npgsql;
using PelteDor.Application.DTOs;
using PelteDor.Application.Services;
using PelteDor.Domain.Entities;
using PelteDor.Web.Components.Admin;
using PelteDor.Web.Components.Admin.Pages.Clients;
using PelteDor.Web.Components.Admin.Pages.Inquiries;
using PelteDor.Web.Components.Admin.Services;
using PelteDor.Web.Components.Admin.Services.AdminClients;

namespace PelteDor.Tests;

/// <summary>
/// Issue 5: the dashboard, inquiry and client screens' browser clients against the real server.
/// </summary>
public class AdminScreensTests : IClassFixture<WebFixture>
{
    private readonly WebFixture web;

    public AdminScreensTests(WebFixture web) => this.web = web;

    private HttpClient Api() => web.Client(path: "/peltedor/api/");
    private static TokenStore Token(bool signedIn = true) => new(null!) { AccessToken = signedIn ? WebFixture.AdminToken() : null };
    private InquiryBrowserClient Inquiries(bool signedIn = true) => new(Api(), NullLogger<InquiryBrowserClient>.Instance, Token(signedIn));
    private ClientBrowserClient Clients(bool signedIn = true) => new(Api(), NullLogger<ClientBrowserClient>.Instance, Token(signedIn));

    private async Task<Inquiry> NewInquiry(string name)
    {
        await Inquiries().CreateAsync(new SubmitInquiryDto { Name = name, Phone = "010-1234-5678", Message = "상담 원합니다", SuppressNotification = true });
        var (items, _) = await Inquiries().GetPagedAsync(1, 100);
        return items.First(i => i.Name == name);
    }

    [Fact]
    public async Task Dashboard_ShowsCountsUpcomingFilingsAndRecentInquiries()
    {
        var inquiry = await NewInquiry("대시보드");
        var client = await Clients().CreateAsync(new CreateClientDto { Name = "신고고객" });
        var filings = new TaxFilingBrowserClient(Api(), NullLogger<TaxFilingBrowserClient>.Instance, Token());
        await filings.CreateAsync(new TaxFiling { ClientId = client!.Id, FilingType = "부가가치세", DueDate = DateTime.UtcNow.AddDays(10), Status = "pending" });
        var dashboard = new AdminDashboardClient(Api(), NullLogger<AdminDashboardClient>.Instance, Token());

        var summary = await dashboard.GetSummaryAsync();
        var upcoming = await dashboard.GetUpcomingFilingsAsync(30);
        var recent = await dashboard.GetRecentInquiriesAsync(5);
        var stats = (System.Text.Json.JsonElement)await dashboard.GetMonthlyStatsAsync(DateTime.Today.ToString("yyyy-MM"));

        Assert.True(summary.NewInquiries >= 1 && summary.ThisMonthInquiries >= 1);
        Assert.Contains(summary.RecentInquiries, i => i.Id == inquiry.Id);
        Assert.Contains(upcoming, f => f.ClientId == client.Id);
        Assert.Contains(recent, i => i.Id == inquiry.Id);
        Assert.Equal(DateTime.Today.ToString("yyyy-MM"), stats.GetProperty("month").GetString());
        Assert.True(stats.GetProperty("total").GetInt32() >= 1);
    }

    [Fact]
    public async Task InquiryList_ListsTheInquiriesWithTheirStatus_PastTheServicePageOf100()
    {
        await using (var conn = new NpgsqlConnection(web.Database.ConnectionString))
            await conn.ExecuteAsync("INSERT INTO inquiries (name, phone, message, created_at) SELECT '이전' || n, '010-1234-5678', '상담', NOW() - n * INTERVAL '1 hour' FROM generate_series(1, 105) n");
        var inquiry = await NewInquiry("목록");
        var (_, total) = await Inquiries().GetPagedAsync(1, 1);
        await using var ctx = WebFixture.Screen(services => services.AddSingleton<IInquiryBrowserClient>(Inquiries()));

        var page = ctx.Render<InquiryList>();

        // The first tab gets every inquiry, the oldest of the 105 included.
        page.WaitForAssertion(() => Assert.Equal(total, page.FindComponents<InquiryTable>()[0].Instance.Inquiries.Count));
        var all = page.FindComponents<InquiryTable>()[0].Instance.Inquiries;
        Assert.Contains(all, i => i.Id == inquiry.Id && i.Status == "new");
        Assert.Contains(all, i => i.Name == "이전105");
    }

    [Fact]
    public async Task InquiryDetail_ChangesStatusSavesMemoAndConvertsOnce()
    {
        var inquiry = await NewInquiry("상세");
        var api = Inquiries();

        Assert.True(await api.UpdateStatusAsync(inquiry.Id, "consulting"));
        Assert.False(await api.UpdateStatusAsync(inquiry.Id, "unknown"));
        Assert.True(await api.UpdateAdminMemoAsync(inquiry.Id, "다시 연락"));
        var clientId = await api.ConvertToClientAsync(inquiry.Id, null, null, null);
        var second = await api.ConvertToClientAsync(inquiry.Id, null, null, null);

        var stored = await api.GetByIdAsync(inquiry.Id);
        Assert.Equal(("consulting", "다시 연락", clientId), (stored!.Status, stored.AdminMemo, stored.ClientId!.Value));
        Assert.Equal("상세", (await Clients().GetByIdAsync(clientId))!.Name);
        Assert.Equal(0, second);
    }

    [Fact]
    public async Task InquiryEdit_UpdatesAndDeletes()
    {
        var inquiry = await NewInquiry("수정");
        var api = Inquiries();

        var updated = await api.UpdateAsync(inquiry.Id, new UpdateInquiryDto { Name = "수정", Phone = "010-1234-5678", Message = "바뀐 내용", Status = "closed" });
        var deleted = await api.DeleteAsync(inquiry.Id);

        Assert.Equal(("바뀐 내용", "closed"), (updated!.Message, updated.Status));
        Assert.True(deleted);
        await Assert.ThrowsAsync<HttpRequestException>(() => api.GetByIdAsync(inquiry.Id));
    }

    [Fact]
    public async Task InquiryCreate_RegistersAndRefusesWithTheServiceMessage()
    {
        var api = Inquiries();

        var message = await api.CreateAsync(new SubmitInquiryDto { Name = "등록", Phone = "010-9876-5432", Message = "문의", SuppressNotification = true });
        var noMessage = await Assert.ThrowsAsync<ValidationException>(() => api.CreateAsync(new SubmitInquiryDto { Name = "등록", Phone = "010-9876-5432", SuppressNotification = true }));
        var badPhone = await Assert.ThrowsAsync<ValidationException>(() => api.CreateAsync(new SubmitInquiryDto { Name = "등록", Phone = "123", Message = "문의", SuppressNotification = true }));

        Assert.Equal("상담 신청이 접수되었습니다.", message);
        Assert.Equal("문의 내용을 입력하세요.", noMessage.Message);
        Assert.StartsWith("올바른 전화번호", badPhone.Message);
    }

    [Fact]
    public async Task ClientList_SearchesFiltersPagesAndDeletes()
    {
        var api = Clients();
        for (var i = 0; i < 3; i++)
            await api.CreateAsync(new CreateClientDto { Name = $"페이지{i}", CompanyName = "한빛상사", Status = i == 0 ? "inactive" : "active" });
        var gone = await api.CreateAsync(new CreateClientDto { Name = "삭제대상", CompanyName = "한빛상사" });

        var (found, foundTotal) = await api.GetPagedAsync(1, 20, search: "한빛");
        var (inactive, _) = await api.GetPagedAsync(1, 20, status: "inactive", search: "한빛");
        var (page2, _) = await api.GetPagedAsync(2, 3, search: "한빛");
        Assert.True(await api.DeleteAsync(gone!.Id));
        var (_, afterTotal) = await api.GetPagedAsync(1, 20, search: "한빛");

        Assert.Equal(4, foundTotal);
        Assert.Equal(4, found.Count());
        Assert.Equal(["페이지0"], inactive.Select(c => c.Name));
        Assert.Single(page2);
        Assert.Equal(3, afterTotal);
    }

    [Fact]
    public async Task ClientEdit_CreatesUpdatesAndRefusesAnEmptyName()
    {
        var api = Clients();

        var created = await api.CreateAsync(new CreateClientDto { Name = "편집", Phone = "010-1111-2222" });
        var updated = await api.UpdateAsync(created!.Id, new CreateClientDto { Name = "편집됨", Email = "a@example.com", Status = "inactive" });

        Assert.Equal(("편집됨", "a@example.com", "inactive"), (updated!.Name, updated.Email, updated.Status));
        Assert.Null(await api.CreateAsync(new CreateClientDto { Name = " " }));
        Assert.Null(await api.UpdateAsync(created.Id, new CreateClientDto { Name = "" }));
        Assert.Null(await api.UpdateAsync(999999, new CreateClientDto { Name = "없음" }));
    }

    [Fact]
    public async Task ClientEdit_StaysOnTheFormWhenTheSaveIsRefused()
    {
        await using var ctx = WebFixture.Screen(services => services
            .AddSingleton<IClientBrowserClient>(Clients(signedIn: false))
            .AddSingleton<ICommonCodeBrowserClient>(new CommonCodeBrowserClient(Api(), Token(), NullLogger<CommonCodeBrowserClient>.Instance)));
        ctx.Render<MudPopoverProvider>();
        var snackbar = ctx.Render<MudSnackbarProvider>();
        var navigation = ctx.Services.GetRequiredService<NavigationManager>();
        var start = navigation.Uri;
        var edit = ctx.Render<ClientEdit>();

        edit.WaitForAssertion(() => edit.Find("input").Change("거절고객"));
        edit.FindAll("button").Single(b => b.TextContent.Trim() == "저장").Click();

        snackbar.WaitForAssertion(() => Assert.Contains("등록에 실패했습니다.", snackbar.Markup));
        // The button reads 저장 again once the save has run to its end.
        edit.WaitForAssertion(() => Assert.Single(edit.FindAll("button"), b => b.TextContent.Trim() == "저장"));
        Assert.Equal(start, navigation.Uri);
        Assert.Equal("거절고객", edit.Find("input").GetAttribute("value"));
    }

    [Fact]
    public async Task ClientDetail_AddsAndDeletesConsultingHistory()
    {
        var client = await Clients().CreateAsync(new CreateClientDto { Name = "상담고객" });
        var activities = new ConsultingActivityBrowserClient(Api(), Token(), NullLogger<ConsultingActivityBrowserClient>.Instance);

        var first = await activities.CreateAsync(client!.Id, "기타", DateTime.UtcNow, "첫 상담");
        var second = await activities.CreateAsync(client.Id, "기타", DateTime.UtcNow.AddDays(-1), "이전 상담");
        await activities.DeleteAsync(first);

        Assert.True(first > 0);
        Assert.Equal([second], (await activities.GetByClientIdAsync(client.Id)).Select(a => a.Id));
    }

    [Fact]
    public async Task SignedOut_ReadsAreRefusedAndWritesFail()
    {
        await Assert.ThrowsAsync<HttpRequestException>(() => Clients(signedIn: false).GetPagedAsync());
        await Assert.ThrowsAsync<HttpRequestException>(() => Inquiries(signedIn: false).GetPagedAsync());
        Assert.False(await Inquiries(signedIn: false).DeleteAsync(1));
        Assert.Null(await Clients(signedIn: false).CreateAsync(new CreateClientDto { Name = "익명" }));
    }
}
