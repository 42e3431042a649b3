/*
 * Backs an admin page that edits an existing FAQ when Id is set, or creates a new one when it is
 * not. On initialization it loads the FAQ through FaqClient. If the FAQ is not found or the call
 * throws, it shows an error snackbar and returns to the FAQ list. SaveAsync validates the MudForm,
 * then sends an update or a create, reports the result and navigates back to the list.
 */
using Microsoft.AspNetCore.Components;
using MudBlazor;
using PelteDor.Domain.Entities;
using PelteDor.Web.Components.Admin.Shared;

namespace PelteDor.Web.Components.Admin.Pages.Faqs;

public partial class FaqEdit
{
    [Parameter] public int? Id { get; set; }

    /// <summary>
    /// These defaults apply only to a new FAQ; when editing, the loaded entity replaces them.
    /// </summary>
    private Faq faq = new() { SortOrder = 10, IsActive = true };
    private MudForm form = default!;
    /// <summary>
    /// Set through the form's validity binding, so it must be read only after form.Validate() has
    /// run.
    /// </summary>
    private bool isValid;
    private bool isLoading = true;
    private bool isSaving;

    private RenderFragment FaqSkeleton =>
        builder =>
        {
            // Fixed sequence numbers 0 to 2 build a 5-row, 3-column skeleton.
            builder.OpenComponent<AdminSkeletonRows>(0);
            builder.AddAttribute(1, "Rows", 5);
            builder.AddAttribute(2, "Columns", 3);
            builder.CloseComponent();
        };

    protected override async Task OnInitializedAsync()
    {
        if (Id.HasValue)
        {
            try
            {
                var loaded = await FaqClient.GetByIdAsync(Id.Value);
                if (loaded == null)
                {
                    Snackbar.Add("FAQ를 찾을 수 없습니다.", Severity.Error);
                    Navigation.NavigateTo("/peltedor/admin/faqs");
                    return;
                }
                faq = loaded;
            }
            catch (Exception ex)
            {
                Snackbar.Add($"오류: {ex.Message}", Severity.Error);
                Navigation.NavigateTo("/peltedor/admin/faqs");
                return;
            }
        }
        // Reached only when no redirect happened.
        isLoading = false;
    }

    private async Task SaveAsync()
    {
        await form.Validate();
        if (!isValid) return;
        isSaving = true;
        try
        {
            if (Id.HasValue)
            {
                var updated = await FaqClient.UpdateAsync(Id.Value, faq);
                if (updated != null)
                    Snackbar.Add("FAQ가 수정되었습니다.", Severity.Success);
                else
                    Snackbar.Add("수정 실패", Severity.Error);
            }
            else
            {
                var created = await FaqClient.CreateAsync(faq);
                if (created != null)
                    Snackbar.Add("FAQ가 등록되었습니다.", Severity.Success);
                else
                    Snackbar.Add("등록 실패", Severity.Error);
            }
            // Runs even after a null result and its error snackbar; only a thrown exception keeps
            // the user on this page.
            Navigation.NavigateTo("/peltedor/admin/faqs");
        }
        catch (Exception ex)
        {
            Snackbar.Add($"저장 실패: {ex.Message}", Severity.Error);
        }
        finally
        {
            // Cleared in finally so a failed save leaves the page usable again.
            isSaving = false;
        }
    }
}
