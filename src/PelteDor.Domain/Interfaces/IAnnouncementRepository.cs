/*
 * Announcement storage: one read named for active entries, a full listing, lookup by id, and
 * create, update and delete. Every method takes an optional cancellation token.
 */
using PelteDor.Domain.Entities;

namespace PelteDor.Domain.Interfaces;

public interface IAnnouncementRepository
{
    /// <summary>
    /// Both list reads share a return type, so callers choose by name alone.
    /// </summary>
    Task<IEnumerable<Announcement>> GetActiveAsync(CancellationToken cancellationToken = default);
    Task<IEnumerable<Announcement>> GetAllAsync(CancellationToken cancellationToken = default);
    Task<Announcement?> GetByIdAsync(int id, CancellationToken cancellationToken = default);
    Task<int> CreateAsync(Announcement announcement, CancellationToken cancellationToken = default);
    Task UpdateAsync(Announcement announcement, CancellationToken cancellationToken = default);
    Task DeleteAsync(int id, CancellationToken cancellationToken = default);
}
