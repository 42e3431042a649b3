namespace PelteDor.Domain.Entities;

/// <summary>
/// A consultation request from the website or entered by an operator; ClientId is set once it is
/// converted to a client.
/// </summary>
public class Inquiry
{
    public int Id { get; set; }
    public string Name { get; set; } = null!;
    public string Phone { get; set; } = null!;
    public string? Email { get; set; }
    public string ServiceType { get; set; } = null!;
    public string Message { get; set; } = null!;
    public string Status { get; set; } = "new";
    public string? IpAddress { get; set; }
    public int? ClientId { get; set; }
    public string? AdminMemo { get; set; }
    public DateTime CreatedAt { get; set; }
    public DateTime? UpdatedAt { get; set; }
}
