/*
 * Consulting activity storage: create, full listing, lookup by id, per-client and per-consultant
 * reads, pending follow-ups, update and delete.
 */
using PelteDor.Domain.Entities;

namespace PelteDor.Domain.Interfaces;

public interface IConsultingActivityRepository
{
    Task<int> CreateAsync(ConsultingActivity activity, CancellationToken cancellationToken = default);
    Task<IEnumerable<ConsultingActivity>> GetAllAsync(CancellationToken cancellationToken = default);
    Task<ConsultingActivity?> GetByIdAsync(int id, CancellationToken cancellationToken = default);
    Task<IEnumerable<ConsultingActivity>> GetByClientIdAsync(int clientId, CancellationToken cancellationToken = default);
    /// <summary>
    /// Takes no arguments, so the rule for what counts as pending lies entirely in the
    /// implementation.
    /// </summary>
    Task<IEnumerable<ConsultingActivity>> GetPendingFollowupsAsync(CancellationToken cancellationToken = default);
    /// <summary>
    /// Filters by consultant id and a start date, with no upper bound on the date.
    /// </summary>
    Task<IEnumerable<ConsultingActivity>> GetByConsultantAsync(int consultantId, DateTime fromDate, CancellationToken cancellationToken = default);
    Task UpdateAsync(ConsultingActivity activity, CancellationToken cancellationToken = default);
    Task DeleteAsync(int id, CancellationToken cancellationToken = default);
}
