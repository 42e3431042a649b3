/*
 * Consultation storage limited to per-client listing, creation and deletion, with no update or
 * single-item lookup.
 */
using PelteDor.Domain.Entities;

namespace PelteDor.Domain.Interfaces;

public interface IConsultationRepository
{
    Task<IEnumerable<Consultation>> GetByClientIdAsync(int clientId, CancellationToken ct = default);
    Task<int> CreateAsync(Consultation consultation, CancellationToken ct = default);
    Task DeleteAsync(int id, CancellationToken ct = default);
}
