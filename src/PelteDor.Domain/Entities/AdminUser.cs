namespace PelteDor.Domain.Entities;

/// <summary>
/// An operator account of the admin screens; the password is kept only as a hash.
/// </summary>
public class AdminUser
{
    public int Id { get; set; }
    public string Username { get; set; } = null!;
    public string PasswordHash { get; set; } = null!;
    public DateTime? LastLoginAt { get; set; }
    public DateTime CreatedAt { get; set; }
}
