namespace PelteDor.Domain.Entities;

public class Faq
{
    public int Id { get; set; }
    public string Question { get; set; } = null!;
    /// <summary>
    /// Nullable, so a question may be stored without an answer.
    /// </summary>
    public string? Answer { get; set; }
    public string? Category { get; set; }
    public int SortOrder { get; set; }
    /// <summary>
    /// Defaults to true for new instances.
    /// </summary>
    public bool IsActive { get; set; } = true;
    public DateTime CreatedAt { get; set; }
    public DateTime UpdatedAt { get; set; }
}
