/*
 * Declares the browser-side contracts the admin pages use for consulting activities, contracts,
 * invoices, tax filing schedules, common codes and tax profiles. Program.cs registers each as a
 * typed HttpClient with the api/ base address and the token refresh handler. Every method takes an
 * optional CancellationToken. The Create methods return the new record's id as an int, and
 * TaxProfileBrowserClient yields 0 for that id when creation fails.
 */
using PelteDor.Domain.Entities;

namespace PelteDor.Web.Components.Admin.Services.AdminClients;

public interface IConsultingActivityBrowserClient
{
    Task<List<ConsultingActivity>> GetAllAsync(CancellationToken ct = default);
    Task<List<ConsultingActivity>> GetByClientIdAsync(int clientId, CancellationToken ct = default);
    Task<List<ConsultingActivity>> GetPendingFollowupsAsync(CancellationToken ct = default);
    Task<int> CreateAsync(int clientId, string activityType, DateTime activityDate, string description, int? consultantId = null, DateTime? nextFollowupDate = null, CancellationToken ct = default);
    /// <summary>
    /// Only the outcome and the follow-up date can be changed through this interface; the type,
    /// date, consultant and description are set once at creation.
    /// </summary>
    Task UpdateAsync(int id, string? outcome = null, DateTime? nextFollowupDate = null, CancellationToken ct = default);
    Task DeleteAsync(int id, CancellationToken ct = default);
}

public interface IContractBrowserClient
{
    Task<List<Contract>> GetAllAsync(CancellationToken ct = default);
    Task<Contract?> GetByIdAsync(int id, CancellationToken ct = default);
    Task<List<Contract>> GetByClientIdAsync(int clientId, CancellationToken ct = default);
    Task<List<Contract>> GetActiveContractsAsync(CancellationToken ct = default);
    /// <summary>
    /// daysAhead is 30 when the caller omits it, the same default GetUpcomingDuesAsync uses.
    /// </summary>
    Task<List<Contract>> GetExpiringContractsAsync(int daysAhead = 30, CancellationToken ct = default);
    Task<decimal> GetMonthlyRecurringRevenueAsync(CancellationToken ct = default);
    Task<int> CreateAsync(int clientId, string contractNumber, string serviceType, DateTime startDate, decimal? monthlyFee = null, decimal? totalAmount = null, CancellationToken ct = default);
    Task DeleteAsync(int id, CancellationToken ct = default);
}

public interface IRevenueTrackingBrowserClient
{
    Task<List<RevenueTracking>> GetAllAsync(CancellationToken ct = default);
    Task<List<RevenueTracking>> GetByClientIdAsync(int clientId, CancellationToken ct = default);
    Task<List<RevenueTracking>> GetPendingPaymentsAsync(CancellationToken ct = default);
    Task<List<RevenueTracking>> GetMonthlyRevenueAsync(int year, int month, CancellationToken ct = default);
    Task<decimal> GetTotalRevenueAsync(DateTime startDate, DateTime endDate, CancellationToken ct = default);
    Task<int> CreateAsync(int clientId, string invoiceNumber, DateTime invoiceDate, decimal amount, string? serviceType = null, DateTime? dueDate = null, CancellationToken ct = default);
    /// <summary>
    /// An invoice changes only by being marked paid with a date; there is no general update here.
    /// </summary>
    Task MarkPaidAsync(int id, DateTime paymentDate, CancellationToken ct = default);
    Task DeleteAsync(int id, CancellationToken ct = default);
}

public interface ITaxFilingScheduleBrowserClient
{
    Task<List<TaxFilingSchedule>> GetAllAsync(CancellationToken ct = default);
    Task<TaxFilingSchedule?> GetByIdAsync(int id, CancellationToken ct = default);
    Task<List<TaxFilingSchedule>> GetByClientIdAsync(int clientId, CancellationToken ct = default);
    Task<List<TaxFilingSchedule>> GetUpcomingDuesAsync(int daysAhead = 30, CancellationToken ct = default);
    Task<int> CreateAsync(int clientId, string filingType, DateTime dueDate, int filingYear, int? assignedTo = null, CancellationToken ct = default);
    /// <summary>
    /// Takes no date, unlike MarkPaidAsync, so any completion time is left to the implementation.
    /// </summary>
    Task MarkCompletedAsync(int id, CancellationToken ct = default);
    Task DeleteAsync(int id, CancellationToken ct = default);
}

/// <summary>
/// Codes are addressed by group and value together, with no numeric id, and UpsertAsync and
/// DeleteAsync report success as a bool rather than returning an id.
/// </summary>
public interface ICommonCodeBrowserClient
{
    Task<List<CommonCode>> GetAllActiveAsync(CancellationToken ct = default);
    Task<List<CommonCode>> GetByGroupAsync(string group, CancellationToken ct = default);
    Task<List<string>> GetGroupsAsync(CancellationToken ct = default);
    Task<CommonCode?> GetAsync(string group, string value, CancellationToken ct = default);
    Task<bool> UpsertAsync(CommonCode code, CancellationToken ct = default);
    Task<bool> DeleteAsync(string group, string value, CancellationToken ct = default);
}

public interface ITaxProfileBrowserClient
{
    Task<List<TaxProfile>> GetAllAsync(CancellationToken ct = default);
    Task<int> CreateAsync(int clientId, string businessType, CancellationToken ct = default);
    /// <summary>
    /// taxRiskLevel defaults to "normal" while the other fields default to null, so a call that
    /// omits it sends "normal". TaxProfileBrowserClient puts every argument in the PUT body, so
    /// each omitted argument is sent as that default.
    /// </summary>
    Task UpdateAsync(int id, string? businessType = null, string? accountingMethod = null, DateTime? nextFilingDueDate = null, string taxRiskLevel = "normal", string? specialNotes = null, CancellationToken ct = default);
    Task DeleteAsync(int id, CancellationToken ct = default);
}
