namespace PelteDor.Application.Services;

/// <summary>
/// Tells the business about a new inquiry and about each status change of one.
/// </summary>
public interface IInquiryNotificationService
{
    Task NotifyCreatedAsync(
        int inquiryId,
        string name,
        string phone,
        string serviceType,
        string message,
        string? ipAddress,
        DateTime createdAtUtc,
        CancellationToken ct = default);

    Task NotifyStatusChangedAsync(
        int inquiryId,
        string name,
        string phone,
        string serviceType,
        string previousStatus,
        string newStatus,
        string? changedBy = null,
        CancellationToken ct = default);
}
