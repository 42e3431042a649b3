/*
 * Reads and writes admin accounts in the admin_users table with Dapper. It can look up an account
 * by username or id, insert one, replace its password hash and stamp its last login. Each method
 * opens its own connection from the injected factory and disposes it when done, so calls are
 * independent and no transaction spans them. Timestamps come from the database's NOW() rather than
 * the application clock.
 */
using Dapper;
using PelteDor.Domain.Entities;
using PelteDor.Domain.Interfaces;

namespace PelteDor.Infrastructure.Repositories;

public class AdminUserRepository : BaseRepository, IAdminUserRepository
{
    public AdminUserRepository(IDbConnectionFactory connectionFactory)
        : base(connectionFactory) { }

    /// <summary>
    /// The aliases map snake_case columns onto the entity's property names so Dapper can fill them.
    /// Returns null when no row matches, and the first row if several do.
    /// </summary>
    public async Task<AdminUser?> GetByUsernameAsync(string username)
    {
        using var conn = _connectionFactory.CreateConnection();
        return await conn.QueryFirstOrDefaultAsync<AdminUser>(
            """
            SELECT
                id,
                username,
                password_hash AS PasswordHash,
                last_login_at AS LastLoginAt,
                created_at AS CreatedAt
            FROM admin_users
            WHERE username = @username
            """,
            new { username });
    }

    public async Task<AdminUser?> GetByIdAsync(int id)
    {
        using var conn = _connectionFactory.CreateConnection();
        return await conn.QueryFirstOrDefaultAsync<AdminUser>(
            """
            SELECT
                id,
                username,
                password_hash AS PasswordHash,
                last_login_at AS LastLoginAt,
                created_at AS CreatedAt
            FROM admin_users
            WHERE id = @id
            """,
            new { id });
    }

    /// <summary>
    /// Only username, hash and created_at are written, and last_login_at is not set here. The hash
    /// is stored exactly as passed in PasswordHash.
    /// </summary>
    public async Task CreateAsync(AdminUser user)
    {
        using var conn = _connectionFactory.CreateConnection();
        await conn.ExecuteAsync(
            "INSERT INTO admin_users (username, password_hash, created_at) VALUES (@username, @passwordHash, NOW())",
            new { user.Username, user.PasswordHash });
    }

    public async Task UpdatePasswordHashAsync(int id, string passwordHash)
    {
        using var conn = _connectionFactory.CreateConnection();
        await conn.ExecuteAsync(
            "UPDATE admin_users SET password_hash = @passwordHash WHERE id = @id",
            new { id, passwordHash });
    }

    /// <summary>
    /// Stamps the login time with the database clock. An unknown id updates no row and raises no
    /// error.
    /// </summary>
    public async Task UpdateLastLoginAtAsync(int id)
    {
        using var conn = _connectionFactory.CreateConnection();
        await conn.ExecuteAsync(
            "UPDATE admin_users SET last_login_at = NOW() WHERE id = @id",
            new { id });
    }
}
