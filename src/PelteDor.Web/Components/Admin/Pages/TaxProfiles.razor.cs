/*
 * Renders an admin page for listing, creating, editing and deleting client tax profiles, and
 * builds its whole render tree in code rather than in markup. On initialization it checks the
 * cascaded authentication state, loads profiles and clients through the injected browser clients,
 * and then seeds an empty create form. Row selection in the grid on the left fills a separate form
 * model in the editor on the right. Saving or deleting calls the tax profile client and then
 * reloads everything. The fields profiles, clients, clientMap, selectedProfile, isEditMode and
 * profileForm carry state between the builders and the handlers, and a null profiles list doubles
 * as the loading flag.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using PelteDor.Domain.Entities;
using PelteDor.Web.Components.Admin.Services;
using PelteDor.Web.Components.Admin.Services.AdminClients;
using PelteDor.Web.Components.Admin.Shared;

namespace PelteDor.Web.Components.Admin.Pages;

/// <summary>
/// Routing requires an authenticated user. The nested attribute runs the page interactively in
/// WebAssembly with prerendering turned off, so OnInitializedAsync runs only in the browser.
/// </summary>
[Authorize]
[Route("/admin/tax-profiles")]
[TaxProfiles.WebAssemblyNoPrerender]
public class TaxProfiles : ComponentBase
{
    /// <summary>
    /// Null means still loading, because BuildRenderTree passes profiles == null as the panel's
    /// Loading flag. Every exit path of initialization must therefore assign at least an empty
    /// list.
    /// </summary>
    private List<TaxProfile>? profiles;
    /// <summary>
    /// Set by the reference capture in BuildEditorPanel once the form has rendered; SaveProfile
    /// skips validation while it is still null.
    /// </summary>
    private MudForm? form;
    private bool isEditMode;
    private TaxProfile? selectedProfile;

    /// <summary>
    /// Filled from the first page of clients in LoadData; it drives the client dropdown and the
    /// default client picked by PrepareCreate.
    /// </summary>
    private List<Client> clients = new();
    /// <summary>
    /// Maps each client Id to its display name for the grid's client column; a profile whose client
    /// is not in this map shows an empty cell.
    /// </summary>
    private Dictionary<int, string> clientMap = new();
    private List<PelteDor.Domain.Entities.CommonCode> riskLevels = new();
    /// <summary>
    /// Editable copy of the fields, kept apart from the grid's TaxProfile objects so that typing in
    /// the form does not change a row until it is saved and reloaded.
    /// </summary>
    private TaxProfileForm profileForm = new TaxProfileForm();

    /// <summary>
    /// Form model bound two-way by BuildProfileForm. ClientId is nullable so the dropdown can start
    /// with no selection when no clients are loaded.
    /// </summary>
    private class TaxProfileForm
    {
        public int? ClientId { get; set; }
        public string BusinessType { get; set; } = "";
        public string TaxRiskLevel { get; set; } = "normal";
        public DateTime? NextFilingDueDate { get; set; }
        public string? SpecialNotes { get; set; }
    }

    /// <summary>
    /// Render mode attribute that returns interactive WebAssembly with prerender: false; being
    /// private and nested, it can only be applied on this page.
    /// </summary>
    private sealed class WebAssemblyNoPrerenderAttribute : RenderModeAttribute
    {
        public override IComponentRenderMode Mode => new InteractiveWebAssemblyRenderMode(prerender: false);
    }

    /// <summary>
    /// Supplied by an authentication state cascade. If nothing cascades it, the property stays null
    /// and OnInitializedAsync treats the user as not signed in.
    /// </summary>
    [CascadingParameter] private Task<AuthenticationState>? AuthStateTask { get; set; }
    [Inject] private IDialogService DialogService { get; set; } = default!;
    [Inject] private ISnackbar Snackbar { get; set; } = default!;
    [Inject] private IClientBrowserClient ClientClient { get; set; } = default!;
    [Inject] private ITaxProfileBrowserClient TaxProfileClient { get; set; } = default!;

    /// <summary>
    /// Placeholder of six rows by four columns, shown by AdminDataPanel while profiles is null.
    /// </summary>
    private RenderFragment ProfileSkeleton => builder =>
    {
        builder.OpenComponent<AdminSkeletonRows>(0);
        builder.AddAttribute(1, nameof(AdminSkeletonRows.Rows), 6);
        builder.AddAttribute(2, nameof(AdminSkeletonRows.Columns), 4);
        builder.CloseComponent();
    };

    /// <summary>
    /// Sequence numbers passed to the builder identify each call site for Blazor's diffing and must
    /// stay stable for each source position. New frames need new numbers rather than a renumbering
    /// of existing ones.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageTitle>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddContent(0, "세무 프로필")));
        builder.CloseComponent();

        builder.OpenElement(2, "section");
        builder.AddAttribute(3, "class", "admin-page-hero");

        builder.OpenElement(4, "div");
        builder.OpenComponent<MudText>(5);
        builder.AddComponentParameter(6, "Typo", Typo.caption);
        builder.AddComponentParameter(7, "Class", "admin-eyebrow");
        builder.AddAttribute(8, "ChildContent", (RenderFragment)(text => text.AddContent(0, "CRM & 세무관리")));
        builder.CloseComponent();
        builder.OpenComponent<MudText>(9);
        builder.AddComponentParameter(10, "Typo", Typo.h4);
        builder.AddComponentParameter(11, "Class", "admin-page-title");
        builder.AddAttribute(12, "ChildContent", (RenderFragment)(text => text.AddContent(0, "세무 프로필")));
        builder.CloseComponent();
        builder.OpenComponent<MudText>(13);
        builder.AddComponentParameter(14, "Typo", Typo.body2);
        builder.AddComponentParameter(15, "Class", "admin-page-subtitle");
        builder.AddAttribute(16, "ChildContent", (RenderFragment)(text => text.AddContent(0, "고객별 세무 프로필, 신고 일정, 위험도 추적")));
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenComponent<MudButton>(17);
        builder.AddComponentParameter(18, "Variant", Variant.Filled);
        builder.AddComponentParameter(19, "Color", Color.Primary);
        // Resets the editor to create mode through PrepareCreate. The callback targets this
        // component, so the page re-renders after the handler runs.
        builder.AddComponentParameter(20, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, PrepareCreate));
        builder.AddComponentParameter(21, "StartIcon", Icons.Material.Filled.Add);
        builder.AddComponentParameter(22, "id", "btn-add-profile");
        builder.AddAttribute(23, "ChildContent", (RenderFragment)(text => text.AddContent(0, "새 프로필 추가")));
        builder.CloseComponent();

        builder.CloseElement();

        builder.OpenComponent<AdminDataPanel>(24);
        // The panel shows ProfileSkeleton while profiles is null and shows the child content once
        // it is set.
        builder.AddComponentParameter(25, "Loading", profiles == null);
        builder.AddComponentParameter(26, "SkeletonContent", ProfileSkeleton);
        builder.AddAttribute(27, "ChildContent", (RenderFragment)BuildPanelContent);
        builder.CloseComponent();
    }

    private void BuildPanelContent(RenderTreeBuilder builder)
    {
        // Matches the Loading flag, so the grid and the editor are built only after data or an
        // empty list has been assigned.
        if (profiles == null) return;

        builder.OpenComponent<MudGrid>(0);
        builder.AddComponentParameter(1, "Spacing", 2);
        builder.AddComponentParameter(2, "Class", "mt-2");
        // From the md breakpoint up, the list takes 8 of 12 columns and the editor takes 4; on
        // smaller screens both take the full width.
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(grid =>
        {
            grid.OpenComponent<MudItem>(0);
            grid.AddComponentParameter(1, "xs", 12);
            grid.AddComponentParameter(2, "md", 8);
            grid.AddAttribute(3, "ChildContent", (RenderFragment)BuildProfileList);
            grid.CloseComponent();

            grid.OpenComponent<MudItem>(4);
            grid.AddComponentParameter(5, "xs", 12);
            grid.AddComponentParameter(6, "md", 4);
            grid.AddAttribute(7, "ChildContent", (RenderFragment)BuildEditorPanel);
            grid.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void BuildProfileList(RenderTreeBuilder builder)
    {
        // An empty list, including the one assigned when the user is not authenticated or the
        // first load failed, shows an info alert instead of the grid.
        if (profiles == null || profiles.Count == 0)
        {
            builder.OpenComponent<MudAlert>(0);
            builder.AddComponentParameter(1, "Severity", Severity.Info);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(text => text.AddContent(0, "세무 프로필이 없습니다.")));
            builder.CloseComponent();
            return;
        }

        builder.OpenComponent<MudDataGrid<TaxProfile>>(3);
        builder.AddComponentParameter(4, "Items", (IEnumerable<TaxProfile>)profiles);
        builder.AddComponentParameter(5, "Dense", true);
        builder.AddComponentParameter(6, "Hover", true);
        builder.AddComponentParameter(7, "Striped", true);
        builder.AddComponentParameter(8, "Virtualize", true);
        builder.AddComponentParameter(9, "RowsPerPage", 30);
        // Passing selectedProfile keeps the highlighted row in step with the editor; after
        // PrepareCreate sets it to null, no row stays highlighted.
        builder.AddComponentParameter(10, "SelectedItem", selectedProfile);
        // Row clicks go to OnRowSelected, which switches the editor into edit mode for that
        // profile.
        builder.AddComponentParameter(11, "SelectedItemChanged", EventCallback.Factory.Create<TaxProfile>(this, OnRowSelected));
        builder.AddComponentParameter(12, "Class", "admin-grid");
        builder.AddAttribute(13, "Columns", (RenderFragment)BuildProfileColumns);
        builder.CloseComponent();
    }

    private void BuildProfileColumns(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PropertyColumn<TaxProfile, int>>(0);
        builder.AddComponentParameter(1, "Property", (Expression<Func<TaxProfile, int>>)(x => x.Id));
        builder.AddComponentParameter(2, "Title", "ID");
        builder.AddComponentParameter(3, "Sortable", (bool?)true);
        builder.CloseComponent();

        builder.OpenComponent<TemplateColumn<TaxProfile>>(4);
        builder.AddComponentParameter(5, "Title", "고객");
        builder.AddComponentParameter(6, "CellTemplate", (RenderFragment<CellContext<TaxProfile>>)(context => cell =>
        {
            // Looks the name up in clientMap instead of loading each client. Ids that are not in
            // the map, such as clients beyond the first fetched page, render nothing.
            if (clientMap.TryGetValue(context.Item.ClientId, out var clientName))
            {
                cell.AddContent(0, clientName);
            }
        }));
        builder.CloseComponent();

        builder.OpenComponent<PropertyColumn<TaxProfile, string>>(7);
        // The null-forgiving operator only quiets the nullable warning, so the expression fits
        // PropertyColumn<TaxProfile, string>.
        builder.AddComponentParameter(8, "Property", (Expression<Func<TaxProfile, string>>)(x => x.BusinessType!));
        builder.AddComponentParameter(9, "Title", "사업 유형");
        builder.CloseComponent();

        builder.OpenComponent<TemplateColumn<TaxProfile>>(10);
        builder.AddComponentParameter(11, "Title", "위험도");
        builder.AddComponentParameter(12, "CellTemplate", (RenderFragment<CellContext<TaxProfile>>)(context => cell =>
        {
            cell.OpenComponent<MudChip<string>>(0);
            cell.AddComponentParameter(1, "Size", Size.Small);
            // The chip colour comes from GetRiskColor, and its text is the raw risk code.
            cell.AddComponentParameter(2, "Color", GetRiskColor(context.Item.TaxRiskLevel));
            cell.AddComponentParameter(3, "Variant", Variant.Filled);
            cell.AddAttribute(4, "ChildContent", (RenderFragment)(chip => chip.AddContent(0, context.Item.TaxRiskLevel)));
            cell.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<TemplateColumn<TaxProfile>>(13);
        builder.AddComponentParameter(14, "Title", "다음 신고");
        builder.AddComponentParameter(15, "CellTemplate", (RenderFragment<CellContext<TaxProfile>>)(context => cell =>
        {
            // Profiles without a due date get an empty cell. Dates render as yyyy-MM-dd, with
            // month and day zero-padded to two digits.
            if (context.Item.NextFilingDueDate.HasValue)
            {
                cell.AddContent(0, context.Item.NextFilingDueDate.Value.ToString("yyyy-MM-dd"));
            }
        }));
        builder.CloseComponent();

        builder.OpenComponent<TemplateColumn<TaxProfile>>(16);
        builder.AddComponentParameter(17, "Title", "작업");
        builder.AddComponentParameter(18, "Sortable", (bool?)false);
        builder.AddComponentParameter(19, "CellTemplate", (RenderFragment<CellContext<TaxProfile>>)(context => cell =>
        {
            cell.OpenComponent<MudIconButton>(0);
            cell.AddComponentParameter(1, "Icon", Icons.Material.Filled.Delete);
            cell.AddComponentParameter(2, "Color", Color.Error);
            cell.AddComponentParameter(3, "Size", Size.Small);
            // The lambda captures this row's item, so each delete button passes its own profile
            // Id; DeleteProfile still asks for confirmation before removing it.
            cell.AddComponentParameter(4, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DeleteProfile(context.Item.Id)));
            cell.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void BuildEditorPanel(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudPaper>(0);
        builder.AddComponentParameter(1, "Class", "pa-4 admin-surface admin-editor-panel");
        builder.AddComponentParameter(2, "Elevation", 0);
        builder.AddComponentParameter(3, "Style", "border: 1px solid var(--border-color); min-height: 400px;");
        builder.AddAttribute(4, "ChildContent", (RenderFragment)(paper =>
        {
            paper.OpenElement(0, "div");
            paper.AddAttribute(1, "class", "d-flex align-center justify-space-between mb-4");
            paper.OpenComponent<MudText>(2);
            paper.AddComponentParameter(3, "Typo", Typo.h6);
            paper.AddComponentParameter(4, "Class", "font-weight-bold");
            // The heading and the extra reset button depend on isEditMode, which only
            // OnRowSelected sets to true.
            paper.AddAttribute(5, "ChildContent", (RenderFragment)(text => text.AddContent(0, isEditMode ? "세무 프로필 수정" : "새 세무 프로필 추가")));
            paper.CloseComponent();
            if (isEditMode)
            {
                paper.OpenComponent<MudButton>(6);
                paper.AddComponentParameter(7, "Size", Size.Small);
                paper.AddComponentParameter(8, "Variant", Variant.Outlined);
                paper.AddComponentParameter(9, "Color", Color.Secondary);
                paper.AddComponentParameter(10, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, PrepareCreate));
                paper.AddAttribute(11, "ChildContent", (RenderFragment)(text => text.AddContent(0, "새로 작성")));
                paper.CloseComponent();
            }
            paper.CloseElement();

            paper.OpenComponent<MudForm>(12);
            paper.AddAttribute(13, "ChildContent", (RenderFragment)BuildProfileForm);
            // Stores the MudForm instance in the form field so SaveProfile can call Validate on
            // it.
            paper.AddComponentReferenceCapture(14, reference => form = (MudForm)reference);
            paper.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void BuildProfileForm(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudSelect<int?>>(0);
        builder.AddComponentParameter(1, "Label", "고객");
        builder.AddComponentParameter(2, "Required", true);
        builder.AddComponentParameter(3, "Variant", Variant.Outlined);
        builder.AddComponentParameter(4, "FullWidth", true);
        builder.AddComponentParameter(5, "Class", "mb-3");
        builder.AddComponentParameter(6, "RequiredError", "고객을 선택하세요.");
        // The client cannot be changed in edit mode because the UpdateAsync call in SaveProfile
        // takes no client id; the selection only matters when creating a profile.
        builder.AddComponentParameter(7, "Disabled", isEditMode);
        builder.AddComponentParameter(8, "Value", profileForm.ClientId);
        // Each ValueChanged callback writes straight into profileForm; nothing reaches the server
        // until SaveProfile runs.
        builder.AddComponentParameter(9, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => { profileForm.ClientId = value; }));
        builder.AddAttribute(10, "ChildContent", (RenderFragment)(options =>
        {
            // Adds one option per loaded client, labelled with GetClientDisplayName, with the Id
            // cast to int? to match the select's value type.
            foreach (var client in clients)
            {
                options.OpenComponent<MudSelectItem<int?>>(0);
                options.AddComponentParameter(1, "Value", (int?)client.Id);
                options.AddAttribute(2, "ChildContent", (RenderFragment)(text => text.AddContent(0, GetClientDisplayName(client))));
                options.CloseComponent();
            }
        }));
        builder.CloseComponent();

        builder.OpenComponent<CommonCodeSelect>(11);
        // CommonCodeSelect receives a code group and the selected code string. Business type is
        // marked required here, while the risk level select below is not.
        builder.AddComponentParameter(12, "Group", "BUSINESS_TYPE");
        builder.AddComponentParameter(13, "Label", "사업 유형");
        builder.AddComponentParameter(14, "Class", "mb-3");
        builder.AddComponentParameter(15, "Required", true);
        builder.AddComponentParameter(16, "Value", profileForm.BusinessType);
        builder.AddComponentParameter(17, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { profileForm.BusinessType = value; }));
        builder.CloseComponent();

        builder.OpenComponent<CommonCodeSelect>(18);
        builder.AddComponentParameter(19, "Group", "TAX_RISK_LEVEL");
        builder.AddComponentParameter(20, "Label", "위험도");
        builder.AddComponentParameter(21, "Class", "mb-3");
        builder.AddComponentParameter(22, "Value", profileForm.TaxRiskLevel);
        builder.AddComponentParameter(23, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { profileForm.TaxRiskLevel = value; }));
        builder.CloseComponent();

        builder.OpenComponent<MudDatePicker>(24);
        builder.AddComponentParameter(25, "Label", "다음 신고 예정일");
        builder.AddComponentParameter(26, "Variant", Variant.Outlined);
        builder.AddComponentParameter(27, "FullWidth", true);
        builder.AddComponentParameter(28, "Class", "mb-3");
        builder.AddComponentParameter(29, "Date", profileForm.NextFilingDueDate);
        builder.AddComponentParameter(30, "DateChanged", EventCallback.Factory.Create<DateTime?>(this, value => { profileForm.NextFilingDueDate = value; }));
        builder.CloseComponent();

        builder.OpenComponent<MudTextField<string>>(31);
        builder.AddComponentParameter(32, "Label", "특수 사항");
        builder.AddComponentParameter(33, "Variant", Variant.Outlined);
        builder.AddComponentParameter(34, "FullWidth", true);
        builder.AddComponentParameter(35, "Lines", 3);
        builder.AddComponentParameter(36, "Class", "mb-4");
        builder.AddComponentParameter(37, "Value", profileForm.SpecialNotes);
        builder.AddComponentParameter(38, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { profileForm.SpecialNotes = value; }));
        builder.CloseComponent();

        builder.OpenElement(39, "div");
        builder.AddAttribute(40, "class", "d-flex justify-end gap-2");
        // The delete button appears only in edit mode. Its handler falls back to Id 0 when
        // selectedProfile is null.
        if (isEditMode)
        {
            builder.OpenComponent<MudButton>(41);
            builder.AddComponentParameter(42, "Variant", Variant.Outlined);
            builder.AddComponentParameter(43, "Color", Color.Error);
            builder.AddComponentParameter(44, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DeleteProfile(selectedProfile?.Id ?? 0)));
            builder.AddAttribute(45, "ChildContent", (RenderFragment)(text => text.AddContent(0, "삭제")));
            builder.CloseComponent();
        }
        builder.OpenComponent<MudButton>(46);
        builder.AddComponentParameter(47, "Variant", Variant.Filled);
        builder.AddComponentParameter(48, "Color", Color.Primary);
        builder.AddComponentParameter(49, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SaveProfile));
        builder.AddComponentParameter(50, "id", "btn-save-profile");
        builder.AddAttribute(51, "ChildContent", (RenderFragment)(text => text.AddContent(0, "저장")));
        builder.CloseComponent();
        builder.CloseElement();
    }

    protected override async Task OnInitializedAsync()
    {
        // When no authentication state is cascaded, or the user is not authenticated, nothing is
        // loaded and profiles becomes an empty list so the panel leaves its loading state.
        if (AuthStateTask != null)
        {
            var authState = await AuthStateTask;
            if (authState.User.Identity?.IsAuthenticated == true)
            {
                // LoadData must run before PrepareCreate, because PrepareCreate picks the first
                // loaded client as the default ClientId; in the other order the first render would
                // default to null.
                await LoadData();
                PrepareCreate(); // Initialize empty form
            }
            else
            {
                profiles = new List<TaxProfile>(); // Stop loading
            }
        }
        else
        {
            profiles = new List<TaxProfile>(); // Stop loading
        }
    }

    private async Task LoadData()
    {
        try
        {
            // Profiles are assigned before clients are fetched. If the client call then fails, the
            // new profiles stay while clients and clientMap keep their previous values.
            profiles = await TaxProfileClient.GetAllAsync();

            // Only the first page of up to 1000 clients is fetched; Items holds the clients of that
            // page.
            var clientResponse = await ClientClient.GetPagedAsync(page: 1, pageSize: 1000);
            clients = clientResponse.Items.ToList();
            // ToDictionary throws on a duplicate Id; that exception lands in the catch below like
            // any other load failure.
            clientMap = clients.ToDictionary(c => c.Id, GetClientDisplayName);
        }
        catch (Exception ex)
        {
            Snackbar.Add($"데이터 로드 실패: {ex.Message}", Severity.Error);
            // ??= only replaces null, so profiles already loaded in this call or an earlier one
            // are kept, and the skeleton still stops after a failed first load.
            profiles ??= new List<TaxProfile>(); // Stop loading
        }
    }

    /// <summary>
    /// Puts the editor back in create mode with a fresh form. The defaults are the first client in
    /// clients (null when the list is empty), risk level "normal", and a due date one month after
    /// today. AddMonths clamps to the target month's length, so the 31st followed by a 30-day month
    /// gives the 30th.
    /// </summary>
    private void PrepareCreate()
    {
        selectedProfile = null;
        isEditMode = false;
        profileForm = new TaxProfileForm 
        { 
            ClientId = clients.FirstOrDefault()?.Id,
            TaxRiskLevel = "normal",
            NextFilingDueDate = DateTime.Today.AddMonths(1)
        };
    }

    /// <summary>
    /// A null selection is ignored and leaves the editor as it was. Otherwise the profile's values
    /// are copied into a new form, and a null BusinessType becomes "".
    /// </summary>
    private void OnRowSelected(TaxProfile profile)
    {
        if (profile == null) return;
        selectedProfile = profile;
        isEditMode = true;
        profileForm = new TaxProfileForm 
        { 
            ClientId = profile.ClientId,
            BusinessType = profile.BusinessType ?? "",
            TaxRiskLevel = profile.TaxRiskLevel,
            NextFilingDueDate = profile.NextFilingDueDate,
            SpecialNotes = profile.SpecialNotes
        };
    }

    private async Task SaveProfile()
    {
        // Validation runs only once the MudForm reference has been captured. An invalid form stops
        // the save with a warning toast.
        if (form != null)
        {
            await form.Validate();
            if (!form.IsValid)
            {
                Snackbar.Add("고객을 선택하세요.", Severity.Warning);
                return;
            }
        }

        try
        {
            // The edit path updates the selected profile by its Id and always sends
            // accountingMethod as null.
            if (isEditMode && selectedProfile != null)
            {
                await TaxProfileClient.UpdateAsync(
                    selectedProfile.Id,
                    businessType: profileForm.BusinessType,
                    accountingMethod: null,
                    nextFilingDueDate: profileForm.NextFilingDueDate,
                    taxRiskLevel: profileForm.TaxRiskLevel,
                    specialNotes: profileForm.SpecialNotes
                );
                Snackbar.Add("세무 프로필이 수정되었습니다.", Severity.Success);
            }
            else
            {
                // The create path checks for a client even after validation, since ClientId.Value
                // is read on the next line.
                if (profileForm.ClientId == null)
                {
                    Snackbar.Add("고객을 선택하세요.", Severity.Warning);
                    return;
                }
                
                // CreateAsync takes only the client and business type, so a positive new Id is
                // followed by UpdateAsync to store the due date, risk level and notes. A result of
                // 0 or less skips the update and the success toast, but the form is still reset
                // and the data reloaded below.
                var newId = await TaxProfileClient.CreateAsync(profileForm.ClientId.Value, profileForm.BusinessType);
                if (newId > 0)
                {
                    await TaxProfileClient.UpdateAsync(
                        newId,
                        businessType: profileForm.BusinessType,
                        accountingMethod: null,
                        nextFilingDueDate: profileForm.NextFilingDueDate,
                        taxRiskLevel: profileForm.TaxRiskLevel,
                        specialNotes: profileForm.SpecialNotes
                    );
                    Snackbar.Add("세무 프로필이 추가되었습니다.", Severity.Success);
                }
            }
            // After either path, the form returns to create mode and the list is reloaded so the
            // grid shows server state. An exception from any call skips both steps and leaves the
            // form filled in.
            PrepareCreate();
            await LoadData();
        }
        catch (Exception ex)
        {
            Snackbar.Add($"저장 실패: {ex.Message}", Severity.Error);
        }
    }

    private async Task DeleteProfile(int id)
    {
        // Asks for confirmation through ConfirmDialog, passing its Title and Message parameters.
        var parameters = new DialogParameters { { "Title", "삭제 확인" }, { "Message", "이 세무 프로필을 삭제하시겠습니까?" } };
        var confirmDialog = await DialogService.ShowAsync<ConfirmDialog>("", parameters);
        var confirmResult = await confirmDialog.Result;
        // A null result and a cancelled dialog both count as a refusal, so nothing is deleted.
        if (confirmResult?.Canceled ?? true) return;

        try
        {
            await TaxProfileClient.DeleteAsync(id);
            Snackbar.Add("세무 프로필이 삭제되었습니다.", Severity.Success);

            // The form is reset only when the deleted profile is the one open in the editor;
            // deleting another row from the grid leaves the current edit in place.
            if (selectedProfile?.Id == id)
            {
                PrepareCreate();
            }
            await LoadData();
        }
        catch (Exception ex)
        {
            Snackbar.Add($"삭제 실패: {ex.Message}", Severity.Error);
        }
    }

    /// <summary>
    /// Maps risk codes to chip colours: "high" gives Error, "normal" gives Warning and "low" gives
    /// Success. Any other value, including null or different casing such as "High", gives Default.
    /// </summary>
    private Color GetRiskColor(string riskLevel)
    {
        return riskLevel switch
        {
            "high" => Color.Error,
            "normal" => Color.Warning,
            "low" => Color.Success,
            _ => Color.Default
        };
    }

    /// <summary>
    /// Prefers a non-blank CompanyName, then a non-blank Name, then "Client #" followed by the Id,
    /// so a client with Id 7 and blank names shows "Client #7". Both the dropdown and clientMap use
    /// it, so their labels match.
    /// </summary>
    private static string GetClientDisplayName(Client client)
        => string.IsNullOrWhiteSpace(client.CompanyName)
            ? string.IsNullOrWhiteSpace(client.Name) ? $"Client #{client.Id}" : client.Name
            : client.CompanyName!;
}
