/*
 * Looks up and saves portal user accounts in the portal_users table through Dapper, and each
 * method uses its own connection, disposed on return. A user can be found by id, by email, or by
 * the pair of provider and provider_id. Each lookup returns the same column set, including
 * password_hash. Creation returns the generated id, and the update rewrites every column except id
 * and created_at.
 */
using Dapper;
using PelteDor.Domain.Entities;
using PelteDor.Domain.Interfaces;

namespace PelteDor.Infrastructure.Repositories;

public class PortalUserRepository : BaseRepository, IPortalUserRepository
{
    public PortalUserRepository(IDbConnectionFactory connectionFactory) : base(connectionFactory) { }

    public async Task<PortalUser?> GetByIdAsync(int id, CancellationToken ct = default)
    {
        using var conn = Conn();
        const string sql = @"SELECT id, client_id, email, name, phone, provider, provider_id, password_hash, created_at
              FROM portal_users
              WHERE id = @Id";
        return await conn.QueryFirstOrDefaultAsync<PortalUser>(sql, new { Id = id });
    }

    public async Task<PortalUser?> GetByEmailAsync(string email, CancellationToken ct = default)
    {
        using var conn = Conn();
        const string sql = @"SELECT id, client_id, email, name, phone, provider, provider_id, password_hash, created_at
              FROM portal_users
              WHERE email = @Email";
        // The comparison is plain equality with no case folding in the query. With no ORDER BY, if
        // several rows matched, whichever the database returns first is used.
        return await conn.QueryFirstOrDefaultAsync<PortalUser>(sql, new { Email = email });
    }

    public async Task<PortalUser?> GetByProviderAsync(string provider, string providerId, CancellationToken ct = default)
    {
        using var conn = Conn();
        const string sql = @"SELECT id, client_id, email, name, phone, provider, provider_id, password_hash, created_at
              FROM portal_users
              WHERE provider = @Provider AND provider_id = @ProviderId";
        // Both provider and providerId must match the same row. When none does, the result is
        // null.
        return await conn.QueryFirstOrDefaultAsync<PortalUser>(sql, new { Provider = provider, ProviderId = providerId });
    }

    public async Task<int> CreateAsync(PortalUser user, CancellationToken ct = default)
    {
        using var conn = Conn();
        const string sql = @"INSERT INTO portal_users (client_id, email, name, phone, provider, provider_id, password_hash, created_at)
              VALUES (@ClientId, @Email, @Name, @Phone, @Provider, @ProviderId, @PasswordHash, NOW())
              RETURNING id";
        // created_at is set by NOW() instead of being taken from the object, and RETURNING id
        // supplies the new key.
        return await conn.QueryFirstAsync<int>(sql, user);
    }

    public async Task UpdateAsync(PortalUser user, CancellationToken ct = default)
    {
        using var conn = Conn();
        // Every listed column takes the object's current value, so a null ClientId, Phone or
        // PasswordHash writes NULL. Unlike the other repositories, no timestamp is touched here.
        // An id with no matching row changes nothing and raises no error.
        const string sql = @"UPDATE portal_users
              SET client_id = @ClientId,
                  email = @Email,
                  name = @Name,
                  phone = @Phone,
                  provider = @Provider,
                  provider_id = @ProviderId,
                  password_hash = @PasswordHash
              WHERE id = @Id";
        await conn.ExecuteAsync(sql, user);
    }
}
