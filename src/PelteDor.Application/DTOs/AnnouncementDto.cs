/*
 * Carries one announcement's editable fields; a new instance is an active banner with no start or
 * end time set.
 */
namespace PelteDor.Application.DTOs;

public class AnnouncementDto
{
    public int Id { get; set; }
    public string Title { get; set; } = string.Empty;
    public string? Content { get; set; }
    public string DisplayType { get; set; } = "banner";
    public bool IsActive { get; set; } = true;
    public DateTime? StartsAt { get; set; }
    public DateTime? EndsAt { get; set; }
    public int SortOrder { get; set; }
}
