/*
 * Loads one company by the routed Id into a form model, saves edits with a PUT, or deletes the
 * company after a confirmation dialog. isLoading starts true so the skeleton shows until
 * OnInitializedAsync finishes, whether loading worked or not. formModel stays null when the reply
 * is not a dictionary or a field read throws. Save and delete return to the company list only on
 * success, and they report any exception in an error snackbar.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;

namespace PelteDor.Web.Components.Admin.Pages.Companies;

[Authorize]
public partial class CompanyEdit : ComponentBase
{
    [Parameter]
    public int Id { get; set; }

    [Inject] private MudBlazor.IDialogService DialogService { get; set; } = null!;
    [Inject] private MudBlazor.ISnackbar Snackbar { get; set; } = null!;
    [Inject] private NavigationManager Navigation { get; set; } = null!;
    [Inject] private Services.IApiClient ApiClient { get; set; } = null!;

    private Forms.CompanyForm.CompanyFormModel? formModel;
    private bool isLoading = true;
    /// <summary>
    /// Exposes BuildSkeleton as a RenderFragment so the markup can show it as the loading
    /// placeholder.
    /// </summary>
    private RenderFragment CompanySkeleton => BuildSkeleton;

    private void BuildSkeleton(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder builder)
    {
        // The sequence numbers 0 to 2 are fixed constants, which keeps the renderer's diff stable;
        // the placeholder is a 6-row by 3-column skeleton.
        builder.OpenComponent<Shared.AdminSkeletonRows>(0);
        builder.AddAttribute(1, "Rows", 6);
        builder.AddAttribute(2, "Columns", 3);
        builder.CloseComponent();
    }

    protected override async Task OnInitializedAsync() {
        try
        {
            var dto = await ApiClient.GetAsync<object>($"company/{Id}");
            // Any other reply shape, null included, leaves formModel null without showing an error
            // message.
            if (dto is System.Collections.Generic.IDictionary<string, object> dict)
            {
                // A missing key throws KeyNotFoundException and a wrong value type throws
                // InvalidCastException; both fall into the catch below, so the form is never
                // partly filled.
                formModel = new Forms.CompanyForm.CompanyFormModel
                {
                    CompanyCode = (string)dict["companyCode"],
                    CompanyName = (string)dict["companyName"],
                    ContactPerson = (string)dict["contactPerson"],
                    Phone = (string)dict["phone"],
                    Email = (string)dict["email"],
                    Memo = (string)dict["memo"],
                    IsActive = (bool)(dynamic)dict["isActive"]
                };
            }
        }
        catch (Exception ex)
        {
            Snackbar.Add($"고객사 로드 실패: {ex.Message}", MudBlazor.Severity.Error);
        }
        finally
        {
            // Running in finally clears the loading flag even after a failed load, so the page
            // never stays stuck on the skeleton.
            isLoading = false;
        }
    }

    private void GoBack() => Navigation.NavigateTo("/peltedor/admin/companies");

    private async Task HandleUpdate(Forms.CompanyForm.CompanyFormModel model)
    {
        try
        {
            // This request also sends isActive, so the edit form can switch a company on or off,
            // which creation cannot.
            var updated = await ApiClient.PutAsync<object>($"company/{Id}", new
            {
                companyCode = model.CompanyCode,
                companyName = model.CompanyName,
                contactPerson = model.ContactPerson,
                phone = model.Phone,
                email = model.Email,
                memo = model.Memo,
                isActive = model.IsActive
            });
            // ApiClient gives null for a refused or failed request.
            if (updated == null) throw new InvalidOperationException("서버가 수정을 거부했습니다.");

            Snackbar.Add("고객사가 수정되었습니다.", MudBlazor.Severity.Success);
            Navigation.NavigateTo("/peltedor/admin/companies");
        }
        catch (Exception ex)
        {
            Snackbar.Add($"수정 실패: {ex.Message}", MudBlazor.Severity.Error);
        }
    }

    private async Task DeleteCompany()
    {
        var result = await DialogService.ShowMessageBox(
            "고객사 삭제",
            "정말 삭제하시겠습니까? 이 작업은 취소할 수 없습니다.",
            yesText: "삭제", cancelText: "취소");

        // ShowMessageBox returns a nullable bool: null when the dialog is dismissed and false on
        // cancel, so only an explicit yes goes on to delete.
        if (result != true)
            return;

        try
        {
            // The delete call returns no value to check, so only an exception counts as failure
            // here.
            await ApiClient.DeleteAsync($"company/{Id}");
            Snackbar.Add("고객사가 삭제되었습니다.", MudBlazor.Severity.Success);
            Navigation.NavigateTo("/peltedor/admin/companies");
        }
        catch (Exception ex)
        {
            Snackbar.Add($"삭제 실패: {ex.Message}", MudBlazor.Severity.Error);
        }
    }
}
