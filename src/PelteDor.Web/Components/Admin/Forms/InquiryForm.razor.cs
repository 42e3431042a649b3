/*
 * Backs an inquiry edit form using a copy-then-submit flow. At initialization, InitialData is
 * copied into a fresh model that the form edits. HandleSubmit validates the MudForm first and
 * raises OnSubmit with that model only when validation passes. OnCancel and IsEditMode are exposed
 * as parameters, but this code does not read them.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using System.Threading.Tasks;

namespace PelteDor.Web.Components.Admin.Forms;

public partial class InquiryForm : ComponentBase
{
    [Parameter]
    public EventCallback<InquiryFormModel> OnSubmit { get; set; }

    [Parameter]
    public EventCallback OnCancel { get; set; }

    [Parameter]
    public InquiryFormModel? InitialData { get; set; }

    [Parameter]
    public bool IsEditMode { get; set; }

    [Parameter]
    [EditorRequired]
    public string ButtonText { get; set; } = "저장";

    private InquiryFormModel model = new();
    private MudForm form = null!;

    /// <summary>
    /// The copy happens once at initialization. A later InitialData value is not reapplied, and the
    /// method awaits nothing.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        if (InitialData != null)
        {
            // Builds a separate instance so the caller's InitialData object stays unchanged while
            // the user edits.
            model = new InquiryFormModel
            {
                Name = InitialData.Name,
                Phone = InitialData.Phone,
                Email = InitialData.Email,
                ServiceType = InitialData.ServiceType,
                Message = InitialData.Message,
                Status = InitialData.Status,
                AdminMemo = InitialData.AdminMemo
            };
        }
    }

    private async Task HandleSubmit()
    {
        // Skips submission while the form reference is still null.
        if (form == null) return;
        
        // Awaiting validation before checking IsValid keeps invalid input from reaching OnSubmit.
        await form.Validate();
        if (form.IsValid)
        {
            await OnSubmit.InvokeAsync(model);
        }
    }

    public class InquiryFormModel
    {
        public string Name { get; set; } = "";
        public string Phone { get; set; } = "";
        public string? Email { get; set; }
        /// <summary>
        /// Defaults that apply when no InitialData is given. A new inquiry therefore starts with
        /// status "new".
        /// </summary>
        public string ServiceType { get; set; } = "기타";
        public string Message { get; set; } = "";
        public string Status { get; set; } = "new";
        public string? AdminMemo { get; set; }
    }
}
