/*
 * Admin user storage: lookup by username or id, creation, and narrow updates to the password hash
 * or last login.
 */
using PelteDor.Domain.Entities;

namespace PelteDor.Domain.Interfaces;

public interface IAdminUserRepository
{
    Task<AdminUser?> GetByUsernameAsync(string username);
    Task<AdminUser?> GetByIdAsync(int id);
    Task CreateAsync(AdminUser user);
    Task UpdatePasswordHashAsync(int id, string passwordHash);
    Task UpdateLastLoginAtAsync(int id);
}
