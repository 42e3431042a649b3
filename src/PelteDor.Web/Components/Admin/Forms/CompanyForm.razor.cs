/*
 * Backs a company edit form. On initialization, any InitialData is copied field by field into a
 * new private model, so edits change only that copy. On submit, the MudForm is validated, and the
 * model is passed to OnSubmit only if validation succeeds.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using System.Threading.Tasks;

namespace PelteDor.Web.Components.Admin.Forms;

public partial class CompanyForm : ComponentBase
{
    [Parameter]
    [EditorRequired]
    public string ButtonText { get; set; } = "저장";

    [Parameter]
    public EventCallback<CompanyFormModel> OnSubmit { get; set; }

    [Parameter]
    public EventCallback OnCancel { get; set; }

    [Parameter]
    public CompanyFormModel? InitialData { get; set; }

    private CompanyFormModel model = new();
    /// <summary>
    /// The null! only silences the nullable warning. HandleSubmit still checks for null before
    /// using the form.
    /// </summary>
    private MudForm form = null!;

    /// <summary>
    /// Runs once per component instance, so a different InitialData passed in after initialization
    /// is not copied into model.
    /// </summary>
    protected override void OnInitialized()
    {
        if (InitialData != null)
        {
            model = new CompanyFormModel
            {
                CompanyCode = InitialData.CompanyCode,
                CompanyName = InitialData.CompanyName,
                ContactPerson = InitialData.ContactPerson,
                Phone = InitialData.Phone,
                Email = InitialData.Email,
                Memo = InitialData.Memo,
                IsActive = InitialData.IsActive
            };
        }
    }

    private async Task HandleSubmit()
    {
        // Returns without doing anything if the form reference has not been set yet.
        if (form == null) return;
        
        // Validation must finish before IsValid is read. Otherwise IsValid could reflect an
        // earlier state.
        await form.Validate();
        if (form.IsValid)
        {
            await OnSubmit.InvokeAsync(model);
        }
    }

    public class CompanyFormModel
    {
        public string CompanyCode { get; set; } = "";
        public string CompanyName { get; set; } = "";
        public string? ContactPerson { get; set; }
        public string? Phone { get; set; }
        public string? Email { get; set; }
        public string? Memo { get; set; }
        /// <summary>
        /// A new company with no InitialData starts out active.
        /// </summary>
        public bool IsActive { get; set; } = true;
    }
}
