/*
 * Revenue tracking storage: create, listings, per-client and date-range reads, pending payments,
 * update, marking paid, delete, and a summed total.
 */
using PelteDor.Domain.Entities;

namespace PelteDor.Domain.Interfaces;

public interface IRevenueTrackingRepository
{
    Task<int> CreateAsync(RevenueTracking revenue, CancellationToken cancellationToken = default);
    Task<IEnumerable<RevenueTracking>> GetAllAsync(CancellationToken cancellationToken = default);
    Task<RevenueTracking?> GetByIdAsync(int id, CancellationToken cancellationToken = default);
    Task<IEnumerable<RevenueTracking>> GetByClientIdAsync(int clientId, CancellationToken cancellationToken = default);
    /// <summary>
    /// Takes no arguments, so the filter for pending entries lies in the implementation.
    /// </summary>
    Task<IEnumerable<RevenueTracking>> GetPendingPaymentsAsync(CancellationToken cancellationToken = default);
    Task<IEnumerable<RevenueTracking>> GetByDateRangeAsync(DateTime startDate, DateTime endDate, CancellationToken cancellationToken = default);
    Task UpdateAsync(RevenueTracking revenue, CancellationToken cancellationToken = default);
    /// <summary>
    /// The caller supplies the payment date, so it can differ from the current time.
    /// </summary>
    Task MarkPaidAsync(int id, DateTime paymentDate, CancellationToken cancellationToken = default);
    Task DeleteAsync(int id, CancellationToken cancellationToken = default);
    /// <summary>
    /// Returns one decimal sum for the date range instead of the individual entries.
    /// </summary>
    Task<decimal> GetTotalRevenueAsync(DateTime startDate, DateTime endDate, CancellationToken cancellationToken = default);
}
