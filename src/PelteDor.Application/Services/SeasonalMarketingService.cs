/*
 * Finds which tax season from TaxSeasonCalendar contains today's local date and turns it into
 * display data with a deadline countdown. It returns null when no season is active. Season bounds
 * are rebuilt in the current year on each call from the calendar's month and day values.
 */
using System;
using System.Collections.Generic;
using PelteDor.Application.Seasonal;

namespace PelteDor.Application.Services;

public class SeasonalMarketingService
{
    public CurrentSeasonDto? GetCurrentSeason()
    {
        var today = DateTime.Today;

        // Seasons are checked in calendar order and the first match wins; both the start and end
        // days count as inside the season.
        foreach (var season in TaxSeasonCalendar.Seasons)
        {
            var start = new DateTime(today.Year, season.StartMonth, season.StartDay);
            var end = new DateTime(today.Year, season.EndMonth, season.EndDay);

            if (today >= start && today <= end)
            {
                // The displayed deadline is moved to an effective business date, and the
                // countdown counts the days to that same date, computed from the raw end date.
                var effectiveDeadline = Seasonal.BusinessDayCalculator.GetEffectiveBusinessDate(DateOnly.FromDateTime(end))
                                            .ToDateTime(TimeOnly.MinValue);
                var daysUntilDeadline = Seasonal.BusinessDayCalculator.GetDaysUntilEffectiveDate(DateOnly.FromDateTime(end), DateOnly.FromDateTime(today));

                return new CurrentSeasonDto
                {
                    Key = season.Key,
                    Name = season.Name,
                    HeroHeadline = season.HeroHeadline,
                    HeroSubtext = season.HeroSubtext,
                    UrgencyBadge = season.UrgencyBadge.Replace("{n}", daysUntilDeadline.ToString()),
                    FocusService = season.FocusService,
                    RelatedCategorySlug = season.RelatedCategorySlug,
                    CtaText = season.CtaText,
                    DaysUntilDeadline = daysUntilDeadline,
                    Deadline = effectiveDeadline
                };
            }
        }

        // Reached only when today falls outside every season.
        return null;
    }

    /// <summary>
    /// Returns the calendar's own list rather than a copy.
    /// </summary>
    public IReadOnlyList<TaxSeason> GetFullCalendar() => TaxSeasonCalendar.Seasons;
}
