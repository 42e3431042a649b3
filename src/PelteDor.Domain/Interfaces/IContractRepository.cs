/*
 * Contract storage with create, listings, lookup by id, per-client reads, active and expiring
 * queries, update, delete, and a recurring-revenue total.
 */
using PelteDor.Domain.Entities;

namespace PelteDor.Domain.Interfaces;

public interface IContractRepository
{
    Task<int> CreateAsync(Contract contract, CancellationToken cancellationToken = default);
    Task<IEnumerable<Contract>> GetAllAsync(CancellationToken cancellationToken = default);
    Task<Contract?> GetByIdAsync(int id, CancellationToken cancellationToken = default);
    Task<IEnumerable<Contract>> GetByClientIdAsync(int clientId, CancellationToken cancellationToken = default);
    Task<IEnumerable<Contract>> GetActiveContractsAsync(CancellationToken cancellationToken = default);
    /// <summary>
    /// The look-ahead window defaults to 30 days when callers omit it.
    /// </summary>
    Task<IEnumerable<Contract>> GetExpiringContractsAsync(int daysAhead = 30, CancellationToken cancellationToken = default);
    Task UpdateAsync(Contract contract, CancellationToken cancellationToken = default);
    Task DeleteAsync(int id, CancellationToken cancellationToken = default);
    /// <summary>
    /// Returns a single decimal aggregate instead of a list of contracts.
    /// </summary>
    Task<decimal> GetMonthlyRecurringRevenueAsync(CancellationToken cancellationToken = default);
}
