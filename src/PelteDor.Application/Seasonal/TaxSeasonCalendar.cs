/*
 * Holds a fixed yearly table of tax filing seasons, each pairing a month/day window with its hero
 * texts, urgency badge, focus service slug, related category slug and call-to-action text. The
 * list is built once, the first time the class is used, and every TaxSeason property is init-only.
 * As a result, neither the list nor any entry can change while the program runs.
 */
namespace PelteDor.Application.Seasonal;

/// <summary>
/// Seasons in calendar order. No window crosses the year end, uses February 29 or overlaps
/// another, and days outside every window have no season.
/// </summary>
public static class TaxSeasonCalendar
{
    /// <summary>
    /// AsReadOnly wraps the list, so a caller that casts it back to IList still cannot add or
    /// remove entries. The windows in order are January 1–25, January 26–February 28, March, April
    /// 1–25, May, July 1–25, October 1–25 and December 1–15. June, August, September and November
    /// fall outside every window, and so do April 26–30, July 26–31, October 26–31 and December
    /// 16–31. February 29 of a leap year lies between the second window and March 1, so it also has
    /// no season.
    /// </summary>
    public static IReadOnlyList<TaxSeason> Seasons { get; } = new List<TaxSeason>
    {
        new()
        {
            // Key is the only field that separates some entries. The four VAT entries all use
            // RelatedCategorySlug "vat" and the same CtaText, and the January and July entries
            // also share their UrgencyBadge. Code that must tell them apart should therefore
            // compare Key. Every entry uses FocusService "business-tax" except the December one,
            // which uses "real-estate-tax".
            Key = "vat-final-jan",
            Name = "2기 부가세 확정신고",
            StartMonth = 1, StartDay = 1,
            EndMonth = 1, EndDay = 25,
            HeroHeadline = "2기 부가가치세 확정신고\n1월 25일까지 마감됩니다",
            HeroSubtext = "지난해 7~12월 매출·매입 자료를 정리해 기한 안에 신고하세요. 자료 정리부터 신고까지 대행합니다.",
            UrgencyBadge = "부가세 신고 마감 D-{n}",
            FocusService = "business-tax",
            RelatedCategorySlug = "vat",
            CtaText = "부가세 신고 상담 신청"
        },
        new()
        {
            Key = "year-end-settlement",
            Name = "연말정산",
            StartMonth = 1, StartDay = 26,
            EndMonth = 2, EndDay = 28,
            HeroHeadline = "연말정산 시즌\n놓치는 공제 없이 마무리하세요",
            HeroSubtext = "직원 연말정산은 2월분 급여를 지급할 때 마쳐야 합니다. 공제 검토와 원천징수 정산을 도와드립니다.",
            UrgencyBadge = "연말정산 마감 D-{n}",
            FocusService = "business-tax",
            RelatedCategorySlug = "year-end-settlement",
            CtaText = "연말정산 상담 신청"
        },
        new()
        {
            Key = "corporate-tax",
            Name = "법인세 신고",
            StartMonth = 3, StartDay = 1,
            EndMonth = 3, EndDay = 31,
            HeroHeadline = "12월 결산법인 법인세 신고\n3월 31일까지 마감됩니다",
            HeroSubtext = "결산 조정부터 세액공제·감면 검토까지, 법인세 신고를 한 번에 준비하세요.",
            UrgencyBadge = "법인세 신고 마감 D-{n}",
            FocusService = "business-tax",
            RelatedCategorySlug = "corporate-tax",
            CtaText = "법인세 신고 상담 신청"
        },
        new()
        {
            Key = "vat-preliminary-apr",
            Name = "1기 부가세 예정신고",
            StartMonth = 4, StartDay = 1,
            EndMonth = 4, EndDay = 25,
            HeroHeadline = "1기 부가가치세 예정신고\n4월 25일까지 마감됩니다",
            HeroSubtext = "1~3월 거래분에 대한 예정신고 기간입니다. 법인사업자는 예정신고 대상이니 미리 준비하세요.",
            UrgencyBadge = "부가세 예정신고 마감 D-{n}",
            FocusService = "business-tax",
            RelatedCategorySlug = "vat",
            CtaText = "부가세 신고 상담 신청"
        },
        new()
        {
            Key = "income-tax",
            Name = "종합소득세 신고",
            StartMonth = 5, StartDay = 1,
            EndMonth = 5, EndDay = 31,
            HeroHeadline = "5월은 종합소득세 신고의 달\n5월 31일까지 마감됩니다",
            HeroSubtext = "사업·임대·프리랜서 소득이 있다면 지난해 소득을 신고해야 합니다. 경비 누락 없이 절세 포인트를 챙기세요.",
            UrgencyBadge = "종합소득세 신고 마감 D-{n}",
            FocusService = "business-tax",
            RelatedCategorySlug = "income-tax",
            CtaText = "종합소득세 신고 상담 신청"
        },
        new()
        {
            Key = "vat-final-jul",
            Name = "1기 부가세 확정신고",
            StartMonth = 7, StartDay = 1,
            EndMonth = 7, EndDay = 25,
            HeroHeadline = "1기 부가가치세 확정신고\n7월 25일까지 마감됩니다",
            HeroSubtext = "올해 1~6월 매출·매입 자료를 정리해 기한 안에 신고하세요. 자료 정리부터 신고까지 대행합니다.",
            UrgencyBadge = "부가세 신고 마감 D-{n}",
            FocusService = "business-tax",
            RelatedCategorySlug = "vat",
            CtaText = "부가세 신고 상담 신청"
        },
        new()
        {
            Key = "vat-preliminary-oct",
            Name = "2기 부가세 예정신고",
            StartMonth = 10, StartDay = 1,
            EndMonth = 10, EndDay = 25,
            HeroHeadline = "2기 부가가치세 예정신고\n10월 25일까지 마감됩니다",
            HeroSubtext = "7~9월 거래분에 대한 예정신고 기간입니다. 법인사업자는 예정신고 대상이니 미리 준비하세요.",
            UrgencyBadge = "부가세 예정신고 마감 D-{n}",
            FocusService = "business-tax",
            RelatedCategorySlug = "vat",
            CtaText = "부가세 신고 상담 신청"
        },
        new()
        {
            Key = "comprehensive-real-estate-tax",
            Name = "종합부동산세 납부",
            StartMonth = 12, StartDay = 1,
            EndMonth = 12, EndDay = 15,
            HeroHeadline = "종합부동산세 납부 기간\n12월 15일까지 마감됩니다",
            HeroSubtext = "고지된 세액이 맞는지 검토하고, 필요하면 신고납부로 바로잡을 수 있습니다. 분납 가능 여부도 함께 확인하세요.",
            UrgencyBadge = "종부세 납부 마감 D-{n}",
            FocusService = "real-estate-tax",
            RelatedCategorySlug = "real-estate-tax",
            CtaText = "종부세 상담 신청"
        },
    }.AsReadOnly();
}
