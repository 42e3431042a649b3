/*
 * Declares the asynchronous persistence contract for tax profiles, covering creation, lookup,
 * update and deletion, plus queries by risk level and by filing dues that fall within a date
 * range.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PelteDor.Domain.Entities;

namespace PelteDor.Domain.Interfaces
{
    public interface ITaxProfileRepository
    {
        Task<int> CreateAsync(TaxProfile profile, CancellationToken cancellationToken = default);
        Task<TaxProfile?> GetByIdAsync(int id, CancellationToken cancellationToken = default);
        Task<IEnumerable<TaxProfile>> GetAllAsync(CancellationToken cancellationToken = default);
        /// <summary>
        /// Unlike the schedule lookup by client, this returns a single nullable profile, so it
        /// yields at most one profile per client, and null when there is none.
        /// </summary>
        Task<TaxProfile?> GetByClientIdAsync(int clientId, CancellationToken cancellationToken = default);
        Task UpdateAsync(TaxProfile profile, CancellationToken cancellationToken = default);
        Task DeleteAsync(int id, CancellationToken cancellationToken = default);
        Task<IEnumerable<TaxProfile>> GetByRiskLevelAsync(string riskLevel, CancellationToken cancellationToken = default);
        Task<IEnumerable<TaxProfile>> GetUpcomingFilingDuesAsync(DateTime startDate, DateTime endDate, CancellationToken cancellationToken = default);
    }
}
