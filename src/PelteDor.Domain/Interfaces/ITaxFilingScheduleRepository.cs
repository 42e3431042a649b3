/*
 * Declares the asynchronous contract for storing and querying tax filing schedules, where every
 * operation takes an optional cancellation token. Callers find schedules by id, client, status or
 * due window, and change them through full updates, completion marking or deletion.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PelteDor.Domain.Entities;

namespace PelteDor.Domain.Interfaces
{
    public interface ITaxFilingScheduleRepository
    {
        Task<int> CreateAsync(TaxFilingSchedule schedule, CancellationToken cancellationToken = default);
        Task<IEnumerable<TaxFilingSchedule>> GetAllAsync(CancellationToken cancellationToken = default);
        Task<TaxFilingSchedule?> GetByIdAsync(int id, CancellationToken cancellationToken = default);
        Task<IEnumerable<TaxFilingSchedule>> GetByClientIdAsync(int clientId, CancellationToken cancellationToken = default);
        /// <summary>
        /// The look-ahead window is a day count that defaults to 30, while the profile repository
        /// takes explicit start and end dates.
        /// </summary>
        Task<IEnumerable<TaxFilingSchedule>> GetUpcomingDuesAsync(int daysAhead = 30, CancellationToken cancellationToken = default);
        Task<IEnumerable<TaxFilingSchedule>> GetByStatusAsync(string status, CancellationToken cancellationToken = default);
        Task UpdateAsync(TaxFilingSchedule schedule, CancellationToken cancellationToken = default); 
        Task MarkCompletedAsync(int id, CancellationToken cancellationToken = default);
        Task DeleteAsync(int id, CancellationToken cancellationToken = default);
    }
}
