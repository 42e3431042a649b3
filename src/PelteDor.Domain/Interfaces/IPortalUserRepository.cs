/*
 * Portal user storage: lookups by id, email or external provider, plus create and update.
 */
using PelteDor.Domain.Entities;

namespace PelteDor.Domain.Interfaces;

public interface IPortalUserRepository
{
    Task<PortalUser?> GetByIdAsync(int id, CancellationToken ct = default);
    Task<PortalUser?> GetByEmailAsync(string email, CancellationToken ct = default);
    /// <summary>
    /// A user is found by the provider name together with that provider's user id.
    /// </summary>
    Task<PortalUser?> GetByProviderAsync(string provider, string providerId, CancellationToken ct = default);
    Task<int> CreateAsync(PortalUser user, CancellationToken ct = default);
    Task UpdateAsync(PortalUser user, CancellationToken ct = default);
}
