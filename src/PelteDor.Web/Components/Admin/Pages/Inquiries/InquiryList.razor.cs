/*
 * Admin list page that loads inquiries once at startup and shows them under tabs, one per status.
 * OnInitializedAsync awaits the cascading authentication state and calls LoadData only for an
 * authenticated user. Otherwise it just clears isLoading, and the tabs get an empty list. LoadData
 * fills allInquiries from two page requests. BuildRenderTree hands that same list to an
 * InquiryTable in every tab, together with the tab's status value.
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

namespace PelteDor.Web.Components.Admin.Pages.Inquiries;

[Authorize]
[Route("/admin/inquiries")]
[InquiryList.WebAssemblyWithoutPrerenderAttribute]
public class InquiryList : ComponentBase
{
    private const string AddIcon = Icons.Material.Filled.Add;

    /// <summary>
    /// Order matters: an entry's position is the panel index that the status query value selects,
    /// and the first entry carries an empty status string.
    /// </summary>
    private static readonly (string Text, string Status)[] StatusTabs =
    [
        ("전체", ""),
        ("신규", "new"),
        ("상담중", "consulting"),
        ("계약완료", "contracted"),
        ("거절", "rejected"),
        ("종결", "closed")
    ];

    [CascadingParameter]
    private Task<AuthenticationState>? AuthStateTask { get; set; }

    [Inject]
    private IInquiryBrowserClient InquiryClient { get; set; } = default!;

    [Inject]
    private ISnackbar Snackbar { get; set; } = default!;

    /// <summary>
    /// The tab to open first, as the dashboard's "?status=new" link asks.
    /// </summary>
    [SupplyParameterFromQuery(Name = "status")]
    public string? Status { get; set; }

    private bool isLoading = true;
    private IReadOnlyList<Inquiry> allInquiries = [];

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageTitle>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddContent(2, "문의 관리")));
        builder.CloseComponent();

        builder.OpenComponent<AdminPageHeader>(3);
        builder.AddComponentParameter(4, "Title", "문의 관리");
        builder.AddComponentParameter(5, "Eyebrow", "Customer Requests");
        builder.AddComponentParameter(6, "Subtitle", "상담 요청을 상태별로 확인하고 후속 조치를 기록합니다.");
        builder.AddAttribute(7, "ChildContent", (RenderFragment)(header =>
        {
            header.OpenComponent<MudButton>(8);
            header.AddComponentParameter(9, "Variant", Variant.Filled);
            header.AddComponentParameter(10, "Color", Color.Primary);
            header.AddComponentParameter(11, "StartIcon", AddIcon);
            header.AddComponentParameter(12, "Href", "/peltedor/admin/inquiries/create");
            header.AddAttribute(13, "ChildContent", (RenderFragment)(button => button.AddContent(14, "새 문의 등록")));
            header.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<AdminDataPanel>(15);
        builder.AddComponentParameter(16, "Loading", isLoading);
        builder.AddAttribute(17, "ChildContent", (RenderFragment)(panel =>
        {
            panel.OpenComponent<MudTabs>(18);
            panel.AddComponentParameter(19, "Rounded", true);
            panel.AddComponentParameter(20, "Elevation", 0);
            panel.AddComponentParameter(21, "Class", "admin-tabs");
            // FindIndex gives -1 when no entry matches, and Math.Max turns that into 0. For
            // example, status=consulting opens index 2, while an unknown value or an absent
            // parameter (null, which does not equal the empty string) opens the first tab.
            panel.AddComponentParameter(29, "ActivePanelIndex", Math.Max(0, Array.FindIndex(StatusTabs, t => t.Status == Status)));
            panel.AddAttribute(22, "ChildContent", (RenderFragment)(tabs =>
            {
                foreach (var (text, status) in StatusTabs)
                {
                    tabs.OpenComponent<MudTabPanel>(23);
                    tabs.AddComponentParameter(24, "Text", text);
                    tabs.AddAttribute(25, "ChildContent", (RenderFragment)(tab =>
                    {
                        tab.OpenComponent<InquiryTable>(26);
                        // Every tab gets the full list; only the status passed next differs
                        // between tabs.
                        tab.AddComponentParameter(27, "Inquiries", allInquiries);
                        tab.AddComponentParameter(28, "Status", status);
                        tab.CloseComponent();
                    }));
                    tabs.CloseComponent();
                }
            }));
            panel.CloseComponent();
        }));
        builder.CloseComponent();
    }

    protected override async Task OnInitializedAsync()
    {
        // Without a cascading authentication state, no data is loaded and the page shows the empty
        // list.
        if (AuthStateTask is not null)
        {
            var authState = await AuthStateTask;
            // A missing identity counts as not authenticated.
            if (!(authState.User.Identity?.IsAuthenticated ?? false))
            {
                isLoading = false;
                return;
            }

            await LoadData();
            return;
        }

        isLoading = false;
    }

    private async Task LoadData()
    {
        isLoading = true;
        try
        {
            // Loads up to 200 items as two pages of 100, the most the service gives a page; any
            // inquiries past that never appear in any tab. The total is not used.
            var (items, total) = await InquiryClient.GetPagedAsync(page: 1, pageSize: 100);
            // The second request runs only after the first finishes. If either one throws, the
            // catch discards both pages and leaves the list empty.
            var (more, _) = await InquiryClient.GetPagedAsync(page: 2, pageSize: 100);
            allInquiries = items.Concat(more).ToList();
        }
        catch (Exception ex)
        {
            // Resetting to empty means a partial load never reaches the tabs.
            allInquiries = [];
            Snackbar.Add($"문의 로드 실패: {ex.Message}", Severity.Error);
        }
        finally
        {
            isLoading = false;
        }
    }

    /// <summary>
    /// Gives interactive WebAssembly rendering with prerendering off, so OnInitializedAsync and its
    /// authentication check run in the browser rather than during a server prerender.
    /// </summary>
    private sealed class WebAssemblyWithoutPrerenderAttribute : RenderModeAttribute
    {
        public override IComponentRenderMode Mode => new InteractiveWebAssemblyRenderMode(prerender: false);
    }
}
