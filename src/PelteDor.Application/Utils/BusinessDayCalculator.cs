namespace PelteDor.Application.Utils;

/// <summary>
/// 영업일 기준 신고 마감일 계산 유틸.
/// 주말/공휴일을 건너뛴 유효 마감일과 d-day를 계산한다.
/// </summary>
public static class BusinessDayCalculator
{
    /// <summary>
    /// 공휴일 집합 — 주말 외 비영업일 (2026/2027)
    /// </summary>
    private static readonly HashSet<DateOnly> HolidayDates = new()
    {
        // ── 2026년 ──
        // 신정
        new DateOnly(2026, 1, 1),

        // 설날 연휴 (2/16~18) + 삼일절 (3/1~2)
        new DateOnly(2026, 2, 16), new DateOnly(2026, 2, 17), new DateOnly(2026, 2, 18),
        new DateOnly(2026, 3, 1), new DateOnly(2026, 3, 2),

        // 어린이날 (5/5) + 5/25
        new DateOnly(2026, 5, 5),
        new DateOnly(2026, 5, 25),

        // 현충일 (6/6)
        new DateOnly(2026, 6, 6),   // 토요일

        // 광복절 (8/15) + 8/16~17
        new DateOnly(2026, 8, 15),
        new DateOnly(2026, 8, 16),
        new DateOnly(2026, 8, 17),

        // 추석 연휴 (9/24~26)
        new DateOnly(2026, 9, 24), new DateOnly(2026, 9, 25), new DateOnly(2026, 9, 26),

        // 개천절 (10/3~5) + 한글날 (10/9)
        new DateOnly(2026, 10, 3), new DateOnly(2026, 10, 4), new DateOnly(2026, 10, 5),
        new DateOnly(2026, 10, 9),  // 금요일

        // 성탄절 (12/25)
        new DateOnly(2026, 12, 25),

        // ── 2027년 ──
        // 신정
        new DateOnly(2027, 1, 1),

        // 설날 연휴 (2/6~9) + 삼일절 (3/1)
        new DateOnly(2027, 2, 6), new DateOnly(2027, 2, 7), new DateOnly(2027, 2, 8), new DateOnly(2027, 2, 9),
        new DateOnly(2027, 3, 1),

        // 어린이날 (5/5) + 5/13
        new DateOnly(2027, 5, 5),
        new DateOnly(2027, 5, 13),

        // 현충일 (6/6)
        new DateOnly(2027, 6, 6),   // 일요일

        // 광복절 (8/15) + 8/16
        new DateOnly(2027, 8, 15),
        new DateOnly(2027, 8, 16),  // 월요일

        // 추석 연휴 (9/14~16) + 개천절 (10/3~4)
        new DateOnly(2027, 9, 14), new DateOnly(2027, 9, 15), new DateOnly(2027, 9, 16),
        new DateOnly(2027, 10, 3), new DateOnly(2027, 10, 4),

        // 한글날 (10/9~11) + 성탄절 (12/25, 대체 12/27)
        new DateOnly(2027, 10, 9), new DateOnly(2027, 10, 10), new DateOnly(2027, 10, 11),
        new DateOnly(2027, 12, 25), new DateOnly(2027, 12, 27),
    };

    /// <summary>마감일이 주말/공휴일이면 다음 영업일로 이동.</summary>
    public static DateOnly GetEffectiveDueDate(DateOnly dueDate)
    {
        // The loop ends at the first weekday that is not in HolidayDates. Consecutive holidays and
        // weekends are all skipped, for example 2026-10-03 to 10-05 leads to 10-06.
        var d = dueDate;
        while (!IsBusinessDay(d)) d = d.AddDays(1);
        return d;
    }

    /// <summary>referenceDate(기본 오늘) -> 유효 마감일 기준 d-day. 양수=여유, 0=당일, 음수=지남.</summary>
    public static int GetDday(DateOnly dueDate, DateOnly? referenceDate = null)
    {
        // Without a reference date, the server's local clock decides what "today" is.
        var refDate = referenceDate ?? DateOnly.FromDateTime(DateTime.Today);
        // Both sides are counted from the effective date. Example: the due date is Saturday
        // 2026-06-06, which moves to Monday 06-08, so a reference of 06-05 gives 3.
        return GetEffectiveDueDate(dueDate).DayNumber - refDate.DayNumber;
    }

    public static bool IsBusinessDay(DateOnly date)
    {
        var dow = date.DayOfWeek;
        // Weekends are rejected before the set is checked. Dates in years not listed are judged by
        // weekday only.
        if (dow == DayOfWeek.Saturday || dow == DayOfWeek.Sunday) return false;
        return !HolidayDates.Contains(date);
    }
}
