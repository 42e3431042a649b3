/*
 * Admin dashboard page that builds its Blazor render tree by hand instead of from Razor markup. On
 * initialization it awaits the cascaded authentication state and, only for an authenticated user,
 * fetches the dashboard summary and upcoming tax filings at the same time. Whatever the outcome,
 * it clears the loading flag. BuildRenderTree draws the title, a static hero, an optional error
 * alert and an AdminDataPanel. That panel gets the skeleton and the real content, which is metric
 * cards, a filings table shown only when filings exist, and a recent-inquiries table. The private
 * helpers each number their frames from 0, so every call site wraps them in OpenRegion to keep
 * sequence numbers from clashing.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using PelteDor.Application.Seasonal;
using PelteDor.Application.Services;
using PelteDor.Domain.Entities;
using PelteDor.Web.Components.Admin.Services;
using PelteDor.Web.Components.Admin.Shared;

namespace PelteDor.Web.Components.Admin.Pages;

/// <summary>
/// 관리자 대시보드
/// </summary>
[Authorize]
[Route("/admin/dashboard")]
[Dashboard.WebAssemblyRenderMode]
public class Dashboard : ComponentBase
{
    /// <summary>
    /// Cascaded authentication state; it is null when no ancestor cascades it, and then
    /// OnInitializedAsync skips loading entirely.
    /// </summary>
    [CascadingParameter]
    Task<AuthenticationState>? AuthStateTask { get; set; }

    [Inject]
    NavigationManager Nav { get; set; } = default!;

    [Inject]
    IAdminDashboardClient DashboardClient { get; set; } = default!;

    /// <summary>
    /// Starts as zero counts and an empty inquiry array, so the content renders zeros and an empty
    /// table if loading is skipped or fails.
    /// </summary>
    private AdminDashboardSummary summary = new(0, 0, 0, 0, Array.Empty<Inquiry>());
    /// <summary>
    /// Stays empty unless the fetch succeeds, and an empty list hides the whole filings section.
    /// </summary>
    private List<TaxFiling> upcomingFilings = new();
    /// <summary>
    /// True until OnInitializedAsync finishes, and passed as the panel's Loading parameter.
    /// </summary>
    private bool isLoading = true;
    /// <summary>
    /// A non-empty value makes BuildRenderTree show an error MudAlert above the panel.
    /// </summary>
    private string? errorMessage;

    /// <summary>
    /// Placeholder passed as SkeletonContent: a 6-row, 4-column AdminSkeletonRows.
    /// </summary>
    private RenderFragment DashboardSkeleton => builder =>
    {
        builder.OpenComponent<AdminSkeletonRows>(0);
        builder.AddAttribute(1, "Rows", 6);
        builder.AddAttribute(2, "Columns", 4);
        builder.CloseComponent();
    };

    /// <summary>
    /// Click targets for the metric cards; the new-inquiries variant adds a status=new query to the
    /// same inquiries page.
    /// </summary>
    void GoInquiries() => Nav.NavigateTo("/peltedor/admin/inquiries");
    void GoNewInquiries() => Nav.NavigateTo("/peltedor/admin/inquiries?status=new");
    void GoBlog() => Nav.NavigateTo("/peltedor/admin/blog");

    /// <summary>
    /// Both early returns leave errorMessage null, so an anonymous user or missing auth state
    /// simply sees the default zero data with no alert.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        if (AuthStateTask == null)
        {
            isLoading = false;
            return;
        }

        var authState = await AuthStateTask;
        // Comparing with != true also treats a null Identity as unauthenticated.
        if (authState.User.Identity?.IsAuthenticated != true)
        {
            isLoading = false;
            return;
        }

        try
        {
            // Both calls start before either is awaited, so the two requests run concurrently. The
            // 30 matches the "30일 이내" caption of the filings section.
            var summaryTask = DashboardClient.GetSummaryAsync();
            var filingsTask = DashboardClient.GetUpcomingFilingsAsync(30);

            // If either task faults, WhenAll throws before either field is assigned, so a single
            // failure discards both results and keeps the defaults.
            await Task.WhenAll(summaryTask, filingsTask);

            summary = await summaryTask;
            upcomingFilings = (await filingsTask).ToList();
        }
        catch (Exception ex)
        {
            // The user sees only a fixed message; the exception text goes to standard error.
            errorMessage = "대시보드 데이터를 불러올 수 없습니다.";
            Console.Error.WriteLine($"Dashboard error: {ex.Message}");
        }
        finally
        {
            // Runs on success, failure and exception alike, so the skeleton never stays up
            // indefinitely.
            isLoading = false;
        }
    }

    /// <summary>
    /// Unknown statuses fall back to the raw code, e.g. a status "archived" with no mapper entry is
    /// shown as "archived".
    /// </summary>
    static string GetStatusLabel(string status)
        => InquiryStatusMapper.Labels.GetValueOrDefault(status, status);

    /// <summary>
    /// Any status outside the five listed codes gets the Default color.
    /// </summary>
    static MudBlazor.Color StatusColor(string status)
        => status switch
        {
            "new" => MudBlazor.Color.Warning,
            "consulting" => MudBlazor.Color.Info,
            "contracted" => MudBlazor.Color.Success,
            "rejected" => MudBlazor.Color.Error,
            "closed" => MudBlazor.Color.Dark,
            _ => MudBlazor.Color.Default,
        };

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageTitle>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddContent(2, "대시보드")));
        builder.CloseComponent();

        // The region gives BuildHero its own sequence-number space, since it restarts at 0.
        builder.OpenRegion(3);
        BuildHero(builder);
        builder.CloseRegion();

        // The alert is added alongside the panel, not instead of it, so after a failure the panel
        // still renders with default data.
        if (!string.IsNullOrEmpty(errorMessage))
        {
            builder.OpenComponent<MudAlert>(4);
            builder.AddComponentParameter(5, "Severity", Severity.Error);
            builder.AddComponentParameter(6, "Class", "mb-4");
            builder.AddAttribute(7, "ChildContent", (RenderFragment)(alert => alert.AddContent(8, errorMessage)));
            builder.CloseComponent();
        }

        builder.OpenComponent<AdminDataPanel>(9);
        builder.AddComponentParameter(10, "Loading", isLoading);
        builder.AddComponentParameter(11, "SkeletonContent", DashboardSkeleton);
        // The Loading flag, skeleton and real content are all handed over together; which of them
        // appears is decided by AdminDataPanel.
        builder.AddAttribute(12, "ChildContent", (RenderFragment)BuildDashboardContent);
        builder.CloseComponent();
    }

    /// <summary>
    /// Static because the hero uses no component state: a text column (eyebrow, title, subtitle)
    /// beside a filled button linking to the post editor.
    /// </summary>
    private static void BuildHero(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "section");
        builder.AddAttribute(1, "class", "admin-page-hero");
        builder.OpenElement(2, "div");

        builder.OpenRegion(3);
        AddText(builder, Typo.caption, "admin-eyebrow", "Overview");
        builder.CloseRegion();

        builder.OpenRegion(4);
        AddText(builder, Typo.h4, "admin-page-title", "대시보드");
        builder.CloseRegion();

        builder.OpenRegion(5);
        AddText(builder, Typo.body2, "admin-page-subtitle", "문의 흐름과 콘텐츠 상태를 한 화면에서 확인합니다.");
        builder.CloseRegion();

        builder.CloseElement();

        builder.OpenComponent<MudButton>(6);
        builder.AddComponentParameter(7, "Variant", Variant.Filled);
        builder.AddComponentParameter(8, "Color", MudBlazor.Color.Primary);
        builder.AddComponentParameter(9, "StartIcon", Icons.Material.Filled.Add);
        builder.AddComponentParameter(10, "Href", "/peltedor/admin/blog/create");
        builder.AddAttribute(11, "ChildContent", (RenderFragment)(button => button.AddContent(12, "새 포스트 작성")));
        builder.CloseComponent();

        builder.CloseElement();
    }

    /// <summary>
    /// When cssClass is null the Class parameter is not added at all, leaving MudText's default;
    /// the skipped sequence number 2 is fine because sequence numbers only need to increase.
    /// </summary>
    private static void AddText(RenderTreeBuilder builder, Typo typo, string? cssClass, string text)
    {
        builder.OpenComponent<MudText>(0);
        builder.AddComponentParameter(1, "Typo", typo);
        if (cssClass != null)
        {
            builder.AddComponentParameter(2, "Class", cssClass);
        }
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(content => content.AddContent(4, text)));
        builder.CloseComponent();
    }

    /// <summary>
    /// Reads summary and upcomingFilings at render time, so it reflects whatever OnInitializedAsync
    /// managed to assign.
    /// </summary>
    private void BuildDashboardContent(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "admin-metric-grid");

        builder.OpenRegion(2);
        // Each card sits in its own region because AddMetricCard reuses sequence numbers 0 to 8 on
        // every call.
        AddMetricCard(builder, "이번달 문의", summary.ThisMonthInquiries, "월간 상담 유입 (클릭 시 이동)",
            "accent-blue", "💬", "var(--primary-dark)", "var(--primary-color)", GoInquiries);
        builder.CloseRegion();

        builder.OpenRegion(3);
        AddMetricCard(builder, "신규 문의", summary.NewInquiries, "처리 대기 (클릭 시 이동)",
            "accent-amber", "⚠\uFE0F", "var(--tertiary-dark)", "var(--tertiary-color)", GoNewInquiries);
        builder.CloseRegion();

        builder.OpenRegion(4);
        AddMetricCard(builder, "전체 포스트", summary.TotalPosts, "콘텐츠 자산 (클릭 시 이동)",
            "accent-slate", "📄", "#455a64", "#607d8b", GoBlog);
        builder.CloseRegion();

        builder.OpenRegion(5);
        // Both post cards navigate to the same blog list; they differ only in the count shown.
        AddMetricCard(builder, "발행된 포스트", summary.PublishedPosts, "검색 노출 대상 (클릭 시 이동)",
            "accent-green", "🌐", "var(--secondary-dark)", "var(--secondary-color)", GoBlog);
        builder.CloseRegion();

        builder.CloseElement();

        if (upcomingFilings.Count > 0)
        {
            builder.OpenRegion(6);
            AddSurface(builder, "이번 달 마감 임박 신고", "30일 이내 신고 예정 건 (고객명 클릭 시 상세 카드로 연결)",
                "전체 일정 보기", "/peltedor/admin/tax-filings", BuildFilingsTable);
            builder.CloseRegion();
        }

        builder.OpenRegion(7);
        // The inquiries surface is always rendered; with no recent inquiries it shows just the
        // header row.
        AddSurface(builder, "최근 문의", "최근 유입된 상담 요청을 빠르게 확인합니다. (이름 클릭 시 상세 관리 화면으로 연계)",
            "문의 전체 보기", "/peltedor/admin/inquiries", BuildInquiriesTable);
        builder.CloseRegion();
    }

    /// <summary>
    /// The value is typed as object so any count type can be passed through. Creating the
    /// EventCallback with this as receiver makes Blazor re-render this component after the click
    /// handler runs.
    /// </summary>
    private void AddMetricCard(RenderTreeBuilder builder, string label, object value, string caption,
        string accent, string icon, string valueColor, string iconColor, Action onClick)
    {
        builder.OpenComponent<AdminMetricCard>(0);
        builder.AddComponentParameter(1, "Label", label);
        builder.AddComponentParameter(2, "Value", value);
        builder.AddComponentParameter(3, "Caption", caption);
        builder.AddComponentParameter(4, "Accent", accent);
        builder.AddComponentParameter(5, "Icon", icon);
        builder.AddComponentParameter(6, "ValueColor", valueColor);
        builder.AddComponentParameter(7, "IconColor", iconColor);
        builder.AddComponentParameter(8, "OnClick", EventCallback.Factory.Create(this, onClick));
        builder.CloseComponent();
    }

    /// <summary>
    /// The table fragment becomes the body of a striped, dense MudSimpleTable under a header
    /// holding the title, the description and an outlined link button. The inner lambda gets its
    /// own builder, so its numbering continues independently.
    /// </summary>
    private static void AddSurface(RenderTreeBuilder builder, string title, string description,
        string linkText, string linkHref, RenderFragment table)
    {
        builder.OpenComponent<MudPaper>(0);
        builder.AddComponentParameter(1, "Class", "admin-surface mt-4");
        builder.AddComponentParameter(2, "Elevation", 0);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(paper =>
        {
            paper.OpenElement(4, "div");
            paper.AddAttribute(5, "class", "admin-section-header");
            paper.OpenElement(6, "div");

            paper.OpenRegion(7);
            AddText(paper, Typo.h6, null, title);
            paper.CloseRegion();

            paper.OpenRegion(8);
            AddText(paper, Typo.body2, null, description);
            paper.CloseRegion();

            paper.CloseElement();

            paper.OpenComponent<MudButton>(9);
            paper.AddComponentParameter(10, "Variant", Variant.Outlined);
            paper.AddComponentParameter(11, "Color", MudBlazor.Color.Primary);
            paper.AddComponentParameter(12, "Href", linkHref);
            paper.AddAttribute(13, "ChildContent", (RenderFragment)(button => button.AddContent(14, linkText)));
            paper.CloseComponent();

            paper.CloseElement();

            paper.OpenComponent<MudSimpleTable>(15);
            paper.AddComponentParameter(16, "Striped", true);
            paper.AddComponentParameter(17, "Dense", true);
            paper.AddComponentParameter(18, "Class", "admin-table");
            paper.AddAttribute(19, "ChildContent", table);
            paper.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void BuildFilingsTable(RenderTreeBuilder builder)
    {
        builder.AddMarkupContent(0, "<thead><tr><th>고객</th><th>신고 유형</th><th>기한</th><th>D-day</th></tr></thead>");
        builder.OpenElement(1, "tbody");

        foreach (var filing in upcomingFilings)
        {
            // The time of day is dropped, so only the calendar date feeds the business-day
            // calculations.
            var dueDate = DateOnly.FromDateTime(filing.DueDate);
            // The D-day comes from the stored date, while the date column shows the
            // GetEffectiveDueDate result instead of the raw DueDate.
            int dday = BusinessDayCalculator.GetDday(dueDate);
            var effectiveDueDate = BusinessDayCalculator.GetEffectiveDueDate(dueDate);

            builder.OpenElement(2, "tr");

            builder.OpenElement(3, "td");
            builder.OpenRegion(4);
            AddRowLink(builder, $"/peltedor/admin/clients/{filing.ClientId}", filing.ClientName);
            builder.CloseRegion();
            builder.CloseElement();

            builder.OpenElement(5, "td");
            builder.AddContent(6, filing.FilingType);
            builder.CloseElement();

            builder.OpenElement(7, "td");
            // Formatted as a date only, via a DateTime at midnight.
            builder.AddContent(8, effectiveDueDate.ToDateTime(TimeOnly.MinValue).ToString("yyyy-MM-dd"));
            builder.CloseElement();

            builder.OpenElement(9, "td");
            // Negative values mean overdue and are shown positive in a dark chip; dday -3 gives
            // "기한 초과 (3일)". Values from 0 to 7 get a red chip, so 7 shows "D-7". Values of 8 and
            // above are plain text.
            if (dday < 0)
            {
                builder.OpenRegion(10);
                AddChip(builder, MudBlazor.Color.Dark, $"기한 초과 ({-dday}일)");
                builder.CloseRegion();
            }
            else if (dday <= 7)
            {
                builder.OpenRegion(11);
                AddChip(builder, MudBlazor.Color.Error, $"D-{dday}");
                builder.CloseRegion();
            }
            else
            {
                builder.OpenElement(12, "span");
                builder.AddContent(13, $"D-{dday}");
                builder.CloseElement();
            }
            builder.CloseElement();

            builder.CloseElement();
        }

        builder.CloseElement();
    }

    /// <summary>
    /// Each row links back to the inquiries page with the inquiry id as a query parameter; the rows
    /// come from summary.RecentInquiries in the order received.
    /// </summary>
    private void BuildInquiriesTable(RenderTreeBuilder builder)
    {
        builder.AddMarkupContent(0, "<thead><tr><th>이름</th><th>전화</th><th>분야</th><th>상태</th><th>날짜</th></tr></thead>");
        builder.OpenElement(1, "tbody");

        foreach (var inquiry in summary.RecentInquiries)
        {
            builder.OpenElement(2, "tr");

            builder.OpenElement(3, "td");
            builder.OpenRegion(4);
            AddRowLink(builder, $"/peltedor/admin/inquiries?id={inquiry.Id}", inquiry.Name);
            builder.CloseRegion();
            builder.CloseElement();

            builder.OpenElement(5, "td");
            builder.AddContent(6, inquiry.Phone);
            builder.CloseElement();

            builder.OpenElement(7, "td");
            builder.AddContent(8, inquiry.ServiceType);
            builder.CloseElement();

            builder.OpenElement(9, "td");
            builder.OpenRegion(10);
            // The chip's color and label both derive from the raw status code, through StatusColor
            // and GetStatusLabel.
            AddChip(builder, StatusColor(inquiry.Status), GetStatusLabel(inquiry.Status));
            builder.CloseRegion();
            builder.CloseElement();

            builder.OpenElement(11, "td");
            builder.AddContent(12, inquiry.CreatedAt.ToString("yyyy-MM-dd"));
            builder.CloseElement();

            builder.CloseElement();
        }

        builder.CloseElement();
    }

    /// <summary>
    /// The text may be null; the href is always emitted, so the link stays clickable even when the
    /// name is empty.
    /// </summary>
    private static void AddRowLink(RenderTreeBuilder builder, string href, string? text)
    {
        builder.OpenComponent<MudLink>(0);
        builder.AddComponentParameter(1, "Href", href);
        builder.AddComponentParameter(2, "Underline", Underline.Hover);
        builder.AddComponentParameter(3, "Color", MudBlazor.Color.Primary);
        builder.AddComponentParameter(4, "Class", "font-weight-bold");
        builder.AddAttribute(5, "ChildContent", (RenderFragment)(link => link.AddContent(6, text)));
        builder.CloseComponent();
    }

    /// <summary>
    /// MudChip is generic, and string is used here only as its value type; the chip carries no
    /// value, just the small colored label.
    /// </summary>
    private static void AddChip(RenderTreeBuilder builder, MudBlazor.Color color, string text)
    {
        builder.OpenComponent<MudChip<string>>(0);
        builder.AddComponentParameter(1, "Size", MudBlazor.Size.Small);
        builder.AddComponentParameter(2, "Color", color);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(chip => chip.AddContent(4, text)));
        builder.CloseComponent();
    }

    /// <summary>
    /// Applied to the page as Dashboard.WebAssemblyRenderMode. The page runs interactively on
    /// WebAssembly with prerendering disabled, so OnInitializedAsync executes only in the browser.
    /// </summary>
    private sealed class WebAssemblyRenderModeAttribute : RenderModeAttribute
    {
        public override IComponentRenderMode Mode => new InteractiveWebAssemblyRenderMode(prerender: false);
    }
}
