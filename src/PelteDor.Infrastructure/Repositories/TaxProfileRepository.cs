/*
 * Persists tax_profiles rows, each tied to a client by client_id, through Dapper with a fresh
 * disposed connection per call. Every read selects the same column list, which maps back to
 * TaxProfile through underscore name matching. The insert and update statements bind the profile's
 * properties by name. The lookups by id, client, risk level and next filing due date are plain
 * filters with no joins.
 */
using Dapper;
using PelteDor.Domain.Entities;
using PelteDor.Domain.Interfaces;

namespace PelteDor.Infrastructure.Repositories;

public class TaxProfileRepository : BaseRepository, ITaxProfileRepository
{
    public TaxProfileRepository(IDbConnectionFactory connectionFactory)
        : base(connectionFactory) { }

    /// <summary>
    /// All thirteen descriptive fields come from the profile; the id comes back through RETURNING,
    /// and both timestamps from NOW().
    /// </summary>
    public async Task<int> CreateAsync(TaxProfile profile, CancellationToken cancellationToken = default)
    {
        const string sql = @"INSERT INTO tax_profiles (client_id, business_registration, business_type, establishment_date,
              annual_revenue_range, employee_count, accounting_method, fiscal_year_end, last_filing_date,
              next_filing_due_date, tax_risk_level, previous_audit_history, special_notes, created_at, updated_at)
              VALUES (@ClientId, @BusinessRegistration, @BusinessType, @EstablishmentDate, @AnnualRevenueRange,
              @EmployeeCount, @AccountingMethod, @FiscalYearEnd, @LastFilingDate, @NextFilingDueDate,
              @TaxRiskLevel, @PreviousAuditHistory, @SpecialNotes, NOW(), NOW())
              RETURNING id";

        using var conn = Conn();
        return await conn.QueryFirstAsync<int>(sql, profile);
    }

    /// <summary>
    /// Returns null when no profile has this id.
    /// </summary>
    public async Task<TaxProfile?> GetByIdAsync(int id, CancellationToken cancellationToken = default)
    {
        const string sql = @"SELECT id, client_id, business_registration, business_type, establishment_date,
              annual_revenue_range, employee_count, accounting_method, fiscal_year_end, last_filing_date,
              next_filing_due_date, tax_risk_level, previous_audit_history, special_notes, created_at, updated_at
              FROM tax_profiles WHERE id = @Id";

        using var conn = Conn();
        return await conn.QueryFirstOrDefaultAsync<TaxProfile>(sql, new { Id = id });
    }

    /// <summary>
    /// Highest id first; an empty table gives an empty sequence.
    /// </summary>
    public async Task<IEnumerable<TaxProfile>> GetAllAsync(CancellationToken cancellationToken = default)
    {
        const string sql = @"SELECT id, client_id, business_registration, business_type, establishment_date,
              annual_revenue_range, employee_count, accounting_method, fiscal_year_end, last_filing_date,
              next_filing_due_date, tax_risk_level, previous_audit_history, special_notes, created_at, updated_at
              FROM tax_profiles ORDER BY id DESC";

        using var conn = Conn();
        return await conn.QueryAsync<TaxProfile>(sql);
    }

    /// <summary>
    /// QueryFirstOrDefault returns null when nothing matches, and only one row if several profiles
    /// share the client; with no ORDER BY, which row that is is not fixed.
    /// </summary>
    public async Task<TaxProfile?> GetByClientIdAsync(int clientId, CancellationToken cancellationToken = default)
    {
        const string sql = @"SELECT id, client_id, business_registration, business_type, establishment_date,
              annual_revenue_range, employee_count, accounting_method, fiscal_year_end, last_filing_date,
              next_filing_due_date, tax_risk_level, previous_audit_history, special_notes, created_at, updated_at
              FROM tax_profiles WHERE client_id = @ClientId";

        using var conn = Conn();
        return await conn.QueryFirstOrDefaultAsync<TaxProfile>(sql, new { ClientId = clientId });
    }

    /// <summary>
    /// client_id and created_at are left as stored, so a profile cannot move to another client
    /// here. An unknown id updates nothing and raises no error.
    /// </summary>
    public async Task UpdateAsync(TaxProfile profile, CancellationToken cancellationToken = default)
    {
        const string sql = @"UPDATE tax_profiles SET business_registration = @BusinessRegistration, business_type = @BusinessType,
              establishment_date = @EstablishmentDate, annual_revenue_range = @AnnualRevenueRange,
              employee_count = @EmployeeCount, accounting_method = @AccountingMethod, fiscal_year_end = @FiscalYearEnd,
              last_filing_date = @LastFilingDate, next_filing_due_date = @NextFilingDueDate,
              tax_risk_level = @TaxRiskLevel, previous_audit_history = @PreviousAuditHistory,
              special_notes = @SpecialNotes, updated_at = NOW()
              WHERE id = @Id";

        using var conn = Conn();
        await conn.ExecuteAsync(sql, profile);
    }

    /// <summary>
    /// Exact match on the tax_risk_level text, ordered by client_id; profiles with a null level
    /// never match.
    /// </summary>
    public async Task<IEnumerable<TaxProfile>> GetByRiskLevelAsync(string riskLevel, CancellationToken cancellationToken = default)
    {
        const string sql = @"SELECT id, client_id, business_registration, business_type, establishment_date,
              annual_revenue_range, employee_count, accounting_method, fiscal_year_end, last_filing_date,
              next_filing_due_date, tax_risk_level, previous_audit_history, special_notes, created_at, updated_at
              FROM tax_profiles WHERE tax_risk_level = @RiskLevel ORDER BY client_id";

        using var conn = Conn();
        return await conn.QueryAsync<TaxProfile>(sql, new { RiskLevel = riskLevel });
    }

    /// <summary>
    /// Both bounds are inclusive, and profiles with a null next_filing_due_date are left out
    /// because a comparison with NULL is never true. If startDate is after endDate, nothing
    /// matches. Unlike the schedule queries, no status is filtered, and the window comes from the
    /// caller rather than the database clock.
    /// </summary>
    public async Task<IEnumerable<TaxProfile>> GetUpcomingFilingDuesAsync(DateTime startDate, DateTime endDate, CancellationToken cancellationToken = default)
    {
        const string sql = @"SELECT id, client_id, business_registration, business_type, establishment_date,
              annual_revenue_range, employee_count, accounting_method, fiscal_year_end, last_filing_date,
              next_filing_due_date, tax_risk_level, previous_audit_history, special_notes, created_at, updated_at
              FROM tax_profiles WHERE next_filing_due_date BETWEEN @StartDate AND @EndDate
              ORDER BY next_filing_due_date";

        using var conn = Conn();
        return await conn.QueryAsync<TaxProfile>(sql, new { StartDate = startDate, EndDate = endDate });
    }

    /// <summary>
    /// Deletes by profile id, not client id; a missing id deletes nothing and raises no error.
    /// </summary>
    public async Task DeleteAsync(int id, CancellationToken cancellationToken = default)
    {
        const string sql = "DELETE FROM tax_profiles WHERE id = @Id";

        using var conn = Conn();
        await conn.ExecuteAsync(sql, new { Id = id });
    }
}
