namespace PelteDor.Application.Seasonal;

public static class BusinessDayCalculator
{
    /// <summary>
    /// Only 2026 and 2027 are listed, so dates in other years skip weekends only.
    /// </summary>
    private static readonly HashSet<DateOnly> HolidayDates = new()
    {
        // 2026 holidays
        new(2026, 1, 1),   // 신정
        new(2026, 2, 16),  // 설날 연휴
        new(2026, 2, 17),  // 설날
        new(2026, 2, 18),  // 설날 연휴
        new(2026, 3, 1),   // 삼일절
        new(2026, 3, 2),   // 삼일절 대체공휴일
        new(2026, 5, 5),   // 어린이날
        new(2026, 5, 25),  // 부처님오신날
        new(2026, 6, 6),   // 현충일
        new(2026, 8, 15),  // 광복절
        new(2026, 8, 16),
        new(2026, 8, 17),
        new(2026, 9, 24),  // 추석 연휴
        new(2026, 9, 25),  // 추석
        new(2026, 9, 26),  // 추석 연휴
        new(2026, 10, 3),  // 개천절
        new(2026, 10, 4),
        new(2026, 10, 5),
        new(2026, 10, 9),  // 한글날
        new(2026, 12, 25), // 크리스마스
        // 2027 holidays
        new(2027, 1, 1),
        new(2027, 2, 6),
        new(2027, 2, 7),
        new(2027, 2, 8),
        new(2027, 2, 9),
        new(2027, 3, 1),
        new(2027, 5, 5),
        new(2027, 5, 13),
        new(2027, 6, 6),
        new(2027, 8, 15),
        new(2027, 8, 16),
        new(2027, 9, 14),
        new(2027, 9, 15),
        new(2027, 9, 16),
        new(2027, 10, 3),
        new(2027, 10, 4),
        new(2027, 10, 9),
        new(2027, 10, 10),
        new(2027, 10, 11),
        new(2027, 12, 25),
        new(2027, 12, 27), // 크리스마스 대체공휴일
    };

    /// <summary>
    /// Moves forward, never back. For example, Saturday 2026-02-14 skips the weekend and the 16–18
    /// entries and lands on 2026-02-19.
    /// </summary>
    public static DateOnly GetEffectiveBusinessDate(DateOnly date)
    {
        var current = date;
        while (!IsBusinessDay(current))
            current = current.AddDays(1);
        return current;
    }

    /// <summary>
    /// Only date is moved to a business day, and referenceDate is used as given. With the example
    /// above and a reference of 2026-02-13, the result is 6.
    /// </summary>
    public static int GetDaysUntilEffectiveDate(DateOnly date, DateOnly referenceDate)
    {
        var effectiveDate = GetEffectiveBusinessDate(date);
        return (effectiveDate.DayNumber - referenceDate.DayNumber);
    }

    public static DateOnly GetEffectiveDueDate(DateOnly date)
    {
        return GetEffectiveBusinessDate(date);
    }

    /// <summary>
    /// Uses local time and counts to the effective due date, the one the screens show beside it.
    /// Past due dates give negative values.
    /// </summary>
    public static int GetDday(DateOnly dueDate)
    {
        var today = DateOnly.FromDateTime(DateTime.Now);
        return GetEffectiveDueDate(dueDate).DayNumber - today.DayNumber;
    }

    private static bool IsBusinessDay(DateOnly date)
    {
        var dayOfWeek = date.DayOfWeek;
        return dayOfWeek != DayOfWeek.Saturday
            && dayOfWeek != DayOfWeek.Sunday
            && !HolidayDates.Contains(date);
    }
}
