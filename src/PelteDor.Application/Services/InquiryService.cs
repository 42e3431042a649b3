/*
 * Handles customer inquiries: it validates and normalizes input, stores it through the repository,
 * optionally sends a notification, and drops the admin dashboard cache entry after most changes.
 * Status text always goes through InquiryStatusMapper, so the statuses stored by submit, update
 * and status change, and the ones used to filter pages, are its lowercase storage values. Paging
 * arguments are clamped before the repository sees them. The file also declares
 * ValidationException, which these services throw for rejected input.
 */
using Microsoft.Extensions.Caching.Memory;
using PelteDor.Domain.Enums;
using PelteDor.Application.DTOs;
using PelteDor.Domain.Entities;
using PelteDor.Domain.Interfaces;
using System.Text.RegularExpressions;

namespace PelteDor.Application.Services;

public class InquiryService
{
    private readonly IInquiryRepository _repository;
    private readonly IInquiryNotificationService _notificationService;
    private readonly IMemoryCache _memoryCache;
    /// <summary>
    /// Accepts a mobile number in three dash-separated groups: "01" plus one digit, then 3 or 4
    /// digits, then 4 digits. "010-1234-5678" matches; "01012345678" and "02-123-4567" do not. The
    /// anchors reject any extra characters, including surrounding spaces, so the later Trim of a
    /// matching phone changes nothing.
    /// </summary>
    private static readonly Regex PhoneRegex = new(@"^01[0-9]-\d{3,4}-\d{4}$");

    public InquiryService(
        IInquiryRepository repository,
        IInquiryNotificationService notificationService,
        IMemoryCache memoryCache)
    {
        _repository = repository;
        _notificationService = notificationService;
        _memoryCache = memoryCache;
    }

    /// <summary>
    /// The checks run in the order name, phone, message. serviceType is not validated: only null is
    /// replaced by the fallback value, and any other text is stored untrimmed.
    /// </summary>
    public async Task<int> SubmitAsync(string name, string phone, string serviceType, string message, string? email = null, string? ipAddress = null, bool suppressNotification = false, CancellationToken ct = default)
    {
        if (string.IsNullOrWhiteSpace(name))
            throw new ValidationException("이름을 입력하세요.");
        if (!PhoneRegex.IsMatch(phone))
            throw new ValidationException("올바른 전화번호를 입력하세요. (예: 010-1234-5678)");
        if (string.IsNullOrWhiteSpace(message))
            throw new ValidationException("문의 내용을 입력하세요.");

        var inquiry = new Inquiry
        {
            Name = name.Trim(),
            Phone = phone.Trim(),
            Email = string.IsNullOrWhiteSpace(email) ? null : email.Trim(),
            ServiceType = serviceType ?? "기타",
            Message = message.Trim(),
            IpAddress = ipAddress,
            Status = InquiryStatusMapper.ToStorageValue(InquiryStatus.New),
            CreatedAt = DateTime.UtcNow
        };
        // The save comes before the notification so the notification can carry the new id. If the
        // notification throws, the inquiry is already stored and the cache removal below does not
        // run.
        var inquiryId = await _repository.CreateAsync(inquiry, ct);

        // suppressNotification lets a caller store an inquiry without sending an alert.
        if (!suppressNotification)
        {
            await _notificationService.NotifyCreatedAsync(
                inquiryId,
                inquiry.Name,
                inquiry.Phone,
                inquiry.ServiceType,
                inquiry.Message,
                inquiry.IpAddress,
                inquiry.CreatedAt,
                ct);
        }

        // Drops the entry under AdminDashboardService.CacheKey so a dashboard value cached before
        // this insert is not reused.
        _memoryCache.Remove(AdminDashboardService.CacheKey);
        return inquiryId;
    }

    public async Task<Inquiry?> GetByIdAsync(int id, CancellationToken ct = default)
    {
        return await _repository.GetByIdAsync(id, ct);
    }

    /// <summary>
    /// Example: page 0 becomes 1, pageSize 500 becomes 100, and status " Consulting " becomes
    /// "consulting". An unrecognized status throws instead of being ignored.
    /// </summary>
    public async Task<(IEnumerable<Inquiry> Items, int TotalCount)> GetPagedAsync(int page, int pageSize, string? status = null, CancellationToken ct = default)
    {
        return await _repository.GetPagedAsync(NormalizePage(page), NormalizePageSize(pageSize), NormalizeOptionalStatus(status), ct);
    }

    public Task<int> CountAsync(CancellationToken ct = default) => _repository.CountAsync(ct);

    public Task<int> CountThisMonthAsync(CancellationToken ct = default) => _repository.CountThisMonthAsync(ct);

    /// <summary>
    /// Unlike paging, this passes status without normalizing it, so it must already be in the
    /// stored lowercase form.
    /// </summary>
    public Task<int> CountByStatusAsync(string status, CancellationToken ct = default) => _repository.CountByStatusAsync(status, ct);

    public Task<int> CountByDateRangeAsync(DateTime startDate, DateTime endDate, CancellationToken ct = default)
        => _repository.CountByDateRangeAsync(startDate, endDate, ct);

    public Task<int> CountByStatusAndDateAsync(string status, DateTime startDate, DateTime endDate, CancellationToken ct = default)
        => _repository.CountByStatusAndDateAsync(status, startDate, endDate, ct);

    /// <summary>
    /// Unlike the other writes, this does not load the inquiry first or drop the dashboard cache.
    /// </summary>
    public async Task UpdateAdminMemoAsync(int id, string adminMemo, CancellationToken ct = default)
    {
        await _repository.UpdateAdminMemoAsync(id, adminMemo, ct);
    }

    /// <summary>
    /// An unknown id returns null before any validation runs, so an invalid dto for a missing
    /// inquiry gives null rather than an exception. Otherwise every editable field is replaced, and
    /// AdminMemo is stored as given, even when null or blank.
    /// </summary>
    public async Task<Inquiry?> UpdateAsync(int id, UpdateInquiryDto dto, CancellationToken ct = default)
    {
        var inquiry = await _repository.GetByIdAsync(id, ct);
        if (inquiry is null)
            return null;

        if (string.IsNullOrWhiteSpace(dto.Name))
            throw new ValidationException("이름을 입력하세요.");
        if (!PhoneRegex.IsMatch(dto.Phone))
            throw new ValidationException("올바른 전화번호를 입력하세요. (예: 010-1234-5678)");
        if (string.IsNullOrWhiteSpace(dto.Message))
            throw new ValidationException("문의 내용을 입력하세요.");
        if (!InquiryStatusMapper.TryParse(dto.Status, out var status))
            throw new ValidationException("지원하지 않는 문의 상태입니다.");

        inquiry.Name = dto.Name.Trim();
        inquiry.Phone = dto.Phone.Trim();
        inquiry.Email = string.IsNullOrWhiteSpace(dto.Email) ? null : dto.Email.Trim();
        // A blank service type falls back to the same catch-all value used on submit.
        inquiry.ServiceType = string.IsNullOrWhiteSpace(dto.ServiceType) ? "기타" : dto.ServiceType.Trim();
        inquiry.Message = dto.Message.Trim();
        inquiry.Status = InquiryStatusMapper.ToStorageValue(status);
        inquiry.AdminMemo = dto.AdminMemo;

        await _repository.UpdateAsync(inquiry, ct);
        _memoryCache.Remove(AdminDashboardService.CacheKey);
        return inquiry;
    }

    public async Task LinkClientAsync(int inquiryId, int clientId, CancellationToken ct = default)
    {
        await _repository.LinkClientAsync(inquiryId, clientId, ct);
    }

    /// <summary>
    /// The status is parsed before the inquiry is loaded, so an invalid status throws even for an
    /// unknown id. An unknown id with a valid status returns quietly, with no write and no
    /// notification. A notification is sent even when the new status equals the old one.
    /// </summary>
    public async Task UpdateStatusAsync(int id, string status, string? changedBy = null, CancellationToken ct = default)
    {
        if (!InquiryStatusMapper.TryParse(status, out var parsed))
        {
            throw new ValidationException("지원하지 않는 문의 상태입니다.");
        }

        var inquiry = await _repository.GetByIdAsync(id, ct);
        if (inquiry is null)
        {
            return;
        }

        // Captured before the write so the notification can report the old value.
        var previousStatus = inquiry.Status;
        var newStatus = InquiryStatusMapper.ToStorageValue(parsed);

        // Writes only the status, not the loaded entity.
        await _repository.UpdateStatusAsync(id, newStatus, ct);
        await _notificationService.NotifyStatusChangedAsync(
            id,
            inquiry.Name,
            inquiry.Phone,
            inquiry.ServiceType,
            previousStatus,
            newStatus,
            changedBy,
            ct);
        _memoryCache.Remove(AdminDashboardService.CacheKey);
    }

    public async Task DeleteAsync(int id, CancellationToken ct = default)
    {
        await _repository.DeleteAsync(id, ct);
        _memoryCache.Remove(AdminDashboardService.CacheKey);
    }

    /// <summary>
    /// Pages are 1-based: anything below 1 becomes 1.
    /// </summary>
    private static int NormalizePage(int page) => Math.Max(1, page);

    /// <summary>
    /// Limits page size to between 1 and 100, for example 0 to 1 and 250 to 100.
    /// </summary>
    private static int NormalizePageSize(int pageSize) => Math.Clamp(pageSize, 1, 100);

    /// <summary>
    /// A blank status means no filter and returns null. Any other value must parse, or it throws.
    /// The result is the canonical lowercase storage value.
    /// </summary>
    private static string? NormalizeOptionalStatus(string? status)
    {
        if (string.IsNullOrWhiteSpace(status))
        {
            return null;
        }

        if (!InquiryStatusMapper.TryParse(status, out var parsed))
        {
            throw new ValidationException("지원하지 않는 문의 상태입니다.");
        }

        return InquiryStatusMapper.ToStorageValue(parsed);
    }
}

/// <summary>
/// Carries a user-facing message and is thrown before any repository write when input is rejected.
/// </summary>
public class ValidationException : Exception
{
    public ValidationException(string message) : base(message) { }
}
