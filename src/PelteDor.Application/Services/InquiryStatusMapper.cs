/*
 * Maps InquiryStatus enum values to the lowercase strings that are stored, and back, and gives a
 * display label for each stored value. Parsing tolerates any letter case and surrounding
 * whitespace. Each value from ToStorageValue parses back to the same enum member.
 */
using PelteDor.Domain.Enums;

namespace PelteDor.Application.Services;

public static class InquiryStatusMapper
{
    public const string StatusNew = "new";
    public const string StatusConsulting = "consulting";
    public const string StatusContracted = "contracted";
    public const string StatusRejected = "rejected";
    public const string StatusClosed = "closed";

    /// <summary>
    /// Keyed by storage value, so look labels up with the output of ToStorageValue, not with the
    /// enum or with raw input.
    /// </summary>
    public static readonly Dictionary<string, string> Labels = new()
    {
        { StatusNew, "신규" },
        { StatusConsulting, "상담중" },
        { StatusContracted, "계약완료" },
        { StatusRejected, "거절" },
        { StatusClosed, "종결" }
    };

    /// <summary>
    /// A value outside the five named members, such as (InquiryStatus)99, throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public static string ToStorageValue(InquiryStatus status) => status switch
    {
        InquiryStatus.New => StatusNew,
        InquiryStatus.Consulting => StatusConsulting,
        InquiryStatus.Contracted => StatusContracted,
        InquiryStatus.Rejected => StatusRejected,
        InquiryStatus.Closed => StatusClosed,
        _ => throw new ArgumentOutOfRangeException(nameof(status), status, null)
    };

    /// <summary>
    /// " Closed " trims and lowercases to "closed", which parses to Closed and returns true. Null
    /// or unknown text returns false with status set to New, so callers must test the return value
    /// rather than the out value.
    /// </summary>
    public static bool TryParse(string? value, out InquiryStatus status)
    {
        var normalized = value?.Trim().ToLowerInvariant();
        status = normalized switch
        {
            StatusNew => InquiryStatus.New,
            StatusConsulting => InquiryStatus.Consulting,
            StatusContracted => InquiryStatus.Contracted,
            StatusRejected => InquiryStatus.Rejected,
            StatusClosed => InquiryStatus.Closed,
            _ => InquiryStatus.New
        };

        return normalized is StatusNew or StatusConsulting or StatusContracted or StatusRejected or StatusClosed;
    }
}
