/*
 * Fields sent to create a client record; Name is the only text field that cannot be null, and
 * Status is "active" unless the sender sets another value.
 */
namespace PelteDor.Application.DTOs;

public class CreateClientDto
{
    public string Name { get; set; } = string.Empty;
    public string? CompanyName { get; set; }
    public string? Phone { get; set; }
    public string? Email { get; set; }
    public string? ServiceType { get; set; }
    public string? TaxType { get; set; }
    public string Status { get; set; } = "active";
    public string? Source { get; set; }
    public string? Memo { get; set; }
}
