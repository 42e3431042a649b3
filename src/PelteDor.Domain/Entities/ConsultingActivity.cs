namespace PelteDor.Domain.Entities;

/// <summary>
/// One contact with a client (call, meeting, visit...) and its follow-up date.
/// </summary>
public class ConsultingActivity
{
    public int Id { get; set; }
    public int ClientId { get; set; }
    public string ActivityType { get; set; } = null!;
    public DateTime ActivityDate { get; set; }
    public TimeSpan? ActivityTime { get; set; }
    public int? AssignedConsultantId { get; set; }
    public string? Description { get; set; }
    public string? Outcome { get; set; }
    public DateTime? NextFollowupDate { get; set; }
    public string? Notes { get; set; }
    public DateTime CreatedAt { get; set; }
    public DateTime UpdatedAt { get; set; }
}
