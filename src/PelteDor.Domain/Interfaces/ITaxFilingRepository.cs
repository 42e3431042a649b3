/*
 * Tax filing storage: per-client and full listings, upcoming filings, lookup by id, and create,
 * update and delete.
 */
using PelteDor.Domain.Entities;

namespace PelteDor.Domain.Interfaces;

public interface ITaxFilingRepository
{
    Task<IEnumerable<TaxFiling>> GetByClientIdAsync(int clientId, CancellationToken ct = default);
    Task<IEnumerable<TaxFiling>> GetAllAsync(CancellationToken ct = default);
    /// <summary>
    /// daysAhead has no default here, unlike the contract expiry query, so callers must always pass
    /// a window.
    /// </summary>
    Task<IEnumerable<TaxFiling>> GetUpcomingAsync(int daysAhead, CancellationToken ct = default);
    Task<TaxFiling?> GetByIdAsync(int id, CancellationToken ct = default);
    Task<int> CreateAsync(TaxFiling filing, CancellationToken ct = default);
    Task UpdateAsync(TaxFiling filing, CancellationToken ct = default);
    Task DeleteAsync(int id, CancellationToken ct = default);
}
