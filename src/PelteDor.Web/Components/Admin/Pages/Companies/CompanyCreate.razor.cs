/*
 * Sends the fields of a filled-in company form as a POST to the "company" endpoint. A non-null
 * reply shows a success snackbar and returns to the company list. Any exception, including the one
 * raised for a null reply, becomes an error snackbar, and the page stays open with the form intact
 * so the user can retry.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;

namespace PelteDor.Web.Components.Admin.Pages.Companies;

[Authorize]
public partial class CompanyCreate : ComponentBase
{
    [Inject] private MudBlazor.ISnackbar Snackbar { get; set; } = null!;
    [Inject] private NavigationManager Navigation { get; set; } = null!;
    [Inject] private Services.IApiClient ApiClient { get; set; } = null!;

    private void GoBack() => Navigation.NavigateTo("/peltedor/admin/companies");

    private async Task HandleCreate(Forms.CompanyForm.CompanyFormModel model)
    {
        try
        {
            // The anonymous object serialises with these camelCase names, and unlike the edit
            // request it carries no isActive flag.
            var created = await ApiClient.PostAsync<object>("company", new
            {
                companyCode = model.CompanyCode,
                companyName = model.CompanyName,
                contactPerson = model.ContactPerson,
                phone = model.Phone,
                email = model.Email,
                memo = model.Memo
            });
            // ApiClient gives null for a refused or failed request.
            if (created == null) throw new InvalidOperationException("서버가 등록을 거부했습니다.");

            Snackbar.Add("고객사가 등록되었습니다.", MudBlazor.Severity.Success);
            Navigation.NavigateTo("/peltedor/admin/companies");
        }
        catch (Exception ex)
        {
            Snackbar.Add($"등록 실패: {ex.Message}", MudBlazor.Severity.Error);
        }
    }
}
