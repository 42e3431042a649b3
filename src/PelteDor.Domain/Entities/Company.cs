namespace PelteDor.Domain.Entities;

/// <summary>
/// Only CompanyCode and CompanyName are required; every other detail is optional.
/// </summary>
public class Company
{
    public int Id { get; set; }
    public string CompanyCode { get; set; } = null!;
    public string CompanyName { get; set; } = null!;
    public string? ContactPerson { get; set; }
    public string? Phone { get; set; }
    public string? Email { get; set; }
    public string? Memo { get; set; }
    /// <summary>
    /// Defaults to true for new instances.
    /// </summary>
    public bool IsActive { get; set; } = true;
    public DateTime CreatedAt { get; set; }
    public DateTime UpdatedAt { get; set; }
}
