/*
 * Builds an authorized admin page where staff register a customer inquiry themselves. The render
 * tree nests a page title, an AdminCrudPageShell and a MudPaper around an InquiryForm. The form's
 * submit callback calls HandleCreate, and both the shell's and the form's cancel callbacks call
 * GoBack. HandleCreate copies the form model into a SubmitInquiryDto, sends it through the
 * injected inquiry client, and reports the outcome in snackbar messages before returning to the
 * inquiry list.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using PelteDor.Application.DTOs;
using PelteDor.Application.Services;
using PelteDor.Domain.Entities;
using PelteDor.Web.Components.Admin.Forms;
using PelteDor.Web.Components.Admin.Services;
using PelteDor.Web.Components.Admin.Shared;

namespace PelteDor.Web.Components.Admin.Pages.Inquiries;

[Authorize]
[Route("/admin/inquiries/create")]
[RenderModeInteractiveWebAssembly(prerender: false)]
public class InquiryCreate : ComponentBase
{
    [Inject]
    private ISnackbar Snackbar { get; set; } = null!;
    
    [Inject]
    private NavigationManager Navigation { get; set; } = null!;
    
    [Inject]
    private IInquiryBrowserClient InquiryClient { get; set; } = null!;
    
    /// <summary>
    /// The render tree is built by hand, so each sequence number is a fixed literal tied to one
    /// call site; the renderer diffs frames by these numbers, so they must not be computed at
    /// runtime.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageTitle>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(title =>
        {
            title.AddMarkupContent(2, "문의 등록");
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(3, "\n\n");
        
        builder.OpenComponent<AdminCrudPageShell>(4);
        builder.AddComponentParameter(5, "Title", "새 문의 등록");
        builder.AddComponentParameter(6, "Eyebrow", "Customer Relations");
        builder.AddComponentParameter(7, "Subtitle", "고객 문의를 등록합니다. (전화, 오프라인 등)");
        // Loading is passed as a constant false, so the shell never shows a loading state; nothing
        // is fetched before the form appears.
        builder.AddComponentParameter(8, "Loading", false);
        builder.AddComponentParameter(9, "OnCancel", EventCallback.Factory.Create(this, GoBack));
        builder.AddAttribute(10, "ChildContent", (RenderFragment)(shell =>
        {
            shell.OpenComponent<MudPaper>(11);
            shell.AddComponentParameter(12, "Class", "pa-4 mt-4");
            shell.AddComponentParameter(13, "Elevation", 1);
            shell.AddAttribute(14, "ChildContent", (RenderFragment)(paper =>
            {
                paper.OpenComponent<InquiryForm>(15);
                paper.AddComponentParameter(16, "ButtonText", "등록");
                // The generic factory is needed so that the form's InquiryFormModel argument
                // reaches HandleCreate.
                paper.AddComponentParameter(17, "OnSubmit", EventCallback.Factory.Create<InquiryForm.InquiryFormModel>(this, HandleCreate));
                paper.AddComponentParameter(18, "OnCancel", EventCallback.Factory.Create(this, GoBack));
                paper.CloseComponent();
            }));
            shell.CloseComponent();
        }));
        builder.CloseComponent();
    }
    
    private void GoBack()
    {
        // Setting forceLoad to false keeps navigation inside the running WebAssembly app instead
        // of loading the page from the server again.
        Navigation.NavigateTo("/peltedor/admin/inquiries", forceLoad: false);
    }
    
    private async Task HandleCreate(InquiryForm.InquiryFormModel model)
    {
        try
        {
            // SuppressNotification is false, so the request asks for the customer to be notified,
            // which matches the success message below.
            var result = await InquiryClient.CreateAsync(new SubmitInquiryDto
            {
                Name = model.Name,
                Phone = model.Phone,
                Email = model.Email,
                ServiceType = model.ServiceType,
                Message = model.Message,
                SuppressNotification = false
            });
            
            // A null result counts as a failure even though no exception was thrown; returning
            // early skips navigation and keeps the user on the filled form.
            if (result == null)
            {
                Snackbar.Add("문의가 등록되지 않았습니다.", Severity.Error);
                return;
            }
            
            Snackbar.Add("✅ 문의가 등록되었고 고객에게 알림이 발송되었습니다.", Severity.Success);
            
            // 3초 후 목록으로 이동
            await Task.Delay(3000);
            // This runs only after the three-second delay, which gives the user time to read the
            // success snackbar.
            Navigation.NavigateTo("/peltedor/admin/inquiries", forceLoad: false);
        }
        catch (ValidationException vex)
        {
            // Validation errors show their own message, while any other exception gets a prefixed
            // message; either way the user stays on the page to correct the input.
            Snackbar.Add(vex.Message, Severity.Error);
        }
        catch (Exception ex)
        {
            Snackbar.Add($"등록 실패: {ex.Message}", Severity.Error);
        }
    }
}
