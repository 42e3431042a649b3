/*
 * Admin page that fetches every tax filing, sorts them into pending, filed and overdue lists, and
 * lets the user add a pending filing for a chosen client. Reload runs on first render and again
 * after a successful create. Load and create errors are shown as snackbar messages instead of
 * being thrown.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Authorization;
using MudBlazor;
using PelteDor.Web.Components.Admin.Services;
using PelteDor.Domain.Entities;

namespace PelteDor.Web.Components.Admin.Pages.TaxFilings;

// 신고 일정 관리 화면입니다. 진입 경로는 /admin/tax-filings 입니다.
[Authorize]
[Route("/admin/tax-filings")]
public partial class TaxFilingList : ComponentBase
{
    [Inject] private ISnackbar Snackbar { get; set; } = default!;
    [Inject] private IClientBrowserClient ClientClient { get; set; } = default!;
    [Inject] private ITaxFilingBrowserClient FilingClient { get; set; } = default!;

    private List<TaxFiling> pending = [];
    private List<TaxFiling> filed = [];
    private List<TaxFiling> overdue = [];

    // 폼
    private bool showAddForm;
    private Client? selectedClient;
    private string newFilingType = "";
    /// <summary>
    /// The default due date is set when the component is created, to 30 days from that day.
    /// </summary>
    private DateTime? newDueDate = DateTime.Today.AddDays(30);
    private string newMemo = "";

    protected override async Task OnInitializedAsync()
    {
        await Reload();
    }

    protected override async Task OnParametersSetAsync()
    {
    }

    private async Task Reload()
    {
        try
        {
            // The upcoming list holds only pending filings, so the tabs read every filing.
            var allFilings = (await FilingClient.GetAllAsync()).ToList();
            // Status strings must match exactly and are case-sensitive, so a filing with any other
            // status appears in none of the three lists.
            pending = allFilings.Where(x => x.Status == "pending").ToList();
            filed = allFilings.Where(x => x.Status == "filed").ToList();
            overdue = allFilings.Where(x => x.Status == "overdue").ToList();
        }
        catch (Exception ex) { Snackbar.Add($"오류: {ex.Message}", Severity.Error); }
    }

    private async Task<IEnumerable<Client>> SearchClients(string? value, CancellationToken token)
    {
        try
        {
            // Only the first page of up to 100 matches is returned and the total count is
            // discarded. Any failure gives an empty result instead of an error.
            var (items, _) = await ClientClient.GetPagedAsync(1, 100, null, value, token);
            return items;
        }
        catch
        {
            return [];
        }
    }

    private static string GetClientDisplayName(Client client)
    {
        // Falls back from company name to personal name to the id: a blank company name with Name
        // "Kim" gives "Kim", and both blank with Id 7 gives "Client #7".
        if (string.IsNullOrWhiteSpace(client.CompanyName))
            return string.IsNullOrWhiteSpace(client.Name) ? $"Client #{client.Id}" : client.Name;
        return client.CompanyName;
    }

    private async Task AddFiling()
    {
        try
        {
            if (selectedClient is null)
            {
                Snackbar.Add("고객을 선택하세요.", Severity.Warning);
                return;
            }

            var filing = new TaxFiling
            {
                ClientId = selectedClient.Id,
                FilingType = newFilingType,
                DueDate = newDueDate?.ToUniversalTime() ?? DateTime.UtcNow,
                Status = "pending",
                Memo = string.IsNullOrWhiteSpace(newMemo) ? null : newMemo
            };
            var result = await FilingClient.CreateAsync(filing);
            // A null result counts as failure, so the form stays open and the lists are not
            // reloaded.
            if (result is not null)
            {
                showAddForm = false;
                Snackbar.Add("신고 일정이 추가되었습니다.", Severity.Success);
                await Reload();
            }
            else { Snackbar.Add("추가 실패", Severity.Error); }
        }
        catch (Exception ex) { Snackbar.Add($"오류: {ex.Message}", Severity.Error); }
    }
}
