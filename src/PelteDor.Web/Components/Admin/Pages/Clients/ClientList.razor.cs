/*
 * Admin page that lists clients with text search, a status filter, paging and per-row edit and
 * delete, with its whole UI built by hand-written render-tree code rather than markup.
 * BuildRenderTree lays out the header, the filter bar and a data panel; the panel shows a skeleton
 * while clients is null and otherwise defers to RenderClients and RenderTable. Every data change
 * goes through LoadAsync, which reads the current page and filter fields, asks
 * IClientBrowserClient for one page, and updates the list and the counts that drive pagination.
 * The search, reset, page-change and delete handlers only adjust those fields and then reload.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using PelteDor.Domain.Entities;
using PelteDor.Web.Components.Admin.Services;
using PelteDor.Web.Components.Admin.Shared;

namespace PelteDor.Web.Components.Admin.Pages.Clients;

/// <summary>
/// Requires an authenticated user and runs interactively in WebAssembly with no server prerender
/// pass, so initialization and data calls happen in the browser.
/// </summary>
[Authorize]
[Route("/admin/clients")]
[RenderModeInteractiveWebAssembly(prerender: false)]
public class ClientList : ComponentBase
{
    private const string PersonAddIcon =
        Icons.Material.Filled.PersonAdd;

    private const string SearchIcon =
        Icons.Material.Filled.Search;

    private const string PeopleIcon =
        Icons.Material.Filled.PeopleAlt;

    /// <summary>
    /// Supplied by an authentication cascade when one exists; OnInitializedAsync treats a missing
    /// cascade like a signed-out user and shows an empty list without calling the server.
    /// </summary>
    [CascadingParameter] private Task<AuthenticationState>? AuthStateTask { get; set; }

    [Inject] private ISnackbar Snackbar { get; set; } = default!;
    [Inject] private IDialogService DialogService { get; set; } = default!;
    [Inject] private NavigationManager Navigation { get; set; } = default!;
    /// <summary>
    /// Its GetPagedAsync returns a page of clients plus the total match count, and its DeleteAsync
    /// returns whether the delete succeeded.
    /// </summary>
    [Inject] private IClientBrowserClient ClientClient { get; set; } = default!;

    /// <summary>
    /// Null means not loaded yet and drives the panel's Loading flag; an empty list means loaded
    /// with no rows. Both the success and failure paths of LoadAsync set it to a non-null list.
    /// </summary>
    private List<Client>? clients;
    private int totalCount;
    /// <summary>
    /// Derived from totalCount in LoadAsync; the pager is rendered only when this exceeds 1.
    /// </summary>
    private int totalPages;
    private const int PageSize = 20;

    /// <summary>
    /// Empty string means no filter; LoadAsync turns it into null before the call. These fields are
    /// read again on every load, so a filter edited but not searched also applies when the user
    /// changes page.
    /// </summary>
    private string searchText    = "";
    private string statusFilter  = "";
    /// <summary>
    /// One-based, matching the page number MudPagination reports and the number passed to
    /// GetPagedAsync.
    /// </summary>
    private int    currentPage   = 1;

    /// <summary>
    /// Placeholder of 5 rows by 5 columns, shown by AdminDataPanel while Loading is true.
    /// </summary>
    private RenderFragment ClientListSkeleton => builder =>
    {
        builder.OpenComponent<AdminSkeletonRows>(0);
        builder.AddAttribute(1, "Rows", 5);
        builder.AddAttribute(2, "Columns", 5);
        builder.CloseComponent();
    };

    /// <summary>
    /// Sequence numbers are fixed literals so the renderer's diff can match frames between renders;
    /// when editing, keep each one constant and unique within its builder.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageTitle>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddContent(2, "고객 관리")));
        builder.CloseComponent();

        builder.OpenComponent<AdminPageHeader>(3);
        builder.AddComponentParameter(4, "Title", "고객 관리");
        builder.AddComponentParameter(5, "Eyebrow", "CRM");
        builder.AddComponentParameter(6, "Subtitle", "고객 카드를 등록하고 상담 이력을 관리합니다.");
        builder.AddAttribute(7, "ChildContent", (RenderFragment)(header =>
        {
            header.OpenComponent<MudButton>(8);
            header.AddComponentParameter(9, "Variant", Variant.Filled);
            header.AddComponentParameter(10, "Color", Color.Primary);
            header.AddComponentParameter(11, "StartIcon", PersonAddIcon);
            header.AddComponentParameter(12, "Href", "/peltedor/admin/clients/create");
            header.AddAttribute(13, "ChildContent", (RenderFragment)(button => button.AddContent(14, "고객 등록")));
            header.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<MudPaper>(15);
        builder.AddComponentParameter(16, "Class", "admin-surface mb-3 pa-3");
        builder.AddComponentParameter(17, "Elevation", 0);
        builder.AddAttribute(18, "ChildContent", (RenderFragment)RenderFilters);
        builder.CloseComponent();

        builder.OpenComponent<AdminDataPanel>(19);
        // Becomes false once any load path assigns clients, at which point the panel renders
        // RenderClients instead of the skeleton.
        builder.AddComponentParameter(20, "Loading", clients == null);
        builder.AddComponentParameter(21, "SkeletonContent", ClientListSkeleton);
        builder.AddAttribute(22, "ChildContent", (RenderFragment)RenderClients);
        builder.CloseComponent();
    }

    private void RenderFilters(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudGrid>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(grid =>
        {
            grid.OpenComponent<MudItem>(2);
            grid.AddComponentParameter(3, "xs", 12);
            grid.AddComponentParameter(4, "md", 5);
            grid.AddAttribute(5, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<MudTextField<string>>(6);
                item.AddComponentParameter(7, "Label", "검색 (이름·연락처·회사명)");
                item.AddComponentParameter(8, "Adornment", Adornment.End);
                item.AddComponentParameter(9, "AdornmentIcon", SearchIcon);
                // With Immediate off, searchText is updated when the field commits its value, not
                // per keystroke, and no load runs until Enter or the search button.
                item.AddComponentParameter(10, "Immediate", false);
                item.AddComponentParameter(11, "OnKeyUp", EventCallback.Factory.Create<KeyboardEventArgs>(this, OnSearchKeyUp));
                item.AddComponentParameter(12, "Value", searchText);
                // Only stores the text; the query runs later in SearchAsync.
                item.AddComponentParameter(13, "ValueChanged", EventCallback.Factory.Create<string>(this, value => searchText = value));
                item.CloseComponent();
            }));
            grid.CloseComponent();

            grid.OpenComponent<MudItem>(14);
            grid.AddComponentParameter(15, "xs", 12);
            grid.AddComponentParameter(16, "md", 3);
            grid.AddAttribute(17, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<CommonCodeSelect>(18);
                item.AddComponentParameter(19, "Group", "CLIENT_STATUS");
                item.AddComponentParameter(20, "Label", "상태");
                item.AddComponentParameter(21, "Placeholder", "전체");
                item.AddComponentParameter(22, "Clearable", true);
                item.AddComponentParameter(23, "Value", statusFilter);
                // Only stores the selected code; clearing the select yields an empty or null
                // value, and either one is sent as no status filter.
                item.AddComponentParameter(24, "ValueChanged", EventCallback.Factory.Create<string>(this, value => statusFilter = value));
                item.CloseComponent();
            }));
            grid.CloseComponent();

            grid.OpenComponent<MudItem>(25);
            grid.AddComponentParameter(26, "xs", 12);
            grid.AddComponentParameter(27, "md", 2);
            grid.AddComponentParameter(28, "Class", "d-flex align-center");
            grid.AddAttribute(29, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<MudButton>(30);
                item.AddComponentParameter(31, "Variant", Variant.Outlined);
                item.AddComponentParameter(32, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SearchAsync));
                item.AddComponentParameter(33, "FullWidth", true);
                item.AddAttribute(34, "ChildContent", (RenderFragment)(button => button.AddContent(35, "검색")));
                item.CloseComponent();
            }));
            grid.CloseComponent();

            grid.OpenComponent<MudItem>(36);
            grid.AddComponentParameter(37, "xs", 12);
            grid.AddComponentParameter(38, "md", 2);
            grid.AddComponentParameter(39, "Class", "d-flex align-center");
            grid.AddAttribute(40, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<MudButton>(41);
                item.AddComponentParameter(42, "Variant", Variant.Text);
                item.AddComponentParameter(43, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ResetAsync));
                item.AddComponentParameter(44, "FullWidth", true);
                item.AddAttribute(45, "ChildContent", (RenderFragment)(button => button.AddContent(46, "초기화")));
                item.CloseComponent();
            }));
            grid.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Handles three states: not loaded (renders nothing, since the panel shows the skeleton),
    /// loaded but empty (empty-state message), and rows to show (table, optional pager, total
    /// count).
    /// </summary>
    private void RenderClients(RenderTreeBuilder builder)
    {
        if (clients == null)
            return;

        if (!clients.Any())
        {
            builder.OpenComponent<AdminEmptyState>(0);
            builder.AddComponentParameter(1, "Icon", PeopleIcon);
            builder.AddComponentParameter(2, "Message", "등록된 고객이 없습니다.");
            builder.CloseComponent();
            return;
        }

        builder.OpenComponent<MudSimpleTable>(3);
        builder.AddComponentParameter(4, "Striped", true);
        builder.AddComponentParameter(5, "Dense", true);
        builder.AddComponentParameter(6, "Class", "admin-table");
        builder.AddAttribute(7, "ChildContent", (RenderFragment)RenderTable);
        builder.CloseComponent();

        if (totalPages > 1)
        {
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "d-flex justify-center pa-3");
            builder.OpenComponent<MudPagination>(10);
            builder.AddComponentParameter(11, "BoundaryCount", 1);
            builder.AddComponentParameter(12, "MiddleCount", 3);
            builder.AddComponentParameter(13, "Count", totalPages);
            builder.AddComponentParameter(14, "Selected", currentPage);
            // Reloads the chosen page with the current filters.
            builder.AddComponentParameter(15, "SelectedChanged", EventCallback.Factory.Create<int>(this, OnPageChanged));
            builder.CloseComponent();
            builder.CloseElement();
        }

        builder.OpenComponent<MudText>(16);
        builder.AddComponentParameter(17, "Typo", Typo.caption);
        builder.AddComponentParameter(18, "Class", "pa-2 text-muted");
        builder.AddAttribute(19, "ChildContent", (RenderFragment)(text =>
        {
            text.AddContent(20, "총 ");
            // Shows the server's total across all pages, not the number of rows on this page.
            text.AddContent(21, totalCount);
            text.AddContent(22, "명");
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Writes the header as one static markup block with nine columns, the last one for the action
    /// buttons; each row below must emit cells in the same order.
    /// </summary>
    private void RenderTable(RenderTreeBuilder builder)
    {
        builder.AddMarkupContent(0,
            "<thead><tr><th>이름</th><th>회사명</th><th>연락처</th><th>서비스</th><th>세금 유형</th>" +
            "<th>상태</th><th>유입 경로</th><th>등록일</th><th></th></tr></thead>");

        builder.OpenElement(1, "tbody");
        // Non-null here because the only caller, RenderClients, returns early when clients is
        // null.
        foreach (var c in clients!)
        {
            // Every row reuses the same sequence numbers and has no key, so rows are diffed by
            // position when the list changes.
            builder.OpenElement(2, "tr");

            builder.OpenElement(3, "td");
            builder.OpenElement(4, "strong");
            builder.AddContent(5, c.Name);
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(6, "td");
            builder.AddContent(7, c.CompanyName ?? "—");
            builder.CloseElement();

            builder.OpenElement(8, "td");
            builder.AddContent(9, c.Phone ?? "—");
            builder.CloseElement();

            builder.OpenElement(10, "td");
            // Adds a chip only for a non-empty service type; otherwise the cell stays empty rather
            // than showing a dash.
            if (!string.IsNullOrEmpty(c.ServiceType))
            {
                builder.OpenComponent<MudChip<string>>(11);
                builder.AddComponentParameter(12, "Size", Size.Small);
                builder.AddComponentParameter(13, "Color", Color.Primary);
                builder.AddAttribute(14, "ChildContent", (RenderFragment)(chip => chip.AddContent(15, c.ServiceType)));
                builder.CloseComponent();
            }
            builder.CloseElement();

            builder.OpenElement(16, "td");
            builder.AddContent(17, c.TaxType ?? "—");
            builder.CloseElement();

            builder.OpenElement(18, "td");
            // An exact, case-sensitive match on "active" gets the green chip; any other value,
            // including null, is shown as inactive.
            if (c.Status == "active")
            {
                builder.OpenComponent<MudChip<string>>(19);
                builder.AddComponentParameter(20, "Size", Size.Small);
                builder.AddComponentParameter(21, "Color", Color.Success);
                builder.AddAttribute(22, "ChildContent", (RenderFragment)(chip => chip.AddContent(23, "활성")));
                builder.CloseComponent();
            }
            else
            {
                builder.OpenComponent<MudChip<string>>(24);
                builder.AddComponentParameter(25, "Size", Size.Small);
                builder.AddComponentParameter(26, "Color", Color.Default);
                builder.AddAttribute(27, "ChildContent", (RenderFragment)(chip => chip.AddContent(28, "비활성")));
                builder.CloseComponent();
            }
            builder.CloseElement();

            builder.OpenElement(29, "td");
            builder.AddContent(30, c.Source ?? "—");
            builder.CloseElement();

            builder.OpenElement(31, "td");
            builder.AddAttribute(32, "class", "small");
            // Converts to local time before formatting as two-digit year, month and day separated
            // by dots.
            builder.AddContent(33, c.CreatedAt.ToLocalTime().ToString("yy.MM.dd"));
            builder.CloseElement();

            builder.OpenElement(34, "td");
            builder.OpenComponent<MudButtonGroup>(35);
            builder.AddComponentParameter(36, "Size", Size.Small);
            builder.AddComponentParameter(37, "Variant", Variant.Outlined);
            builder.AddAttribute(38, "ChildContent", (RenderFragment)(group =>
            {
                group.OpenComponent<MudButton>(39);
                group.AddComponentParameter(40, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this,
                    () => Navigation.NavigateTo($"/peltedor/admin/clients/{c.Id}/edit")));
                group.AddAttribute(41, "ChildContent", (RenderFragment)(button => button.AddContent(42, "수정")));
                group.CloseComponent();

                group.OpenComponent<MudButton>(43);
                group.AddComponentParameter(44, "Color", Color.Error);
                group.AddComponentParameter(45, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this,
                    () => DeleteAsync(c)));
                group.AddAttribute(46, "ChildContent", (RenderFragment)(button => button.AddContent(47, "삭제")));
                group.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
        }
        builder.CloseElement();
    }

    /// <summary>
    /// Loads data only when the awaited authentication state reports a signed-in user; otherwise it
    /// sets an empty list so the panel leaves its loading state.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        if (AuthStateTask is not null)
        {
            var authState = await AuthStateTask;
            if (authState.User.Identity?.IsAuthenticated == true)
                await LoadAsync();
            else
                clients = [];
        }
        else
        {
            clients = [];
        }
    }

    /// <summary>
    /// A failed call is reported in a snackbar, and the list is reset to empty with zero counts, so
    /// the page shows the empty state rather than staying in the skeleton or keeping stale rows.
    /// </summary>
    private async Task LoadAsync()
    {
        try
        {
            var (items, total) = await ClientClient.GetPagedAsync(
                currentPage, PageSize,
                status: string.IsNullOrEmpty(statusFilter) ? null : statusFilter,
                search: string.IsNullOrEmpty(searchText) ? null : searchText);
            clients    = [.. items];
            totalCount = total;
            // Rounds up so a partial last page counts, e.g. total 45 gives 45 / 20 = 2.25, so 3
            // pages; total 40 gives 2; total 0 gives 0 and hides the pager.
            totalPages = (int)Math.Ceiling(total / (double)PageSize);
        }
        catch (Exception ex)
        {
            Snackbar.Add($"오류: {ex.Message}", Severity.Error);
            clients    = [];
            totalCount = 0;
            totalPages = 0;
        }
    }

    /// <summary>
    /// Going back to page 1 keeps a narrower result set from being requested at a page number it no
    /// longer has.
    /// </summary>
    private async Task SearchAsync()
    {
        currentPage = 1;
        await LoadAsync();
    }

    /// <summary>
    /// Clearing the fields also clears the inputs, since the re-render after this handler passes
    /// the empty values back through their Value parameters.
    /// </summary>
    private async Task ResetAsync()
    {
        searchText   = "";
        statusFilter = "";
        currentPage  = 1;
        await LoadAsync();
    }

    private async Task OnPageChanged(int page)
    {
        currentPage = page;
        await LoadAsync();
    }

    /// <summary>
    /// Lets Enter in the search box run the same path as the search button.
    /// </summary>
    private async Task OnSearchKeyUp(KeyboardEventArgs e)
    {
        if (e.Key == "Enter")
            await SearchAsync();
    }

    /// <summary>
    /// Asks for confirmation first; the message box result is a nullable bool, so a dismissed
    /// dialog counts as a cancel just like the cancel button.
    /// </summary>
    private async Task DeleteAsync(Client client)
    {
        var confirm = await DialogService.ShowMessageBox(
            "고객 삭제",
            $"'{client.Name}' 고객을 삭제하시겠습니까? 관련 데이터도 함께 삭제됩니다.",
            yesText: "삭제", cancelText: "취소");
        if (confirm != true) return;

        try
        {
            // A false result is reported as a failure without an exception; an exception shows its
            // message instead.
            var ok = await ClientClient.DeleteAsync(client.Id);
            if (ok)
            {
                Snackbar.Add($"{client.Name} 고객이 삭제되었습니다.", Severity.Success);
                await LoadAsync();
            }
            else
            {
                Snackbar.Add("삭제에 실패했습니다.", Severity.Error);
            }
        }
        catch (Exception ex)
        {
            Snackbar.Add($"오류: {ex.Message}", Severity.Error);
        }
        // Runs after every outcome once the user has confirmed, including failures and exceptions,
        // so the table is refreshed from the server either way.
        await LoadAsync();
    }
}
