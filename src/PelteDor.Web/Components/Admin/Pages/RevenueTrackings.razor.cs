/*
 * Admin page that lists revenue (invoice) records, adds one through a dialog form, marks an unpaid
 * one as paid and deletes one after a confirmation dialog. The markup is built by hand in
 * BuildRenderTree, and the list, the grid cells and the form fields all read the shared fields
 * revenues, clients, clientMap and revenueForm. OnInitializedAsync loads data only for an
 * authenticated user and otherwise sets an empty list, so the panel leaves its loading state
 * either way. Each successful create, mark-paid or delete calls LoadData again, which reloads both
 * revenues and clients. The page runs as interactive WebAssembly with prerendering turned off,
 * through a nested attribute.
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

[Authorize]
[Route("/admin/revenue-trackings")]
[RevenueTrackings.WebAssemblyWithoutPrerender]
public class RevenueTrackings : ComponentBase
{
    /// <summary>
    /// Null means not loaded yet: the panel's Loading flag is bound to revenues being null, and
    /// RenderRevenueList draws nothing while it is null. Every path through OnInitializedAsync and
    /// LoadData leaves it non-null.
    /// </summary>
    private List<RevenueTracking>? revenues;
    /// <summary>
    /// Source for the client select options and for the default ClientId in OpenCreateDialog.
    /// </summary>
    private List<Client> clients = [];
    /// <summary>
    /// Maps client Id to display name for the grid's client column. If two clients share an Id,
    /// ToDictionary throws inside LoadData's try, so the error snackbar appears and the previous
    /// map stays in place.
    /// </summary>
    private Dictionary<int, string> clientMap = new();
    /// <summary>
    /// Replaced by OpenCreateDialog and CloseDialog and filled in by the form fields' ValueChanged
    /// callbacks.
    /// </summary>
    private RevenueForm revenueForm = new();
    /// <summary>
    /// Set by the reference capture in the dialog content, so it stays null until the dialog has
    /// rendered its MudForm.
    /// </summary>
    private MudForm? form;
    /// <summary>
    /// Bound to the dialog's Visible parameter and written back through VisibleChanged.
    /// </summary>
    private bool isDialogOpen;

    [CascadingParameter]
    private Task<AuthenticationState>? AuthStateTask { get; set; }

    [Inject]
    private IDialogService DialogService { get; set; } = null!;

    [Inject]
    private ISnackbar Snackbar { get; set; } = null!;

    [Inject]
    private IClientBrowserClient ClientClient { get; set; } = null!;

    [Inject]
    private IRevenueTrackingBrowserClient RevenueClient { get; set; } = null!;

    /// <summary>
    /// Placeholder of 5 rows by 5 columns that AdminDataPanel shows while Loading is true.
    /// </summary>
    private RenderFragment RevenueSkeleton => builder =>
    {
        builder.OpenComponent<AdminSkeletonRows>(0);
        builder.AddAttribute(1, nameof(AdminSkeletonRows.Rows), 5);
        builder.AddAttribute(2, nameof(AdminSkeletonRows.Columns), 5);
        builder.CloseComponent();
    };

    /// <summary>
    /// Sequence numbers are fixed literals because Blazor diffs the tree by them. They must stay
    /// unique within one builder, and each nested RenderFragment gets its own builder, so its
    /// numbering starts again at 0.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageTitle>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddContent(0, "수익 추적 관리")));
        builder.CloseComponent();

        builder.OpenElement(2, "section");
        builder.AddAttribute(3, "class", "admin-page-hero");
        builder.OpenElement(4, "div");
        AddText(builder, 5, Typo.caption, "admin-eyebrow", "CRM & 세무관리");
        AddText(builder, 6, Typo.h4, "admin-page-title", "수익 추적 관리");
        AddText(builder, 7, Typo.body2, "admin-page-subtitle", "청구, 납부, 미수금 상태를 한 화면에서 관리합니다.");
        builder.CloseElement();

        builder.OpenComponent<MudButton>(8);
        builder.AddComponentParameter(9, "Variant", Variant.Filled);
        builder.AddComponentParameter(10, "Color", Color.Primary);
        builder.AddComponentParameter(11, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OpenCreateDialog));
        builder.AddComponentParameter(12, "StartIcon", Icons.Material.Filled.Add);
        builder.AddComponentParameter(13, "ChildContent", (RenderFragment)(text => text.AddContent(0, "새 청구 추가")));
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenComponent<AdminDataPanel>(14);
        // True until OnInitializedAsync or LoadData assigns a list.
        builder.AddComponentParameter(15, "Loading", revenues is null);
        builder.AddComponentParameter(16, "SkeletonContent", RevenueSkeleton);
        builder.AddComponentParameter(17, "ChildContent", (RenderFragment)RenderRevenueList);
        builder.CloseComponent();

        builder.OpenComponent<MudDialog>(18);
        builder.AddComponentParameter(19, "Options", new DialogOptions { MaxWidth = MaxWidth.Small, FullWidth = true });
        builder.AddComponentParameter(20, "Visible", isDialogOpen);
        // Keeps isDialogOpen in step when the dialog changes its own visibility, so the next
        // render does not pass a stale true back.
        builder.AddComponentParameter(21, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => isDialogOpen = value));
        builder.AddComponentParameter(22, "TitleContent", (RenderFragment)(title =>
        {
            title.OpenComponent<MudText>(0);
            title.AddComponentParameter(1, "Typo", Typo.h6);
            title.AddComponentParameter(2, "ChildContent", (RenderFragment)(text => text.AddContent(0, "새 청구 추가")));
            title.CloseComponent();
        }));
        builder.AddComponentParameter(23, "DialogContent", (RenderFragment)(content =>
        {
            content.OpenComponent<MudForm>(0);
            content.AddComponentParameter(1, "ChildContent", (RenderFragment)RenderFormFields);
            // Captures the MudForm instance that SaveRevenue validates.
            content.AddComponentReferenceCapture(2, value => form = (MudForm)value);
            content.CloseComponent();
        }));
        builder.AddComponentParameter(24, "DialogActions", (RenderFragment)(actions =>
        {
            actions.OpenComponent<MudButton>(0);
            actions.AddComponentParameter(1, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseDialog));
            actions.AddComponentParameter(2, "ChildContent", (RenderFragment)(text => text.AddContent(0, "취소")));
            actions.CloseComponent();

            actions.OpenComponent<MudButton>(3);
            actions.AddComponentParameter(4, "Color", Color.Primary);
            actions.AddComponentParameter(5, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SaveRevenue));
            actions.AddComponentParameter(6, "ChildContent", (RenderFragment)(text => text.AddContent(0, "저장")));
            actions.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Three states: null draws nothing, since the panel shows the skeleton; an empty list draws an
    /// info alert; otherwise it draws the grid. The alert uses sequences 0 to 3 and the grid 4 to
    /// 12, so the two branches never share a number in this builder.
    /// </summary>
    private void RenderRevenueList(RenderTreeBuilder builder)
    {
        if (revenues is null)
        {
            return;
        }

        if (revenues.Count == 0)
        {
            builder.OpenComponent<MudAlert>(0);
            builder.AddComponentParameter(1, "Severity", Severity.Info);
            builder.AddComponentParameter(2, "Class", "mt-4");
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(alert =>
            {
                alert.OpenComponent<MudIcon>(0);
                alert.AddComponentParameter(1, "Icon", Icons.Material.Filled.Payments);
                alert.AddComponentParameter(2, "Class", "me-2");
                alert.CloseComponent();
                alert.AddContent(3, "청구 기록이 없습니다.");
            }));
            builder.CloseComponent();
            return;
        }

        builder.OpenComponent<MudDataGrid<RevenueTracking>>(4);
        builder.AddComponentParameter(5, "Items", (IEnumerable<RevenueTracking>)revenues);
        builder.AddComponentParameter(6, "Dense", true);
        builder.AddComponentParameter(7, "Hover", true);
        builder.AddComponentParameter(8, "Striped", true);
        builder.AddComponentParameter(9, "Virtualize", true);
        builder.AddComponentParameter(10, "RowsPerPage", 30);
        builder.AddComponentParameter(11, "Class", "admin-grid");
        builder.AddComponentParameter(12, "Columns", (RenderFragment)RenderColumns);
        builder.CloseComponent();
    }

    /// <summary>
    /// Each helper call wraps its column in a region under the outer sequence 0 to 6, so the inner
    /// numbers inside every helper can start at 0 without clashing.
    /// </summary>
    private void RenderColumns(RenderTreeBuilder builder)
    {
        AddPropertyColumn(builder, 0, x => x.Id, "ID", sortable: true);

        AddTemplateColumn(builder, 1, "고객", context => cell =>
        {
            // A client Id missing from clientMap leaves the cell empty, with no link, for example
            // after a failed client load.
            if (clientMap.TryGetValue(context.Item.ClientId, out var clientName))
            {
                cell.OpenComponent<MudLink>(0);
                cell.AddComponentParameter(1, "Href", $"/peltedor/admin/clients/{context.Item.ClientId}");
                cell.AddComponentParameter(2, "Color", Color.Primary);
                cell.AddComponentParameter(3, "ChildContent", (RenderFragment)(link => link.AddContent(0, clientName)));
                cell.CloseComponent();
            }
        });

        AddPropertyColumn(builder, 2, x => x.InvoiceNumber, "청구번호");
        AddPropertyColumn(builder, 3, x => x.InvoiceDate, "청구일", format: "yyyy-MM-dd");
        AddPropertyColumn(builder, 4, x => x.Amount, "청구액", format: "C");

        AddTemplateColumn(builder, 5, "납부여부", context => cell =>
        {
            // Only the exact, case-sensitive string "paid" counts as paid; null or any other value
            // shows the unpaid warning chip.
            if (context.Item.PaymentStatus == "paid")
            {
                // The two chips use different region sequences, 0 and 1, so a status change is
                // diffed as a swap of branches.
                AddStatusChip(cell, 0, Color.Success, "납부");
                return;
            }

            AddStatusChip(cell, 1, Color.Warning, "미납");
        });

        AddTemplateColumn(builder, 6, "작업", context => cell =>
        {
            cell.OpenComponent<MudButtonGroup>(0);
            cell.AddComponentParameter(1, "Size", Size.Small);
            cell.AddComponentParameter(2, "Variant", Variant.Outlined);
            cell.AddComponentParameter(3, "ChildContent", (RenderFragment)(group =>
            {
                // The mark-paid button appears only for rows that fail the same "paid" test used
                // by the status column.
                if (context.Item.PaymentStatus != "paid")
                {
                    group.OpenComponent<MudIconButton>(0);
                    group.AddComponentParameter(1, "Icon", Icons.Material.Filled.CheckCircle);
                    group.AddComponentParameter(2, "Color", Color.Success);
                    // The lambda captures this row's Id, so each button acts on its own record.
                    group.AddComponentParameter(3, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => MarkPaid(context.Item.Id)));
                    group.AddComponentParameter(4, "Title", "납부 처리");
                    group.CloseComponent();
                }

                // The delete button keeps sequence 5 whether or not the check button above was
                // emitted, so its place in the diff is stable.
                group.OpenComponent<MudIconButton>(5);
                group.AddComponentParameter(6, "Icon", Icons.Material.Filled.Delete);
                group.AddComponentParameter(7, "Color", Color.Error);
                group.AddComponentParameter(8, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DeleteRevenue(context.Item.Id)));
                group.CloseComponent();
            }));
            cell.CloseComponent();
        }, sortable: false);
    }

    /// <summary>
    /// Each field reads its value from revenueForm and writes back through a callback created on
    /// this component, which triggers a re-render after each change.
    /// </summary>
    private void RenderFormFields(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudSelect<int>>(0);
        builder.AddComponentParameter(1, "Label", "고객");
        builder.AddComponentParameter(2, "Required", true);
        builder.AddComponentParameter(3, "Variant", Variant.Outlined);
        builder.AddComponentParameter(4, "FullWidth", true);
        builder.AddComponentParameter(5, "Class", "mb-4");
        // OpenCreateDialog sets this to the first client's Id, or to 0 when clients is empty, in
        // which case no option matches.
        builder.AddComponentParameter(6, "Value", revenueForm.ClientId);
        builder.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<int>(this, value => revenueForm.ClientId = value));
        builder.AddComponentParameter(8, "ChildContent", (RenderFragment)(options =>
        {
            foreach (var client in clients)
            {
                options.OpenComponent<MudSelectItem<int>>(0);
                options.AddComponentParameter(1, "Value", client.Id);
                // Uses the same naming rule as clientMap, so the select and the grid show
                // identical names.
                options.AddComponentParameter(2, "ChildContent", (RenderFragment)(item => item.AddContent(0, GetClientDisplayName(client))));
                options.CloseComponent();
            }
        }));
        builder.CloseComponent();

        builder.OpenComponent<MudTextField<string>>(9);
        builder.AddComponentParameter(10, "Label", "청구번호");
        builder.AddComponentParameter(11, "Variant", Variant.Outlined);
        builder.AddComponentParameter(12, "FullWidth", true);
        builder.AddComponentParameter(13, "Class", "mb-4");
        builder.AddComponentParameter(14, "Required", true);
        builder.AddComponentParameter(15, "Value", revenueForm.InvoiceNumber);
        builder.AddComponentParameter(16, "ValueChanged", EventCallback.Factory.Create<string>(this, value => revenueForm.InvoiceNumber = value));
        builder.CloseComponent();

        builder.OpenComponent<MudDatePicker>(17);
        builder.AddComponentParameter(18, "Label", "청구일");
        builder.AddComponentParameter(19, "Variant", Variant.Outlined);
        builder.AddComponentParameter(20, "FullWidth", true);
        builder.AddComponentParameter(21, "Class", "mb-4");
        builder.AddComponentParameter(22, "Required", true);
        builder.AddComponentParameter(23, "Date", revenueForm.InvoiceDate);
        builder.AddComponentParameter(24, "DateChanged", EventCallback.Factory.Create<DateTime?>(this, value => revenueForm.InvoiceDate = value));
        builder.CloseComponent();

        builder.OpenComponent<MudNumericField<decimal>>(25);
        builder.AddComponentParameter(26, "Label", "청구액");
        builder.AddComponentParameter(27, "Variant", Variant.Outlined);
        builder.AddComponentParameter(28, "FullWidth", true);
        builder.AddComponentParameter(29, "Class", "mb-4");
        builder.AddComponentParameter(30, "Required", true);
        builder.AddComponentParameter(31, "Value", revenueForm.Amount);
        builder.AddComponentParameter(32, "ValueChanged", EventCallback.Factory.Create<decimal>(this, value => revenueForm.Amount = value));
        builder.CloseComponent();

        // Not marked Required, so ServiceType can stay null and is passed to CreateAsync as null.
        builder.OpenComponent<CommonCodeSelect>(33);
        builder.AddComponentParameter(34, "Group", "REVENUE_SERVICE_TYPE");
        builder.AddComponentParameter(35, "Label", "서비스 유형");
        builder.AddComponentParameter(36, "Class", "mb-4");
        builder.AddComponentParameter(37, "Value", revenueForm.ServiceType);
        builder.AddComponentParameter(38, "ValueChanged", EventCallback.Factory.Create<string>(this, value => revenueForm.ServiceType = value));
        builder.CloseComponent();

        // Not required; DueDate may be null when saved.
        builder.OpenComponent<MudDatePicker>(39);
        builder.AddComponentParameter(40, "Label", "납부예정일");
        builder.AddComponentParameter(41, "Variant", Variant.Outlined);
        builder.AddComponentParameter(42, "FullWidth", true);
        builder.AddComponentParameter(43, "Class", "mb-4");
        builder.AddComponentParameter(44, "Date", revenueForm.DueDate);
        builder.AddComponentParameter(45, "DateChanged", EventCallback.Factory.Create<DateTime?>(this, value => revenueForm.DueDate = value));
        builder.CloseComponent();
    }

    /// <summary>
    /// The region lets callers pass one outer sequence while the inner numbering stays fixed at 0
    /// to 3.
    /// </summary>
    private static void AddText(RenderTreeBuilder builder, int sequence, Typo typo, string cssClass, string text)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<MudText>(0);
        builder.AddComponentParameter(1, "Typo", typo);
        builder.AddComponentParameter(2, "Class", cssClass);
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(content => content.AddContent(0, text)));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    private static void AddStatusChip(RenderTreeBuilder builder, int sequence, Color color, string text)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<MudChip<string>>(0);
        builder.AddComponentParameter(1, "Size", Size.Small);
        builder.AddComponentParameter(2, "Color", color);
        builder.AddComponentParameter(3, "Variant", Variant.Filled);
        builder.AddComponentParameter(4, "ChildContent", (RenderFragment)(content => content.AddContent(0, text)));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Sortable and Format are added only when given, so the column's own defaults apply otherwise.
    /// With format "C" the Amount column renders as currency under the current culture, and
    /// "yyyy-MM-dd" renders InvoiceDate without its time.
    /// </summary>
    private static void AddPropertyColumn<TProperty>(
        RenderTreeBuilder builder,
        int sequence,
        Expression<Func<RevenueTracking, TProperty>> property,
        string title,
        bool? sortable = null,
        string? format = null)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<PropertyColumn<RevenueTracking, TProperty>>(0);
        builder.AddComponentParameter(1, "Property", property);
        builder.AddComponentParameter(2, "Title", title);
        if (sortable is not null)
        {
            builder.AddComponentParameter(3, "Sortable", sortable);
        }
        if (format is not null)
        {
            builder.AddComponentParameter(4, "Format", format);
        }
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// cellTemplate is called once per row with that row's CellContext and returns the fragment for
    /// the cell.
    /// </summary>
    private static void AddTemplateColumn(
        RenderTreeBuilder builder,
        int sequence,
        string title,
        RenderFragment<CellContext<RevenueTracking>> cellTemplate,
        bool? sortable = null)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<TemplateColumn<RevenueTracking>>(0);
        builder.AddComponentParameter(1, "Title", title);
        if (sortable is not null)
        {
            builder.AddComponentParameter(2, "Sortable", sortable);
        }
        builder.AddComponentParameter(3, "CellTemplate", cellTemplate);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    protected override async Task OnInitializedAsync()
    {
        if (AuthStateTask is not null)
        {
            var authState = await AuthStateTask;
            // A null Identity counts as not authenticated, so the page shows the empty state.
            if (authState.User.Identity?.IsAuthenticated ?? false)
            {
                await LoadData();
            }
            else
            {
                revenues = [];
            }
        }
        else
        {
            // 프리렌더 또는 알 수 없는 상태 - 빈 상태로 표시
            revenues = [];
        }
    }

    /// <summary>
    /// Revenues are fetched before clients, and each assignment happens in turn, so a failure in
    /// the client fetch still leaves the new revenue list in place.
    /// </summary>
    private async Task LoadData()
    {
        try
        {
            revenues = await RevenueClient.GetAllAsync();
            // Only the items of the tuple are used; its second element is discarded.
            var (items, _) = await ClientClient.GetPagedAsync(1, 1000);
            clients = items.ToList();
            // Rebuilt on each load, so names follow the latest client list.
            clientMap = clients.ToDictionary(c => c.Id, GetClientDisplayName);
        }
        catch (Exception ex)
        {
            Snackbar.Add($"데이터 로드 실패: {ex.Message}", Severity.Error);
            // Keeps an earlier list after a failed reload and only turns null into empty, so the
            // panel always leaves its loading state.
            revenues ??= new List<RevenueTracking>();
        }
    }

    /// <summary>
    /// Starts each create with a fresh form: the first client, today as invoice date and a due date
    /// 14 days after today.
    /// </summary>
    private void OpenCreateDialog()
    {
        revenueForm = new RevenueForm
        {
            ClientId = clients.FirstOrDefault()?.Id ?? 0,
            InvoiceDate = DateTime.Today,
            DueDate = DateTime.Today.AddDays(14)
        };
        isDialogOpen = true;
    }

    /// <summary>
    /// Validates only when the form reference has been captured; when it is null, the save goes
    /// straight to CreateAsync.
    /// </summary>
    private async Task SaveRevenue()
    {
        if (form is not null)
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
            var id = await RevenueClient.CreateAsync(
                revenueForm.ClientId,
                revenueForm.InvoiceNumber,
                revenueForm.InvoiceDate ?? DateTime.Now,
                revenueForm.Amount,
                revenueForm.ServiceType,
                revenueForm.DueDate);

            // Only a positive id counts as success. Any other value leaves the dialog open with
            // the entered values and shows no message.
            if (id > 0)
            {
                Snackbar.Add("청구가 추가되었습니다.", Severity.Success);
                // Closing first resets the form before the reload re-renders the page.
                CloseDialog();
                await LoadData();
            }
        }
        catch (Exception ex)
        {
            Snackbar.Add($"저장 실패: {ex.Message}", Severity.Error);
        }
    }

    /// <summary>
    /// Sends the current local time as the payment time, then reloads so the row loses its
    /// mark-paid button and shows the paid chip.
    /// </summary>
    private async Task MarkPaid(int id)
    {
        try
        {
            await RevenueClient.MarkPaidAsync(id, DateTime.Now);
            Snackbar.Add("납부가 처리되었습니다.", Severity.Success);
            await LoadData();
        }
        catch (Exception ex)
        {
            Snackbar.Add($"처리 실패: {ex.Message}", Severity.Error);
        }
    }

    private async Task DeleteRevenue(int id)
    {
        var parameters = new DialogParameters
        {
            { "Title", "삭제 확인" },
            { "Message", "이 청구를 삭제하시겠습니까?" },
        };

        var dialog = await DialogService.ShowAsync<ConfirmDialog>("", parameters);
        var result = await dialog.Result;
        // Goes on only when a result exists and Canceled is false; a null result or a cancel both
        // return without deleting.
        if (result?.Canceled != false) return;

        try
        {
            await RevenueClient.DeleteAsync(id);
            Snackbar.Add("청구가 삭제되었습니다.", Severity.Success);
            await LoadData();
        }
        catch (Exception ex)
        {
            Snackbar.Add($"삭제 실패: {ex.Message}", Severity.Error);
        }
    }

    /// <summary>
    /// Resetting the form here drops the entered values, so a cancel leaves nothing behind.
    /// </summary>
    private void CloseDialog()
    {
        isDialogOpen = false;
        revenueForm = new RevenueForm();
    }

    /// <summary>
    /// Prefers CompanyName, then Name, then a numbered fallback. For example, CompanyName " ", Name
    /// "" and Id 7 give "Client #7", since both names are blank or whitespace.
    /// </summary>
    private static string GetClientDisplayName(Client client)
        => string.IsNullOrWhiteSpace(client.CompanyName)
            ? (string.IsNullOrWhiteSpace(client.Name) ? $"Client #{client.Id}" : client.Name)
            : client.CompanyName;

    /// <summary>
    /// Editable state of the create dialog; the dates are nullable to match what MudDatePicker
    /// binds.
    /// </summary>
    private class RevenueForm
    {
        public int ClientId { get; set; }
        public string InvoiceNumber { get; set; } = "";
        public DateTime? InvoiceDate { get; set; }
        public decimal Amount { get; set; }
        public string? ServiceType { get; set; }
        public DateTime? DueDate { get; set; }
    }

    private sealed class WebAssemblyWithoutPrerenderAttribute : RenderModeAttribute
    {
        /// <summary>
        /// Passing false turns prerendering off for this render mode.
        /// </summary>
        public override IComponentRenderMode Mode => new InteractiveWebAssemblyRenderMode(false);
    }
}
