namespace PelteDor.Domain.Entities;

public class Contract
{
    public int Id { get; set; }
    public int ClientId { get; set; }
    public string ContractNumber { get; set; } = null!;
    public string ServiceType { get; set; } = null!;
    public DateTime ContractDate { get; set; }
    public DateTime StartDate { get; set; }
    /// <summary>
    /// Nullable, so a contract may have no set end date.
    /// </summary>
    public DateTime? EndDate { get; set; }
    /// <summary>
    /// MonthlyFee and TotalAmount are each optional, so either may be missing.
    /// </summary>
    public decimal? MonthlyFee { get; set; }
    public decimal? TotalAmount { get; set; }
    /// <summary>
    /// Payment status and contract status are tracked separately and start as "pending" and
    /// "active".
    /// </summary>
    public string PaymentStatus { get; set; } = "pending";
    public string Status { get; set; } = "active";
    public string? Notes { get; set; }
    public DateTime CreatedAt { get; set; }
    public DateTime UpdatedAt { get; set; }
}
