/*
 * Admin page that loads one inquiry by the route id, shows it in an editable form, and lets the
 * user save changes or delete it. OnInitializedAsync fetches the inquiry through the browser
 * client and copies its fields into formModel. BuildRenderTree then shows the form when inquiry is
 * set, or an error alert when it is null. HandleUpdate and DeleteInquiry both rely on inquiry
 * having been loaded, report their outcome through the snackbar, and return to the list page on
 * success. The isLoading flag is cleared after the load whatever its result, and it drives the
 * shell's loading state.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using PelteDor.Domain.Entities;
using PelteDor.Web.Components.Admin.Forms;
using PelteDor.Web.Components.Admin.Services;
using PelteDor.Web.Components.Admin.Shared;
using PelteDor.Application.DTOs;
using PelteDor.Application.Services;

namespace PelteDor.Web.Components.Admin.Pages.Inquiries;

/// <summary>
/// The nested attribute selects interactive WebAssembly rendering with prerendering off, so the
/// page is not rendered on the server first and its initialization runs in the browser.
/// </summary>
[Authorize]
[Route("/admin/inquiries/{id:int}/edit")]
[InquiryEdit.WebAssemblyWithoutPrerenderAttribute]
public class InquiryEdit : ComponentBase
{
    [Inject] 
    private IDialogService DialogService { get; set; } = default!;
    [Inject] 
    private ISnackbar Snackbar { get; set; } = default!;
    [Inject] 
    private NavigationManager Navigation { get; set; } = default!;
    [Inject] 
    private IInquiryBrowserClient InquiryClient { get; set; } = default!;

    [Parameter] 
    public int Id { get; set; }
    
    /// <summary>
    /// Null until a load succeeds. It stays null when the inquiry is missing or the load throws;
    /// then the page shows only the not-found alert, and both actions return early.
    /// </summary>
    private Inquiry? inquiry;
    /// <summary>
    /// Form copy of inquiry, passed to the form as InitialData and rebuilt from the server's answer
    /// after each successful update.
    /// </summary>
    private InquiryForm.InquiryFormModel? formModel;
    private bool isLoading = true;
    /// <summary>
    /// Placeholder grid of 5 rows by 3 columns, handed to the shell together with the Loading flag.
    /// </summary>
    private RenderFragment EditorSkeleton => builder =>
    {
        builder.OpenComponent<PelteDor.Web.Components.Admin.Shared.AdminSkeletonRows>(0);
        builder.AddAttribute(1, "Rows", 5);
        builder.AddAttribute(2, "Columns", 3);
        builder.CloseComponent();
    };

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageTitle>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddContent(2, "문의 수정")));
        builder.CloseComponent();

        builder.OpenComponent<AdminCrudPageShell>(3);
        builder.AddComponentParameter(4, "Title", "문의 수정");
        builder.AddComponentParameter(5, "Eyebrow", "Customer Relations");
        builder.AddComponentParameter(6, "Subtitle", "고객 문의 정보를 수정합니다.");
        builder.AddComponentParameter(7, "Loading", isLoading);
        builder.AddComponentParameter(8, "SkeletonContent", EditorSkeleton);
        builder.AddComponentParameter(9, "OnCancel", EventCallback.Factory.Create(this, GoBack));
        builder.AddAttribute(10, "ChildContent", (RenderFragment)(content =>
        {
            // A failed load and a missing inquiry both end up here, because the catch in
            // OnInitializedAsync leaves inquiry null.
            if (inquiry is null)
            {
                content.OpenComponent<MudAlert>(11);
                content.AddComponentParameter(12, "Severity", Severity.Error);
                content.AddComponentParameter(13, "Class", "mt-4");
                content.AddAttribute(14, "ChildContent", (RenderFragment)(alert => alert.AddContent(15, "문의를 찾을 수 없습니다.")));
                content.CloseComponent();
                return;
            }

            content.OpenComponent<MudPaper>(16);
            content.AddComponentParameter(17, "Class", "pa-4 mt-4");
            content.AddComponentParameter(18, "Elevation", 1);
            content.AddAttribute(19, "ChildContent", (RenderFragment)(paper =>
            {
                paper.OpenComponent<InquiryForm>(20);
                paper.AddComponentParameter(21, "ButtonText", "수정");
                paper.AddComponentParameter(22, "InitialData", formModel);
                // Submitting the form calls HandleUpdate with the form's model.
                paper.AddComponentParameter(23, "OnSubmit", EventCallback.Factory.Create<InquiryForm.InquiryFormModel>(this, HandleUpdate));
                paper.AddComponentParameter(24, "OnCancel", EventCallback.Factory.Create(this, GoBack));
                paper.AddComponentParameter(25, "IsEditMode", true);
                paper.CloseComponent();

                paper.OpenComponent<MudDivider>(26);
                paper.AddComponentParameter(27, "Class", "my-4");
                paper.CloseComponent();

                paper.OpenComponent<MudButton>(28);
                paper.AddComponentParameter(29, "Variant", Variant.Outlined);
                paper.AddComponentParameter(30, "Color", Color.Error);
                // Clicking delete calls DeleteInquiry, which asks for confirmation before calling
                // the client.
                paper.AddComponentParameter(31, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, DeleteInquiry));
                paper.AddComponentParameter(32, "Class", "mt-2");
                paper.AddAttribute(33, "ChildContent", (RenderFragment)(button => button.AddContent(34, "문의 삭제")));
                paper.CloseComponent();
            }));
            content.CloseComponent();
        }));
        builder.CloseComponent();
    }

    protected override async Task OnInitializedAsync()
    {
        try
        {
            // A null result is treated as not found rather than as an error, so no snackbar is
            // shown for it.
            inquiry = await InquiryClient.GetByIdAsync(Id);
            
            if (inquiry is not null)
            {
                formModel = new()
                {
                    Name = inquiry.Name,
                    Phone = inquiry.Phone,
                    Email = inquiry.Email,
                    ServiceType = inquiry.ServiceType,
                    Message = inquiry.Message,
                    Status = inquiry.Status,
                    AdminMemo = inquiry.AdminMemo
                };
            }
        }
        catch (Exception ex)
        {
            Snackbar.Add($"문의 로드 실패: {ex.Message}", Severity.Error);
        }
        finally
        {
            // Runs on success, not-found and failure alike, so the shell never stays stuck in its
            // loading state.
            isLoading = false;
        }
    }

    private void GoBack()
    {
        // Absolute path includes the /peltedor prefix while the page routes are declared without
        // it.
        Navigation.NavigateTo("/peltedor/admin/inquiries");
    }

    private async Task HandleUpdate(InquiryForm.InquiryFormModel model)
    {
        if (inquiry is null)
            return;
        
        try
        {
            // The DTO is built from the submitted model, not from formModel, and the inquiry the
            // server returns replaces the local copy.
            var result = await InquiryClient.UpdateAsync(inquiry.Id, new UpdateInquiryDto
            {
                Name = model.Name,
                Phone = model.Phone,
                Email = model.Email,
                ServiceType = model.ServiceType,
                Message = model.Message,
                Status = model.Status,
                AdminMemo = model.AdminMemo
            });
            
            // A null result means the update did not go through; the page stays open, with no
            // navigation.
            if (result is null)
            {
                Snackbar.Add("문의 수정에 실패했습니다.", Severity.Error);
                return;
            }
            
            // 최신 정보로 다시 로드
            inquiry = result;
            formModel = new()
            {
                Name = inquiry.Name,
                Phone = inquiry.Phone,
                Email = inquiry.Email,
                ServiceType = inquiry.ServiceType,
                Message = inquiry.Message,
                Status = inquiry.Status,
                AdminMemo = inquiry.AdminMemo
            };
            
            Snackbar.Add("문의가 수정되었습니다.", Severity.Success);
            Navigation.NavigateTo("/peltedor/admin/inquiries");
        }
        catch (ValidationException ex)
        {
            // Validation errors show their own message unchanged, while any other exception gets
            // the prefixed message below.
            Snackbar.Add(ex.Message, Severity.Error);
        }
        catch (Exception ex)
        {
            Snackbar.Add($"수정 실패: {ex.Message}", Severity.Error);
        }
    }

    private async Task DeleteInquiry()
    {
        if (inquiry is null)
            return;
        
        var result = await DialogService.ShowMessageBox(
            title: "문의 삭제",
            message: "정말 삭제하시겠습니까? 이 작업은 취소할 수 없습니다.",
            yesText: "삭제",
            cancelText: "취소");
        
        // ShowMessageBox yields a nullable bool; null and false both stop here, so only an
        // explicit yes goes on to delete.
        if (result is not true)
            return;
        
        try
        {
            // The client reports failure as false instead of throwing; on either failure path the
            // user stays on this page.
            var success = await InquiryClient.DeleteAsync(inquiry.Id);
            
            if (!success)
            {
                Snackbar.Add("문의 삭제에 실패했습니다.", Severity.Error);
                return;
            }
            
            Snackbar.Add("문의가 삭제되었습니다.", Severity.Success);
            // Uses the same prefixed list path as GoBack; no navigation happens on failure.
            Navigation.NavigateTo("/peltedor/admin/inquiries");
        }
        catch (Exception ex)
        {
            Snackbar.Add($"삭제 실패: {ex.Message}", Severity.Error);
        }
    }

    /// <summary>
    /// Mode builds a new render mode instance on each read.
    /// </summary>
    private sealed class WebAssemblyWithoutPrerenderAttribute : RenderModeAttribute
    {
        public override IComponentRenderMode Mode => new InteractiveWebAssemblyRenderMode(prerender: false);
    }
}
