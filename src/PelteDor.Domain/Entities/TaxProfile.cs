/*
 * Holds a client's tax background: business details, revenue range, staff count, accounting setup,
 * filing dates, audit history and a risk level.
 */
namespace PelteDor.Domain.Entities;

public class TaxProfile
{
    public int Id { get; set; }
    public int ClientId { get; set; }

    // 사업자등록번호
    public string? BusinessRegistration { get; set; }

    public string? BusinessType { get; set; }

    public DateTime? EstablishmentDate { get; set; }

    public string? AnnualRevenueRange { get; set; }

    public int? EmployeeCount { get; set; }

    public string? AccountingMethod { get; set; }

    public string? FiscalYearEnd { get; set; }
    public DateTime? LastFilingDate { get; set; }
    public DateTime? NextFilingDueDate { get; set; }
    /// <summary>
    /// As a non-nullable bool, this reads false unless set.
    /// </summary>
    public bool PreviousAuditHistory { get; set; }
    public string? SpecialNotes { get; set; }

    /// <summary>
    /// The risk level is free text defaulting to "normal", so any value outside the expected set is
    /// accepted here.
    /// </summary>
    public string TaxRiskLevel { get; set; } = "normal";

    public DateTime CreatedAt { get; set; }
    public DateTime UpdatedAt { get; set; }
}
