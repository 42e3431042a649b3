/*
 * Describes one tax filing owed by a client, with a due date and a status that starts as
 * "pending".
 */
namespace PelteDor.Domain.Entities;

public class TaxFiling
{
    public int Id { get; set; }
    public int ClientId { get; set; }
    public string FilingType { get; set; } = null!;
    public DateTime DueDate { get; set; }
    public string Status { get; set; } = "pending";
    public string? Memo { get; set; }
    public DateTime CreatedAt { get; set; }
    public DateTime UpdatedAt { get; set; }

    /// <summary>
    /// This nullable name sits beside ClientId, and nothing in this class fills or checks it.
    /// </summary>
    public string? ClientName { get; set; }
}
