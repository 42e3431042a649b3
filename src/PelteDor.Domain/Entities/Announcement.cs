namespace PelteDor.Domain.Entities;

/// <summary>
/// A notice shown on the home page while active and inside its StartsAt/EndsAt window.
/// </summary>
public class Announcement
{
    public int Id { get; set; }
    public string Title { get; set; } = null!;
    public string? Content { get; set; }
    public string DisplayType { get; set; } = "banner";
    public bool IsActive { get; set; }
    public DateTime? StartsAt { get; set; }
    public DateTime? EndsAt { get; set; }
    public int SortOrder { get; set; }
    public DateTime CreatedAt { get; set; }
    public DateTime UpdatedAt { get; set; }
}
