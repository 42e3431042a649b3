/*
 * Runs an admin page for tax filing schedules, which an authorized user sees rendered in the
 * browser through WebAssembly with no prerender pass. The whole UI is built by hand with
 * RenderTreeBuilder: a header with an add button, then a data panel that shows a skeleton while
 * schedules is null and then a grid beside an editor form. OnInitializedAsync awaits the auth
 * state, loads schedules and clients, and then resets the form to create mode. Selecting a row
 * copies that schedule into the form in edit mode, where only complete and delete are offered.
 * Save, complete and delete each call the schedule client, report through a snackbar and then
 * reload all data with LoadData.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using PelteDor.Application.Seasonal;
using PelteDor.Domain.Entities;
using PelteDor.Web.Components.Admin.Services;
using PelteDor.Web.Components.Admin.Services.AdminClients;
using PelteDor.Web.Components.Admin.Shared;

namespace PelteDor.Web.Components.Admin.Pages;

[Authorize]
[Route("/admin/tax-filing-schedules")]
[TaxFilingSchedules.WebAssemblyWithoutPrerenderingAttribute]
public class TaxFilingSchedules : ComponentBase
{
    private const string AddIcon = Icons.Material.Filled.Add;
    private const string EmptyIcon = Icons.Material.Filled.EventBusy;
    private const string CompleteIcon = Icons.Material.Filled.CheckCircle;
    private const string DeleteIcon = Icons.Material.Filled.Delete;

    [Inject]
    private IDialogService DialogService { get; set; } = default!;

    [Inject]
    private ISnackbar Snackbar { get; set; } = default!;

    [Inject]
    private IClientBrowserClient ClientClient { get; set; } = default!;

    [Inject]
    private ITaxFilingScheduleBrowserClient ScheduleClient { get; set; } = default!;

    /// <summary>
    /// Supplied by an enclosing authentication cascade; when it is null, OnInitializedAsync treats
    /// the page as having no data and sets an empty list.
    /// </summary>
    [CascadingParameter]
    private Task<Microsoft.AspNetCore.Components.Authorization.AuthenticationState>? AuthStateTask { get; set; }

    /// <summary>
    /// Placeholder of 6 rows by 4 columns that AdminDataPanel shows in place of ChildContent while
    /// Loading is true, that is, while schedules is still null.
    /// </summary>
    private RenderFragment ScheduleSkeleton => builder =>
    {
        builder.OpenComponent<AdminSkeletonRows>(0);
        builder.AddAttribute(1, nameof(AdminSkeletonRows.Rows), 6);
        builder.AddAttribute(2, nameof(AdminSkeletonRows.Columns), 4);
        builder.CloseComponent();
    };

    /// <summary>
    /// Null means not loaded yet, and that alone drives the panel's Loading flag. Unauthenticated
    /// users and failed first loads get an empty list instead, so the skeleton goes away and the
    /// empty-state alert shows.
    /// </summary>
    private List<TaxFilingSchedule>? schedules;
    /// <summary>
    /// Replaced as a whole by LoadData, together with clientMap, which maps a client id to its
    /// display name for the grid's client column.
    /// </summary>
    private List<Client> clients = new();
    private Dictionary<int, string> clientMap = new();

    // Edit Mode State
    private bool isEditMode = false;
    /// <summary>
    /// The grid row currently shown in the editor, also passed back to the grid as SelectedItem.
    /// CompleteSchedule and DeleteSchedule compare their id with it to decide whether the editor
    /// must be reset.
    /// </summary>
    private TaxFilingSchedule? selectedSchedule;

    // Form Model
    private TaxFilingScheduleForm scheduleForm = new();
    /// <summary>
    /// Set by the reference capture in RenderEditorPanel, so it stays null until the editor has
    /// rendered once; while it is null, SaveSchedule skips validation.
    /// </summary>
    private MudForm? form;

    /// <summary>
    /// Sequence numbers passed to the builder must be constant literals, unique within each builder
    /// delegate, because Blazor's diffing matches frames by them. Each nested fragment below keeps
    /// its own numbering, so reordering or renumbering calls can cause needless re-creation of
    /// components.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageTitle>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddContent(2, "신고 일정")));
        builder.CloseComponent();

        builder.OpenElement(3, "section");
        builder.AddAttribute(4, "class", "admin-page-hero");
        builder.OpenElement(5, "div");

        builder.OpenComponent<MudText>(6);
        builder.AddAttribute(7, "Typo", Typo.button);
        builder.AddAttribute(8, "Class", "admin-eyebrow");
        builder.AddAttribute(9, "ChildContent", (RenderFragment)(text => text.AddContent(10, "CRM & 세무관리")));
        builder.CloseComponent();

        builder.OpenComponent<MudText>(11);
        builder.AddAttribute(12, "Typo", Typo.h4);
        builder.AddAttribute(13, "Class", "admin-page-title");
        builder.AddAttribute(14, "ChildContent", (RenderFragment)(text => text.AddContent(15, "신고 일정")));
        builder.CloseComponent();

        builder.OpenComponent<MudText>(16);
        builder.AddAttribute(17, "Typo", Typo.body2);
        builder.AddAttribute(18, "Class", "admin-page-subtitle");
        builder.AddAttribute(19, "ChildContent", (RenderFragment)(text => text.AddContent(20, "고객별 마감일과 처리 상태를 한 화면에서 관리합니다.")));
        builder.CloseComponent();

        builder.CloseElement();

        builder.OpenComponent<MudButton>(21);
        builder.AddAttribute(22, "Variant", Variant.Filled);
        builder.AddAttribute(23, "Color", Color.Primary);
        builder.AddAttribute(24, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, PrepareCreate));
        builder.AddAttribute(25, "StartIcon", AddIcon);
        builder.AddAttribute(26, "id", "btn-add-schedule");
        builder.AddAttribute(27, "ChildContent", (RenderFragment)(button => button.AddContent(28, "새 일정 추가")));
        builder.CloseComponent();

        builder.CloseElement();

        builder.OpenComponent<AdminDataPanel>(29);
        // Recomputed on every render, so assigning schedules, even to an empty list, is enough to
        // switch from the skeleton to the real content.
        builder.AddAttribute(30, "Loading", schedules == null);
        builder.AddAttribute(31, "SkeletonContent", ScheduleSkeleton);
        builder.AddAttribute(32, "ChildContent", (RenderFragment)RenderSchedulePanel);
        builder.CloseComponent();
    }

    private void RenderSchedulePanel(RenderTreeBuilder builder)
    {
        // Repeats the loading check because this fragment is only a delegate and could be invoked
        // while schedules is still null.
        if (schedules == null) return;

        // Two columns on medium screens and up (8 of 12 for the list, 4 for the editor), stacked
        // full width on extra-small screens.
        builder.OpenComponent<MudGrid>(0);
        builder.AddAttribute(1, "Spacing", 2);
        builder.AddAttribute(2, "Class", "mt-2");
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(grid =>
        {
            grid.OpenComponent<MudItem>(4);
            grid.AddAttribute(5, "xs", 12);
            grid.AddAttribute(6, "md", 8);
            grid.AddAttribute(7, "ChildContent", (RenderFragment)RenderScheduleList);
            grid.CloseComponent();

            grid.OpenComponent<MudItem>(8);
            grid.AddAttribute(9, "xs", 12);
            grid.AddAttribute(10, "md", 4);
            grid.AddAttribute(11, "ChildContent", (RenderFragment)RenderEditorPanel);
            grid.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void RenderScheduleList(RenderTreeBuilder builder)
    {
        if (schedules == null) return;

        // An empty but loaded list shows an info alert in place of the grid, so no grid or columns
        // are built.
        if (schedules.Count == 0)
        {
            builder.OpenComponent<MudAlert>(0);
            builder.AddAttribute(1, "Severity", Severity.Info);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(alert =>
            {
                alert.OpenComponent<MudIcon>(3);
                alert.AddAttribute(4, "Icon", EmptyIcon);
                alert.AddAttribute(5, "Class", "me-2");
                alert.CloseComponent();
                alert.AddContent(6, "신고 일정이 없습니다.");
            }));
            builder.CloseComponent();
            return;
        }

        // The list is handed to the grid directly, so the grid handles sorting and virtualization
        // itself, and a new list from LoadData is picked up on the next render.
        builder.OpenComponent<MudDataGrid<TaxFilingSchedule>>(7);
        builder.AddAttribute(8, "Items", (IEnumerable<TaxFilingSchedule>)schedules);
        builder.AddAttribute(9, "Dense", true);
        builder.AddAttribute(10, "Hover", true);
        builder.AddAttribute(11, "Striped", true);
        builder.AddAttribute(12, "Virtualize", true);
        builder.AddAttribute(13, "RowsPerPage", 30);
        builder.AddAttribute(14, "SelectedItem", selectedSchedule);
        // A row click reports the new item through OnRowSelected, which switches the editor to
        // edit mode; SelectedItem above keeps the highlight in step with selectedSchedule.
        builder.AddAttribute(15, "SelectedItemChanged", EventCallback.Factory.Create<TaxFilingSchedule>(this, OnRowSelected));
        builder.AddAttribute(16, "Class", "admin-grid");
        builder.AddAttribute(17, "Columns", (RenderFragment)RenderScheduleColumns);
        builder.CloseComponent();
    }

    private void RenderScheduleColumns(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PropertyColumn<TaxFilingSchedule, int>>(0);
        builder.AddAttribute(1, "Property", (Expression<Func<TaxFilingSchedule, int>>)(x => x.Id));
        builder.AddAttribute(2, "Title", "ID");
        builder.AddAttribute(3, "Sortable", (bool?)true);
        builder.CloseComponent();

        builder.OpenComponent<TemplateColumn<TaxFilingSchedule>>(4);
        builder.AddAttribute(5, "Title", "고객");
        builder.AddAttribute(6, "CellTemplate", (RenderFragment<CellContext<TaxFilingSchedule>>)(context => cell =>
        {
            // Clients whose id is absent from clientMap, for example ones beyond the single page
            // LoadData fetches, leave the cell empty rather than throwing.
            if (clientMap.TryGetValue(context.Item.ClientId, out var clientName))
            {
                cell.AddContent(7, clientName);
            }
        }));
        builder.CloseComponent();

        builder.OpenComponent<PropertyColumn<TaxFilingSchedule, string>>(8);
        builder.AddAttribute(9, "Property", (Expression<Func<TaxFilingSchedule, string>>)(x => x.FilingType));
        builder.AddAttribute(10, "Title", "신고 유형");
        builder.CloseComponent();

        builder.OpenComponent<TemplateColumn<TaxFilingSchedule>>(11);
        builder.AddAttribute(12, "Title", "마감일");
        builder.AddAttribute(13, "CellTemplate", (RenderFragment<CellContext<TaxFilingSchedule>>)(context => cell =>
        {
            // The chip shows the effective due date, and GetDday counts from that same effective
            // date, so both refer to the same day when the calculator shifts the deadline.
            var effectiveDueDate = BusinessDayCalculator.GetEffectiveDueDate(DateOnly.FromDateTime(context.Item.DueDate));
            var daysLeft = BusinessDayCalculator.GetDday(DateOnly.FromDateTime(context.Item.DueDate));
            // Three bands from the day count: negative is overdue (error), 0 through 7 is near
            // (warning), above 7 is success. For example, daysLeft 7 gives a warning chip labelled
            // "(D-7)", and daysLeft -2 gives an error chip with an overdue label showing 2.
            var chipColor = daysLeft < 0 ? Color.Error : daysLeft <= 7 ? Color.Warning : Color.Success;

            cell.OpenComponent<MudChip<string>>(14);
            cell.AddAttribute(15, "Size", Size.Small);
            cell.AddAttribute(16, "Color", chipColor);
            cell.AddAttribute(17, "Variant", Variant.Filled);
            cell.AddAttribute(18, "ChildContent", (RenderFragment)(chip =>
            {
                // DateOnly is turned into a midnight DateTime only so it can be formatted as
                // yyyy-MM-dd.
                chip.AddContent(19, effectiveDueDate.ToDateTime(TimeOnly.MinValue).ToString("yyyy-MM-dd"));
                chip.OpenElement(20, "span");
                chip.AddAttribute(21, "class", "ms-1");
                // Zero counts as not overdue and renders as "(D-0)"; negative counts are shown as
                // an absolute number of days past the deadline.
                chip.AddContent(22, daysLeft >= 0
                    ? $"(D-{daysLeft})"
                    : $"(마감 {Math.Abs(daysLeft)}일 경과)");
                chip.CloseElement();
            }));
            cell.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<PropertyColumn<TaxFilingSchedule, int>>(23);
        builder.AddAttribute(24, "Property", (Expression<Func<TaxFilingSchedule, int>>)(x => x.FilingYear));
        builder.AddAttribute(25, "Title", "신고연도");
        builder.CloseComponent();

        builder.OpenComponent<TemplateColumn<TaxFilingSchedule>>(26);
        builder.AddAttribute(27, "Title", "상태");
        builder.AddAttribute(28, "CellTemplate", (RenderFragment<CellContext<TaxFilingSchedule>>)(context => cell =>
        {
            // Status is matched exactly against "completed"; any other value, including a null
            // status, renders as the outlined pending chip.
            var completed = context.Item.Status == "completed";

            cell.OpenComponent<MudChip<string>>(29);
            cell.AddAttribute(30, "Size", Size.Small);
            cell.AddAttribute(31, "Color", completed ? Color.Success : Color.Default);
            cell.AddAttribute(32, "Variant", completed ? Variant.Filled : Variant.Outlined);
            cell.AddAttribute(33, "ChildContent", (RenderFragment)(chip => chip.AddContent(34, completed ? "완료" : "대기")));
            cell.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<TemplateColumn<TaxFilingSchedule>>(35);
        builder.AddAttribute(36, "Title", "작업");
        builder.AddAttribute(37, "Sortable", (bool?)false);
        builder.AddAttribute(38, "CellTemplate", (RenderFragment<CellContext<TaxFilingSchedule>>)(context => cell =>
        {
            cell.OpenComponent<MudButtonGroup>(39);
            cell.AddAttribute(40, "Size", Size.Small);
            cell.AddAttribute(41, "Variant", Variant.Outlined);
            cell.AddAttribute(42, "ChildContent", (RenderFragment)(group =>
            {
                // Completed rows offer only delete; every other status also gets a complete
                // button.
                if (context.Item.Status != "completed")
                {
                    group.OpenComponent<MudIconButton>(43);
                    group.AddAttribute(44, "Icon", CompleteIcon);
                    group.AddAttribute(45, "Color", Color.Success);
                    // Each lambda captures its own row's Id, so a click acts on that row no matter
                    // which row is selected in the editor.
                    group.AddAttribute(46, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => CompleteSchedule(context.Item.Id)));
                    group.AddAttribute(47, "Title", "완료");
                    group.CloseComponent();
                }

                group.OpenComponent<MudIconButton>(48);
                group.AddAttribute(49, "Icon", DeleteIcon);
                group.AddAttribute(50, "Color", Color.Error);
                group.AddAttribute(51, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DeleteSchedule(context.Item.Id)));
                group.AddAttribute(52, "Title", "삭제");
                group.CloseComponent();
            }));
            cell.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// The header and the form fields switch on isEditMode; in edit mode an extra button calls
    /// PrepareCreate to go back to an empty create form.
    /// </summary>
    private void RenderEditorPanel(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudPaper>(0);
        builder.AddAttribute(1, "Class", "pa-4 admin-surface admin-editor-panel");
        builder.AddAttribute(2, "Elevation", 0);
        builder.AddAttribute(3, "Style", "border: 1px solid var(--border-color); min-height: 400px;");
        builder.AddAttribute(4, "ChildContent", (RenderFragment)(paper =>
        {
            paper.OpenElement(5, "div");
            paper.AddAttribute(6, "class", "d-flex align-center justify-space-between mb-4");

            paper.OpenComponent<MudText>(7);
            paper.AddAttribute(8, "Typo", Typo.h6);
            paper.AddAttribute(9, "Class", "font-weight-bold");
            paper.AddAttribute(10, "ChildContent", (RenderFragment)(text => text.AddContent(11, isEditMode ? "신고 일정 상세" : "새 신고 일정 추가")));
            paper.CloseComponent();

            if (isEditMode)
            {
                paper.OpenComponent<MudButton>(12);
                paper.AddAttribute(13, "Size", Size.Small);
                paper.AddAttribute(14, "Variant", Variant.Outlined);
                paper.AddAttribute(15, "Color", Color.Secondary);
                paper.AddAttribute(16, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, PrepareCreate));
                paper.AddAttribute(17, "ChildContent", (RenderFragment)(button => button.AddContent(18, "새로 작성")));
                paper.CloseComponent();
            }

            paper.CloseElement();

            paper.OpenComponent<MudForm>(19);
            paper.AddAttribute(20, "ChildContent", (RenderFragment)RenderFormFields);
            // Stores the rendered MudForm instance so SaveSchedule can call Validate and read
            // IsValid.
            paper.AddComponentReferenceCapture(21, value => form = (MudForm)value);
            paper.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Every field reads from and writes to scheduleForm. Because PrepareCreate and OnRowSelected
    /// replace that object, the bindings show the new values on the next render.
    /// </summary>
    private void RenderFormFields(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudSelect<int?>>(0);
        builder.AddAttribute(1, "Label", "고객");
        builder.AddAttribute(2, "Required", true);
        builder.AddAttribute(3, "Variant", Variant.Outlined);
        builder.AddAttribute(4, "FullWidth", true);
        builder.AddAttribute(5, "Class", "mb-3");
        builder.AddAttribute(6, "RequiredError", "고객을 선택하세요.");
        // In edit mode the client cannot be changed; in fact no field change in edit mode is sent
        // anywhere, since only the create-mode save button calls the client.
        builder.AddAttribute(7, "Disabled", isEditMode);
        builder.AddAttribute(8, "Value", scheduleForm.ClientId);
        builder.AddAttribute(9, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => scheduleForm.ClientId = value));
        builder.AddAttribute(10, "ChildContent", (RenderFragment)(select =>
        {
            // One option per client loaded by LoadData; before a successful load the list is empty
            // and the select has no options.
            foreach (var client in clients)
            {
                select.OpenComponent<MudSelectItem<int?>>(11);
                select.AddAttribute(12, "Value", (int?)client.Id);
                select.AddAttribute(13, "ChildContent", (RenderFragment)(item => item.AddContent(14, GetClientDisplayName(client))));
                select.CloseComponent();
            }
        }));
        builder.CloseComponent();

        // Filing type options come from the FILING_TYPE group; the chosen value is stored as a
        // string in scheduleForm.FilingType.
        builder.OpenComponent<CommonCodeSelect>(15);
        builder.AddAttribute(16, "Group", "FILING_TYPE");
        builder.AddAttribute(17, "Label", "신고 유형");
        builder.AddAttribute(18, "Class", "mb-3");
        builder.AddAttribute(19, "Required", true);
        builder.AddAttribute(20, "Value", scheduleForm.FilingType);
        builder.AddAttribute(21, "ValueChanged", EventCallback.Factory.Create<string>(this, value => scheduleForm.FilingType = value));
        builder.CloseComponent();

        builder.OpenComponent<MudDatePicker>(22);
        builder.AddAttribute(23, "Label", "마감일");
        builder.AddAttribute(24, "Variant", Variant.Outlined);
        builder.AddAttribute(25, "FullWidth", true);
        builder.AddAttribute(26, "Class", "mb-3");
        builder.AddAttribute(27, "Required", true);
        // DueDate is nullable here; if it is cleared, SaveSchedule sends today's date instead.
        builder.AddAttribute(28, "Date", scheduleForm.DueDate);
        builder.AddAttribute(29, "DateChanged", EventCallback.Factory.Create<DateTime?>(this, value => scheduleForm.DueDate = value));
        builder.CloseComponent();

        builder.OpenComponent<MudNumericField<int>>(30);
        builder.AddAttribute(31, "Label", "신고연도");
        builder.AddAttribute(32, "Variant", Variant.Outlined);
        builder.AddAttribute(33, "FullWidth", true);
        builder.AddAttribute(34, "Class", "mb-4");
        builder.AddAttribute(35, "Required", true);
        builder.AddAttribute(36, "Value", scheduleForm.FilingYear);
        builder.AddAttribute(37, "ValueChanged", EventCallback.Factory.Create<int>(this, value => scheduleForm.FilingYear = value));
        builder.CloseComponent();

        builder.OpenElement(38, "div");
        builder.AddAttribute(39, "class", "d-flex justify-end gap-2");

        // The complete button appears only for a selected schedule that is not yet completed,
        // matching the rule used for the grid's action column.
        if (isEditMode && selectedSchedule?.Status != "completed")
        {
            builder.OpenComponent<MudButton>(40);
            builder.AddAttribute(41, "Variant", Variant.Outlined);
            builder.AddAttribute(42, "Color", Color.Success);
            // selectedSchedule is read when the button is clicked, not when it is rendered.
            builder.AddAttribute(43, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => CompleteSchedule(selectedSchedule?.Id ?? 0)));
            builder.AddAttribute(44, "ChildContent", (RenderFragment)(button => button.AddContent(45, "완료 처리")));
            builder.CloseComponent();
        }

        // Edit mode shows delete and create mode shows save, never both; save always creates a new
        // schedule.
        if (isEditMode)
        {
            builder.OpenComponent<MudButton>(46);
            builder.AddAttribute(47, "Variant", Variant.Outlined);
            builder.AddAttribute(48, "Color", Color.Error);
            builder.AddAttribute(49, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DeleteSchedule(selectedSchedule?.Id ?? 0)));
            builder.AddAttribute(50, "ChildContent", (RenderFragment)(button => button.AddContent(51, "삭제")));
            builder.CloseComponent();
        }
        else
        {
            builder.OpenComponent<MudButton>(52);
            builder.AddAttribute(53, "Variant", Variant.Filled);
            builder.AddAttribute(54, "Color", Color.Primary);
            builder.AddAttribute(55, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SaveSchedule));
            builder.AddAttribute(56, "id", "btn-save-schedule");
            builder.AddAttribute(57, "ChildContent", (RenderFragment)(button => button.AddContent(58, "저장")));
            builder.CloseComponent();
        }

        builder.CloseElement();
    }

    /// <summary>
    /// LoadData runs before PrepareCreate so that the default ClientId can take the first loaded
    /// client; in the reverse order clients would still be empty and ClientId would be null.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        if (AuthStateTask != null)
        {
            var authState = await AuthStateTask;
            if (authState.User.Identity?.IsAuthenticated == true)
            {
                await LoadData();
                PrepareCreate();
            }
            else
            {
                schedules = new List<TaxFilingSchedule>();
            }
        }
        else
        {
            schedules = new List<TaxFilingSchedule>();
        }
    }

    /// <summary>
    /// Schedules are fetched before clients, so if the client request fails, the new schedules stay
    /// assigned while clients and clientMap keep their previous values. Clients are read as a
    /// single page of up to 1000.
    /// </summary>
    private async Task LoadData()
    {
        try
        {
            schedules = await ScheduleClient.GetAllAsync();
            var (items, _) = await ClientClient.GetPagedAsync(1, 1000);
            clients = items.ToList();
            // ToDictionary throws on a duplicate client id; the catch below then reports it as a
            // load failure.
            clientMap = clients.ToDictionary(c => c.Id, GetClientDisplayName);
        }
        catch (Exception ex)
        {
            Snackbar.Add($"데이터 로드 실패: {ex.Message}", Severity.Error);
            // Keeps already loaded schedules on failure and only falls back to an empty list when
            // there were none, which ends the skeleton state.
            schedules ??= new List<TaxFilingSchedule>();
        }
    }

    /// <summary>
    /// Resets to create mode with the current year, today's date, the first client (null if none
    /// are loaded) and an empty filing type, which fails the required check on save.
    /// </summary>
    private void PrepareCreate()
    {
        selectedSchedule = null;
        isEditMode = false;
        scheduleForm = new TaxFilingScheduleForm
        {
            FilingYear = DateTime.Now.Year,
            DueDate = DateTime.Today,
            ClientId = clients.FirstOrDefault()?.Id,
            FilingType = string.Empty
        };
    }

    /// <summary>
    /// A null selection is ignored, so deselecting keeps the editor as it was. Values are copied
    /// into a new form object so that typing never changes the grid's item.
    /// </summary>
    private void OnRowSelected(TaxFilingSchedule? schedule)
    {
        if (schedule == null) return;

        selectedSchedule = schedule;
        isEditMode = true;
        scheduleForm = new TaxFilingScheduleForm
        {
            ClientId = schedule.ClientId,
            FilingType = schedule.FilingType,
            DueDate = schedule.DueDate,
            FilingYear = schedule.FilingYear
        };
    }

    /// <summary>
    /// Validation runs only when the form reference exists. After a successful create the form is
    /// reset and then the data is reloaded; a failure leaves the entered values in place.
    /// </summary>
    private async Task SaveSchedule()
    {
        if (form != null)
        {
            await form.Validate();
            if (!form.IsValid)
            {
                Snackbar.Add("필수 항목을 입력해주세요.", Severity.Warning);
                return;
            }
        }

        try
        {
            // The required client select should already block this, but a null ClientId returns
            // without any message.
            if (scheduleForm.ClientId == null) return;

            var id = await ScheduleClient.CreateAsync(
                scheduleForm.ClientId.Value,
                scheduleForm.FilingType,
                scheduleForm.DueDate ?? DateTime.Today,
                scheduleForm.FilingYear);

            // The client reports success as a positive id; zero or less is treated as a failed
            // registration.
            if (id > 0)
            {
                Snackbar.Add($"신고 일정이 추가되었습니다.", Severity.Success);
                PrepareCreate();
                await LoadData();
                return;
            }

            Snackbar.Add("등록에 실패했습니다.", Severity.Error);
        }
        catch (Exception ex)
        {
            Snackbar.Add($"저장 실패: {ex.Message}", Severity.Error);
        }
    }

    /// <summary>
    /// On success the editor is reset only if it was showing this schedule, and the reload then
    /// refreshes the grid's status chips and buttons.
    /// </summary>
    private async Task CompleteSchedule(int id)
    {
        try
        {
            await ScheduleClient.MarkCompletedAsync(id);
            Snackbar.Add("신고 일정이 완료 처리되었습니다.", Severity.Success);
            if (selectedSchedule?.Id == id) PrepareCreate();
            await LoadData();
        }
        catch (Exception ex)
        {
            Snackbar.Add($"처리 실패: {ex.Message}", Severity.Error);
        }
    }

    /// <summary>
    /// Nothing is deleted until the ConfirmDialog returns a result that is not canceled.
    /// </summary>
    private async Task DeleteSchedule(int id)
    {
        var parameters = new DialogParameters
        {
            { "Title", "삭제 확인" },
            { "Message", "이 신고 일정을 삭제하시겠습니까?" }
        };
        var dialog = await DialogService.ShowAsync<ConfirmDialog>("", parameters);
        var result = await dialog.Result;

        // A null result counts as canceled, so closing the dialog in any way other than confirming
        // keeps the schedule.
        if (result?.Canceled ?? true) return;

        try
        {
            await ScheduleClient.DeleteAsync(id);
            Snackbar.Add("신고 일정이 삭제되었습니다.", Severity.Success);
            // Resetting before the reload keeps the editor from showing a schedule that no longer
            // exists.
            if (selectedSchedule?.Id == id) PrepareCreate();
            await LoadData();
        }
        catch (Exception ex)
        {
            Snackbar.Add($"삭제 실패: {ex.Message}", Severity.Error);
        }
    }

    /// <summary>
    /// Prefers a company name, then a person name, then an id label; blank or whitespace-only
    /// values are skipped. For example, a client with a blank company name, an empty Name and Id 42
    /// gets "Client #42".
    /// </summary>
    private static string GetClientDisplayName(Client client) =>
        string.IsNullOrWhiteSpace(client.CompanyName)
            ? string.IsNullOrWhiteSpace(client.Name)
                ? $"Client #{client.Id}"
                : client.Name
            : client.CompanyName;

    /// <summary>
    /// ClientId is nullable so the select can start empty. FilingYear defaults to the year at
    /// construction time, and PrepareCreate sets it again in any case.
    /// </summary>
    private class TaxFilingScheduleForm
    {
        public int? ClientId { get; set; }
        public string FilingType { get; set; } = "";
        public DateTime? DueDate { get; set; }
        public int FilingYear { get; set; } = DateTime.Now.Year;
    }

    /// <summary>
    /// Applied to this page's class, so it renders only interactively in the browser with
    /// WebAssembly and never has a server-side prerender pass.
    /// </summary>
    private sealed class WebAssemblyWithoutPrerenderingAttribute : RenderModeAttribute
    {
        public override IComponentRenderMode Mode => new InteractiveWebAssemblyRenderMode(prerender: false);
    }
}
