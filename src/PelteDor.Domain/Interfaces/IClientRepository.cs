/*
 * Client storage with a filtered paged listing, lookups by id, email or phone, a count of
 * creations in a date range, and create, update and delete.
 */
using PelteDor.Domain.Entities;

namespace PelteDor.Domain.Interfaces;

public interface IClientRepository
{
    /// <summary>
    /// The status and search filters are optional strings, and the result carries the total count
    /// for paging.
    /// </summary>
    Task<(IEnumerable<Client> Items, int TotalCount)> GetPagedAsync(
        int page, int pageSize, string? status = null, string? search = null, CancellationToken ct = default);
    Task<Client?> GetByIdAsync(int id, CancellationToken ct = default);
    Task<Client?> GetByEmailAsync(string email, CancellationToken ct = default);
    Task<Client?> GetByPhoneAsync(string phone, CancellationToken ct = default);
    /// <summary>
    /// Both bounds are named as UTC, so callers convert local times before passing them.
    /// </summary>
    Task<int> CountByCreatedAtRangeAsync(DateTime startDateUtc, DateTime endDateUtc, CancellationToken ct = default);
    Task<int> CreateAsync(Client client, CancellationToken ct = default);
    Task UpdateAsync(Client client, CancellationToken ct = default);
    Task DeleteAsync(int id, CancellationToken ct = default);
}
