namespace PelteDor.Application.Seasonal;

/// <summary>
/// The season active on a given date, as shown on the home page and in the season simulator.
/// </summary>
public sealed class CurrentSeasonDto
{
    public string Key { get; init; } = "";
    public string Name { get; init; } = "";
    public string HeroHeadline { get; init; } = "";
    public string HeroSubtext { get; init; } = "";
    public string UrgencyBadge { get; init; } = "";
    public string FocusService { get; init; } = "";
    public string RelatedCategorySlug { get; init; } = "";
    public string CtaText { get; init; } = "";
    public int DaysUntilDeadline { get; init; }
    public DateTime Deadline { get; init; }
}
