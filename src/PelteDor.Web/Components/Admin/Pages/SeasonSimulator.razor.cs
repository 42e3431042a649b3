/*
 * An admin preview lets a signed-in user pick a date and see which tax season's hero banner,
 * deadline countdown and details the home page would show on that day. The date comes from the
 * picker or from a season button and is stored in simulationDate. ComputeSeason then matches it
 * against TaxSeasonCalendar.Seasons and stores the result in activeSeason. RenderPreview and
 * RenderTimeline read only that field, so every change of date must be followed by ComputeSeason
 * before the next render. The whole render tree is built by hand with RenderTreeBuilder, and the
 * page runs interactively in WebAssembly with prerendering turned off.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using PelteDor.Application.Seasonal;

namespace PelteDor.Web.Components.Admin.Pages;

/// <summary>
/// The render mode comes from the nested attribute at the bottom of this class, so the page is
/// never prerendered on the server.
/// </summary>
[Authorize]
[Route("/admin/season-simulator")]
[SeasonSimulator.InteractiveWebAssemblyNoPrerender]
public class SeasonSimulator : ComponentBase
{
    /// <summary>
    /// Uses the same gradient and padding as DefaultHeroMarkup, but with a bottom margin instead of
    /// a top margin, because details follow it inside the preview.
    /// </summary>
    private const string HeroBoxStyle = "background: linear-gradient(135deg, #1a365d 0%, #2a4365 100%); border-radius: 12px; padding: 2rem; color: white; margin-bottom: 1.5rem;";

    /// <summary>
    /// The fallback hero shown when no season covers the date; it is added as raw markup, so it
    /// never changes with the selected date.
    /// </summary>
    private const string DefaultHeroMarkup =
        "<div style=\"background: linear-gradient(135deg, #1a365d 0%, #2a4365 100%); border-radius: 12px; padding: 2rem; color: white; margin-top: 1.5rem;\">" +
        "<div style=\"font-size: 1.8rem; font-weight: 800; margin-bottom: 0.5rem;\">사업자 세금, 부동산,<br>가족자산까지</div>" +
        "<div style=\"font-size: 0.95rem; color: rgba(255,255,255,0.8); margin-bottom: 1.5rem;\">세무사·부동산중개사·보험설계사 자격 보유 | 온라인 맞춤 상담</div>" +
        "<div style=\"background: #e53e3e; color: white; display: inline-block; padding: 10px 20px; border-radius: 8px; font-weight: 700;\">무료 상담 신청</div>" +
        "</div>";

    /// <summary>
    /// Starts at today so the first render already previews the current day; it becomes null when
    /// the picker is cleared.
    /// </summary>
    private DateTime? simulationDate = DateTime.Today;
    /// <summary>
    /// Null whenever the date is null or no season contains it; both the preview and the timeline
    /// treat null as the inactive state.
    /// </summary>
    private CurrentSeasonDto? activeSeason;

    /// <summary>
    /// Computing here, before the first render, means the preview and timeline never show a stale
    /// or empty state on load.
    /// </summary>
    protected override void OnInitialized() => ComputeSeason();

    /// <summary>
    /// Sequence numbers restart at 0 inside each nested RenderFragment because every fragment keeps
    /// its own sequence space. The grid puts the controls in 4 of 12 columns and the preview and
    /// timeline in the other 8 on medium screens and up; below that, each takes the full width.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageTitle>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(b => b.AddContent(0, "시즌 시뮬레이터")));
        builder.CloseComponent();

        builder.OpenElement(2, "section");
        builder.AddAttribute(3, "class", "admin-page-hero");
        builder.OpenElement(4, "div");
        AddMudText(builder, 5, Typo.caption, "admin-eyebrow", null, b => b.AddContent(0, "Season Preview"));
        AddMudText(builder, 6, Typo.h4, "admin-page-title", null, b => b.AddContent(0, "시즌 시뮬레이터"));
        AddMudText(builder, 7, Typo.body2, "admin-page-subtitle", null, b => b.AddContent(0, "날짜를 선택해 홈페이지 시즌 화면이 어떻게 보이는지 미리 확인합니다."));
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenComponent<MudGrid>(8);
        builder.AddAttribute(9, "ChildContent", (RenderFragment)(grid =>
        {
            grid.OpenComponent<MudItem>(0);
            grid.AddComponentParameter(1, "xs", 12);
            grid.AddComponentParameter(2, "md", 4);
            grid.AddAttribute(3, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<MudPaper>(0);
                item.AddComponentParameter(1, "Class", "pa-4");
                item.AddComponentParameter(2, "Elevation", 1);
                // The method group is cast to RenderFragment, so RenderControls runs each time the
                // paper renders its content.
                item.AddAttribute(3, "ChildContent", (RenderFragment)RenderControls);
                item.CloseComponent();
            }));
            grid.CloseComponent();

            grid.OpenComponent<MudItem>(4);
            grid.AddComponentParameter(5, "xs", 12);
            grid.AddComponentParameter(6, "md", 8);
            grid.AddAttribute(7, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<MudPaper>(0);
                item.AddComponentParameter(1, "Class", "pa-4");
                item.AddComponentParameter(2, "Elevation", 1);
                item.AddAttribute(3, "ChildContent", (RenderFragment)RenderPreview);
                item.CloseComponent();

                item.OpenComponent<MudPaper>(4);
                item.AddComponentParameter(5, "Class", "pa-4 mt-4");
                item.AddComponentParameter(6, "Elevation", 1);
                item.AddAttribute(7, "ChildContent", (RenderFragment)RenderTimeline);
                item.CloseComponent();
            }));
            grid.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Sequence numbers 10–17 repeat for every season button; Blazor's diff matches the repeated
    /// frames by position inside the loop.
    /// </summary>
    private void RenderControls(RenderTreeBuilder builder)
    {
        AddMudText(builder, 0, Typo.h6, "mb-3", null, b => b.AddContent(0, "시뮬레이션 날짜"));

        builder.OpenComponent<MudDatePicker>(1);
        builder.AddComponentParameter(2, "Label", "날짜 선택");
        builder.AddComponentParameter(3, "DateFormat", "yyyy-MM-dd");
        builder.AddComponentParameter(4, "PickerVariant", PickerVariant.Static);
        builder.AddComponentParameter(5, "Date", simulationDate);
        // Creating the callback with this as receiver makes the component re-render after
        // OnDateChanged has recomputed the season.
        builder.AddComponentParameter(6, "DateChanged", EventCallback.Factory.Create<DateTime?>(this, OnDateChanged));
        builder.CloseComponent();

        builder.OpenComponent<MudDivider>(7);
        builder.AddComponentParameter(8, "Class", "my-3");
        builder.CloseComponent();

        AddMudText(builder, 9, Typo.subtitle2, "mb-2", null, b => b.AddContent(0, "연간 세무 캘린더"));

        foreach (var season in TaxSeasonCalendar.Seasons)
        {
            builder.OpenComponent<MudButton>(10);
            builder.AddComponentParameter(11, "Variant", Variant.Outlined);
            builder.AddComponentParameter(12, "Size", Size.Small);
            builder.AddComponentParameter(13, "FullWidth", true);
            builder.AddComponentParameter(14, "Class", "mb-1");
            builder.AddComponentParameter(15, "Color", Color.Primary);
            // Each foreach iteration has its own season variable, so every button's lambda jumps
            // to its own season rather than the last one.
            builder.AddComponentParameter(16, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => JumpToSeason(season)));
            builder.AddAttribute(17, "ChildContent", (RenderFragment)(b =>
                b.AddContent(0, $"{season.StartMonth}/{season.StartDay} — {season.Name}")));
            builder.CloseComponent();
        }
    }

    /// <summary>
    /// Has two exclusive branches: an active season gets the full hero and details, and a null
    /// season gets an info alert plus the default hero. The branches use disjoint sequence ranges,
    /// 1–27 and 28–31, so switching between them replaces frames cleanly.
    /// </summary>
    private void RenderPreview(RenderTreeBuilder builder)
    {
        AddMudText(builder, 0, Typo.h6, "mb-1", null, b =>
        {
            b.AddContent(0, simulationDate?.ToString("yyyy년 MM월 dd일") ?? "날짜를 선택하세요");
            b.AddContent(1, " 홈페이지 미리보기");
        });

        if (activeSeason is not null)
        {
            // A non-nullable local that the lambdas below capture, so the chip and the details
            // grid use the same DTO the branch checked.
            var season = activeSeason;

            builder.OpenComponent<MudChip<string>>(1);
            builder.AddComponentParameter(2, "Color", Color.Warning);
            builder.AddComponentParameter(3, "Size", Size.Small);
            builder.AddComponentParameter(4, "Class", "mb-3");
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(b => b.AddContent(0, $"{season.Name} 시즌 활성")));
            builder.CloseComponent();

            builder.OpenComponent<MudDivider>(6);
            builder.AddComponentParameter(7, "Class", "mb-4");
            builder.CloseComponent();

            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "style", HeroBoxStyle);
            // The banner shows only in the last week, 0 to 7 days before the deadline.
            if (season.DaysUntilDeadline <= 7 && season.DaysUntilDeadline >= 0)
            {
                builder.OpenElement(10, "div");
                builder.AddAttribute(11, "style", "background: #f59e0b; color: #1a202c; display: inline-block; padding: 4px 12px; border-radius: 20px; font-size: 0.8rem; font-weight: 700; margin-bottom: 1rem;");
                // With 3 days left this reads "D-3 마감 임박".
                builder.AddContent(12, $"D-{season.DaysUntilDeadline} 마감 임박");
                builder.CloseElement();
            }
            builder.OpenElement(13, "div");
            // pre-line turns newline characters in HeroHeadline into visible line breaks, while
            // AddContent still renders the text encoded.
            builder.AddAttribute(14, "style", "font-size: 1.8rem; font-weight: 800; white-space: pre-line; margin-bottom: 0.5rem; line-height: 1.3;");
            builder.AddContent(15, season.HeroHeadline);
            builder.CloseElement();
            builder.OpenElement(16, "div");
            builder.AddAttribute(17, "style", "font-size: 0.95rem; color: rgba(255,255,255,0.8); margin-bottom: 1.5rem;");
            builder.AddContent(18, season.HeroSubtext);
            builder.CloseElement();
            builder.OpenElement(19, "div");
            builder.AddAttribute(20, "style", "display: flex; gap: 0.75rem; flex-wrap: wrap;");
            builder.OpenElement(21, "div");
            builder.AddAttribute(22, "style", "background: #e53e3e; color: white; padding: 10px 20px; border-radius: 8px; font-weight: 700; font-size: 0.95rem;");
            // Only the primary call-to-action text comes from the season; the secondary button at
            // the next step is fixed markup.
            builder.AddContent(23, season.CtaText);
            builder.CloseElement();
            builder.AddMarkupContent(24, "<div style=\"background: transparent; border: 2px solid rgba(255,255,255,0.5); color: white; padding: 10px 20px; border-radius: 8px; font-size: 0.95rem;\">서비스 안내</div>");
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenComponent<MudGrid>(25);
            builder.AddComponentParameter(26, "Spacing", 2);
            builder.AddAttribute(27, "ChildContent", (RenderFragment)(grid => RenderSeasonDetails(grid, season)));
            builder.CloseComponent();
            // Returning here keeps the inactive-state alert and the default hero from also being
            // rendered under the season preview.
            return;
        }

        builder.OpenComponent<MudAlert>(28);
        builder.AddComponentParameter(29, "Severity", Severity.Info);
        builder.AddAttribute(30, "ChildContent", (RenderFragment)(b =>
        {
            b.AddContent(0, "선택한 날짜(");
            // This branch also runs when the date is null, because a null date leaves activeSeason
            // null; the parenthesis then shows "-".
            b.AddContent(1, simulationDate?.ToString("MM월 dd일") ?? "-");
            b.AddContent(2, ")는 시즌 비활성 기간입니다. 홈페이지는 기본 Hero를 표시합니다.");
        }));
        builder.CloseComponent();

        builder.AddMarkupContent(31, DefaultHeroMarkup);
    }

    /// <summary>
    /// Lays out five label/value pairs in a MudGrid, each wrapped in its own region through
    /// AddDetailItem, so sequences 0–4 are enough at this level.
    /// </summary>
    private static void RenderSeasonDetails(RenderTreeBuilder builder, CurrentSeasonDto season)
    {
        AddDetailItem(builder, 0, 6, "활성 시즌 키", b =>
        {
            b.OpenElement(0, "code");
            b.AddContent(1, season.Key);
            b.CloseElement();
        });

        AddDetailItem(builder, 1, 6, "마감까지", b =>
        {
            // A zero or positive count is shown as a D-n chip. A negative one is shown as days
            // past the deadline with the sign flipped, so -2 reads "마감 후 2일".
            if (season.DaysUntilDeadline >= 0)
            {
                b.OpenComponent<MudChip<string>>(0);
                b.AddComponentParameter(1, "Size", Size.Small);
                // The chip turns red from D-7 down to D-0, matching the hero banner window; D-8
                // and above stay orange.
                b.AddComponentParameter(2, "Color", season.DaysUntilDeadline <= 7 ? Color.Error : Color.Warning);
                b.AddAttribute(3, "ChildContent", (RenderFragment)(chip => chip.AddContent(0, $"D-{season.DaysUntilDeadline}")));
                b.CloseComponent();
                return;
            }

            b.OpenElement(4, "span");
            b.AddContent(5, $"마감 후 {-season.DaysUntilDeadline}일");
            b.CloseElement();
        });

        AddDetailItem(builder, 2, 6, "포커스 서비스", b => b.AddContent(0, season.FocusService));

        AddDetailItem(builder, 3, 6, "블로그 카테고리", b => b.AddContent(0, season.RelatedCategorySlug));

        AddDetailItem(builder, 4, 12, "긴박감 배지 문구", b =>
        {
            b.OpenElement(0, "code");
            // This is already the badge text with "{n}" replaced in ComputeSeason, not the raw
            // template from the calendar.
            b.AddContent(1, season.UrgencyBadge);
            b.CloseElement();
        });
    }

    /// <summary>
    /// Lists every calendar season in one row each and highlights the row whose key equals the
    /// active season's key; with a null activeSeason the comparison never matches, so no row is
    /// highlighted.
    /// </summary>
    private void RenderTimeline(RenderTreeBuilder builder)
    {
        AddMudText(builder, 0, Typo.h6, "mb-3", null, b => b.AddContent(0, "연간 시즌 타임라인"));

        builder.OpenComponent<MudSimpleTable>(1);
        builder.AddComponentParameter(2, "Dense", true);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(table =>
        {
            table.AddMarkupContent(0, "<thead><tr><th>기간</th><th>시즌</th><th>블로그 카테고리</th><th>상태</th></tr></thead>");
            table.OpenElement(1, "tbody");
            foreach (var season in TaxSeasonCalendar.Seasons)
            {
                var isActive = activeSeason?.Key == season.Key;
                table.OpenElement(2, "tr");
                table.AddAttribute(3, "style", isActive ? "background: rgba(66,153,225,0.1);" : "");

                table.OpenElement(4, "td");
                table.AddAttribute(5, "style", "white-space: nowrap;");
                // Shows month/day only, because the season definitions carry no year; a season
                // crossing the new year shows an end month lower than its start month.
                table.AddContent(6, $"{season.StartMonth}/{season.StartDay} ~ {season.EndMonth}/{season.EndDay}");
                table.CloseElement();

                table.OpenElement(7, "td");
                table.AddContent(8, season.Name);
                table.CloseElement();

                table.OpenElement(9, "td");
                table.OpenElement(10, "code");
                table.AddAttribute(11, "style", "font-size:0.8rem;");
                table.AddContent(12, season.RelatedCategorySlug);
                table.CloseElement();
                table.CloseElement();

                table.OpenElement(13, "td");
                if (isActive)
                {
                    table.OpenComponent<MudChip<string>>(14);
                    table.AddComponentParameter(15, "Size", Size.Small);
                    table.AddComponentParameter(16, "Color", Color.Success);
                    table.AddAttribute(17, "ChildContent", (RenderFragment)(chip => chip.AddContent(0, "활성")));
                    table.CloseComponent();
                }
                else
                {
                    table.AddMarkupContent(18, "<span style=\"color: #a0aec0; font-size: 0.85rem;\">비활성</span>");
                }
                table.CloseElement();

                table.CloseElement();
            }
            table.CloseElement();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// The region lets callers pass any sequence while the inner frames reuse 0–2. xs is the column
    /// span out of 12, so 6 puts two items per row and 12 gives one full-width row.
    /// </summary>
    private static void AddDetailItem(RenderTreeBuilder builder, int sequence, int xs, string label, RenderFragment value)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<MudItem>(0);
        builder.AddComponentParameter(1, "xs", xs);
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(item =>
        {
            AddMudText(item, 0, Typo.subtitle2, null, Color.Secondary, b => b.AddContent(0, label));
            // The value text gets no typography, class or colour, so MudText's own defaults apply
            // to it.
            AddMudText(item, 1, null, null, null, value);
        }));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Sets only the parameters that are non-null, leaving the rest at MudText's defaults. The
    /// wrapping region lets each caller choose one sequence number without clashing with the fixed
    /// inner numbers 0–4.
    /// </summary>
    private static void AddMudText(RenderTreeBuilder builder, int sequence, Typo? typo, string? cssClass, Color? color, RenderFragment content)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<MudText>(0);
        if (typo is not null) builder.AddComponentParameter(1, "Typo", typo.Value);
        if (cssClass is not null) builder.AddComponentParameter(2, "Class", cssClass);
        if (color is not null) builder.AddComponentParameter(3, "Color", color.Value);
        builder.AddAttribute(4, "ChildContent", content);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Called through the DateChanged EventCallback; the season must be recomputed before the
    /// automatic re-render, or the preview would show the previous date's season.
    /// </summary>
    private void OnDateChanged(DateTime? value)
    {
        simulationDate = value;
        ComputeSeason();
    }

    private void ComputeSeason()
    {
        // A cleared picker yields the inactive state rather than falling back to today.
        if (simulationDate is null) { activeSeason = null; return; }

        var date = simulationDate.Value;

        // 현재 날짜에 해당하는 시즌 찾기
        var season = TaxSeasonCalendar.Seasons.FirstOrDefault(s =>
        {
            // A season whose end month is below its start month crosses the new year. For
            // 12/1–1/31 and a date of 2025-01-15, the month 1 is ≤ 1, so it starts in 2024:
            // 2024-12-01 to 2025-01-31. A date of 2024-12-10 keeps 2024 and ends in 2025.
            // FirstOrDefault means that where seasons overlap, the earlier one in Seasons wins.
            var startYear = s.EndMonth < s.StartMonth && date.Month <= s.EndMonth ? date.Year - 1 : date.Year;
            var start = new DateTime(startYear, s.StartMonth, s.StartDay);
            var end = s.EndMonth < s.StartMonth
                ? new DateTime(startYear + 1, s.EndMonth, s.EndDay)
                : new DateTime(date.Year, s.EndMonth, s.EndDay);
            // Both bounds are inclusive; since dates from the picker and DateTime.Today are at
            // midnight, the end day itself still matches.
            return date >= start && date <= end;
        });

        if (season is null) { activeSeason = null; return; }

        // This derives the deadline year from the other side of the year boundary. In the December
        // part of a wrapping season (month > EndMonth) the end is next year, e.g. 2024-12-10 gives
        // 2025-01-31. In the January part it is this year, e.g. 2025-01-15 gives 2025-01-31.
        var endDate = season.EndMonth < season.StartMonth && date.Month > season.EndMonth
            ? new DateTime(date.Year + 1, season.EndMonth, season.EndDay)
            : new DateTime(date.Year, season.EndMonth, season.EndDay);

        // Counted to the deadline moved to its effective business date, as the home page
        // (SeasonalMarketingService) counts; on the end day itself this gives 0, shown as D-0.
        var daysLeft = BusinessDayCalculator.GetDaysUntilEffectiveDate(DateOnly.FromDateTime(endDate), DateOnly.FromDateTime(date));
        // The "{n}" placeholder is always filled in, as on the home page.
        var badgeText = season.UrgencyBadge.Replace("{n}", daysLeft.ToString());

        // Copies the calendar entry into the DTO the preview reads. Only the badge text and the
        // day count are computed here. Deadline keeps the calendar end date, not the shifted
        // business date used for the count.
        activeSeason = new CurrentSeasonDto
        {
            Key = season.Key,
            Name = season.Name,
            HeroHeadline = season.HeroHeadline,
            HeroSubtext = season.HeroSubtext,
            UrgencyBadge = badgeText,
            FocusService = season.FocusService,
            RelatedCategorySlug = season.RelatedCategorySlug,
            CtaText = season.CtaText,
            DaysUntilDeadline = daysLeft,
            Deadline = endDate
        };
    }

    /// <summary>
    /// Sets the date directly rather than through the picker; the picker picks up the new value
    /// from its Date parameter on the next render.
    /// </summary>
    private void JumpToSeason(TaxSeason season)
    {
        // Always uses this year's start date, so for a season starting in December this previews
        // the coming December, not the one just past.
        simulationDate = new DateTime(DateTime.Today.Year, season.StartMonth, season.StartDay);
        ComputeSeason();
    }

    /// <summary>
    /// A render-mode attribute scoped to this page; each read of Mode returns a new WebAssembly
    /// render mode with prerender set to false.
    /// </summary>
    private sealed class InteractiveWebAssemblyNoPrerenderAttribute : RenderModeAttribute
    {
        public override IComponentRenderMode Mode => new InteractiveWebAssemblyRenderMode(prerender: false);
    }
}
