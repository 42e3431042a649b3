/*
 * Inquiry storage: create, lookup by id, a paged listing filtered by status, several counters,
 * narrow updates to status or admin memo, full update, linking to a client, and delete. Status is
 * passed as a string, not the InquiryStatus enum.
 */
using PelteDor.Domain.Entities;

namespace PelteDor.Domain.Interfaces;

public interface IInquiryRepository
{
    Task<int> CreateAsync(Inquiry inquiry, CancellationToken cancellationToken = default);
    Task<Inquiry?> GetByIdAsync(int id, CancellationToken cancellationToken = default);
    /// <summary>
    /// Status is optional, and the tuple's TotalCount lets callers build pagers.
    /// </summary>
    Task<(IEnumerable<Inquiry> Items, int TotalCount)> GetPagedAsync(
        int page, int pageSize, string? status = null, CancellationToken cancellationToken = default);
    Task<int> CountAsync(CancellationToken cancellationToken = default);
    /// <summary>
    /// Takes no dates, so the implementation decides the month boundaries.
    /// </summary>
    Task<int> CountThisMonthAsync(CancellationToken cancellationToken = default);
    Task<int> CountByStatusAsync(string status, CancellationToken cancellationToken = default);
    Task<int> CountByDateRangeAsync(DateTime startDate, DateTime endDate, CancellationToken cancellationToken = default);
    /// <summary>
    /// Combines the status filter with a start and end date in one count.
    /// </summary>
    Task<int> CountByStatusAndDateAsync(string status, DateTime startDate, DateTime endDate, CancellationToken cancellationToken = default);
    /// <summary>
    /// Changes only the status, leaving other fields alone, unlike UpdateAsync.
    /// </summary>
    Task UpdateStatusAsync(int id, string status, CancellationToken cancellationToken = default);
    Task UpdateAdminMemoAsync(int id, string adminMemo, CancellationToken cancellationToken = default);
    Task UpdateAsync(Inquiry inquiry, CancellationToken cancellationToken = default);
    /// <summary>
    /// Connects an existing inquiry to a client using both ids.
    /// </summary>
    Task LinkClientAsync(int inquiryId, int clientId, CancellationToken cancellationToken = default);
    Task DeleteAsync(int id, CancellationToken cancellationToken = default);
}
