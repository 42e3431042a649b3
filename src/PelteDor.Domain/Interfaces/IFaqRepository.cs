/*
 * FAQ storage: a read named for active entries, a full listing, lookup by id, and create, update
 * and delete, each with an optional cancellation token.
 */
using PelteDor.Domain.Entities;

namespace PelteDor.Domain.Interfaces;

public interface IFaqRepository
{
    Task<IEnumerable<Faq>> GetActiveAsync(CancellationToken ct = default);
    Task<IEnumerable<Faq>> GetAllAsync(CancellationToken ct = default);
    Task<Faq?> GetByIdAsync(int id, CancellationToken ct = default);
    Task<int> CreateAsync(Faq faq, CancellationToken ct = default);
    Task UpdateAsync(Faq faq, CancellationToken ct = default);
    Task DeleteAsync(int id, CancellationToken ct = default);
}
