/*
 * Blazor code-behind for a tax filing table that marks a filing as filed or deletes it through the
 * injected browser client and reports each outcome in a snackbar. Both actions raise
 * OnStatusChange only when the server call succeeds.
 */
using Microsoft.AspNetCore.Components;
using MudBlazor;
using PelteDor.Application.Seasonal;
using PelteDor.Domain.Entities;
using PelteDor.Web.Components.Admin.Services;

namespace PelteDor.Web.Components.Admin.Pages.TaxFilings;

public partial class FilingTable : ComponentBase
{
    [Parameter] public List<TaxFiling> Filings { get; set; }
    [Parameter] public EventCallback OnStatusChange { get; set; }

    [Inject] private ISnackbar Snackbar { get; set; }
    [Inject] private ITaxFilingBrowserClient FilingClient { get; set; }

    private async Task MarkFiled(TaxFiling filing)
    {
        // A failed update puts the row's status back, so the list shows what the server stored.
        var previousStatus = filing.Status;
        try
        {
            // The status is changed on the shared entity before the call, so the update payload
            // carries "filed" and the row shows it at once.
            filing.Status = "filed";
            var result = await FilingClient.UpdateAsync(filing.Id, filing);
            if (result is not null)
            {
                Snackbar.Add("신고 완료 처리되었습니다.", Severity.Success);
                await OnStatusChange.InvokeAsync();
            }
            else
            {
                filing.Status = previousStatus;
                Snackbar.Add("처리 실패", Severity.Error);
            }
        }
        catch (Exception ex)
        {
            // A thrown exception restores the status just as a null result does.
            filing.Status = previousStatus;
            Snackbar.Add($"오류: {ex.Message}", Severity.Error);
        }
    }

    private async Task DeleteFiling(int id)
    {
        try
        {
            // This method never edits Filings itself, so a deleted row leaves the table only if
            // the parent changes the list after OnStatusChange.
            var success = await FilingClient.DeleteAsync(id);
            if (success)
            {
                Snackbar.Add("삭제되었습니다.", Severity.Info);
                await OnStatusChange.InvokeAsync();
            }
            else
            {
                Snackbar.Add("삭제 실패", Severity.Error);
            }
        }
        catch (Exception ex)
        {
            Snackbar.Add($"오류: {ex.Message}", Severity.Error);
        }
    }
}
