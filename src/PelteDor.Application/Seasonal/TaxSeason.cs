namespace PelteDor.Application.Seasonal;

/// <summary>
/// A yearly filing window given as month/day pairs. UrgencyBadge holds a "{n}" placeholder for the
/// day count, and FocusService is a service slug of the home page, not a ServiceType.
/// </summary>
public sealed class TaxSeason
{
    public string Key { get; init; } = "";
    public string Name { get; init; } = "";
    public int StartMonth { get; init; }
    public int StartDay { get; init; }
    public int EndMonth { get; init; }
    public int EndDay { get; init; }
    public string HeroHeadline { get; init; } = "";
    public string HeroSubtext { get; init; } = "";
    public string UrgencyBadge { get; init; } = "";
    public string FocusService { get; init; } = "";
    public string RelatedCategorySlug { get; init; } = "";
    public string CtaText { get; init; } = "";
}
