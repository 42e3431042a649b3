/*
 * Describes a scheduled tax filing for a client in a given filing year, tracking status, optional
 * assignee, completion date and notes.
 */
namespace PelteDor.Domain.Entities;

public class TaxFilingSchedule
{
    public int Id { get; set; }
    public int ClientId { get; set; }

    /// <summary>
    /// The default is an empty string, so an unset type is never null.
    /// </summary>
    public string FilingType { get; set; } = "";

    public DateTime DueDate { get; set; }
    public int FilingYear { get; set; }

    public string Status { get; set; } = "pending";

    public int? AssignedToId { get; set; }
    public DateTime? CompletedDate { get; set; }
    public string? Notes { get; set; }
    public DateTime CreatedAt { get; set; }
    public DateTime UpdatedAt { get; set; }
}
