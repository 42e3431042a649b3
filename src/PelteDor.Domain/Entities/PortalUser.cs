namespace PelteDor.Domain.Entities;

/// <summary>
/// A client's portal account: Provider is "local" with a PasswordHash, or a social provider with
/// its ProviderId.
/// </summary>
public class PortalUser
{
    public int Id { get; set; }
    public int? ClientId { get; set; }
    public string? Email { get; set; }
    public string? Name { get; set; }
    public string? Phone { get; set; }
    public string Provider { get; set; } = null!;
    public string? ProviderId { get; set; }
    public string? PasswordHash { get; set; }
    public DateTime CreatedAt { get; set; }
}
