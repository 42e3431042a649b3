/*
 * Keeps tax_filing_schedules rows through Dapper, with one disposed connection per call. The
 * column assigned_to is written from AssignedToId and read back aliased as assigned_to_id, so
 * underscore matching maps it to that property. completed_date is set only by MarkCompletedAsync;
 * creating or updating a schedule never writes it.
 */
using Dapper;
using PelteDor.Domain.Entities;
using PelteDor.Domain.Interfaces;

namespace PelteDor.Infrastructure.Repositories;

public class TaxFilingScheduleRepository : BaseRepository, ITaxFilingScheduleRepository
{
    public TaxFilingScheduleRepository(IDbConnectionFactory connectionFactory)
        : base(connectionFactory) { }

    /// <summary>
    /// filing_year is written only here; UpdateAsync leaves it and client_id as first stored.
    /// </summary>
    public async Task<int> CreateAsync(TaxFilingSchedule schedule, CancellationToken cancellationToken = default)
    {
        const string sql = @"INSERT INTO tax_filing_schedules (client_id, filing_type, due_date, filing_year, status, assigned_to, notes, created_at, updated_at)
              VALUES (@ClientId, @FilingType, @DueDate, @FilingYear, @Status, @AssignedToId, @Notes, NOW(), NOW())
              RETURNING id";

        using var conn = Conn();
        return await conn.QueryFirstAsync<int>(sql, schedule);
    }

    /// <summary>
    /// Latest due date first, unlike the upcoming and status queries, which list the soonest first.
    /// </summary>
    public async Task<IEnumerable<TaxFilingSchedule>> GetAllAsync(CancellationToken cancellationToken = default)
    {
        const string sql = @"SELECT id, client_id, filing_type, due_date, filing_year, status, assigned_to AS assigned_to_id, completed_date, notes, created_at, updated_at
              FROM tax_filing_schedules ORDER BY due_date DESC";

        using var conn = Conn();
        return await conn.QueryAsync<TaxFilingSchedule>(sql);
    }

    public async Task<TaxFilingSchedule?> GetByIdAsync(int id, CancellationToken cancellationToken = default)
    {
        const string sql = @"SELECT id, client_id, filing_type, due_date, filing_year, status, assigned_to AS assigned_to_id, completed_date, notes, created_at, updated_at
              FROM tax_filing_schedules WHERE id = @Id";

        using var conn = Conn();
        return await conn.QueryFirstOrDefaultAsync<TaxFilingSchedule>(sql, new { Id = id });
    }

    public async Task<IEnumerable<TaxFilingSchedule>> GetByClientIdAsync(int clientId, CancellationToken cancellationToken = default)
    {
        const string sql = @"SELECT id, client_id, filing_type, due_date, filing_year, status, assigned_to AS assigned_to_id, completed_date, notes, created_at, updated_at
              FROM tax_filing_schedules WHERE client_id = @ClientId ORDER BY due_date DESC";

        using var conn = Conn();
        return await conn.QueryAsync<TaxFilingSchedule>(sql, new { ClientId = clientId });
    }

    /// <summary>
    /// Returns pending schedules due from today through today plus daysAhead days. CURRENT_DATE
    /// plus the interval gives a timestamp at midnight, so with the default 30 a schedule due
    /// exactly 30 days out is still included. Overdue schedules are not returned, and a negative
    /// value returns nothing.
    /// </summary>
    public async Task<IEnumerable<TaxFilingSchedule>> GetUpcomingDuesAsync(int daysAhead = 30, CancellationToken cancellationToken = default)
    {
        const string sql = @"SELECT id, client_id, filing_type, due_date, filing_year, status, assigned_to AS assigned_to_id, completed_date, notes, created_at, updated_at
              FROM tax_filing_schedules
              WHERE status = 'pending' AND due_date BETWEEN CURRENT_DATE AND CURRENT_DATE + INTERVAL '1 day' * @DaysAhead
              ORDER BY due_date ASC";

        using var conn = Conn();
        return await conn.QueryAsync<TaxFilingSchedule>(sql, new { DaysAhead = daysAhead });
    }

    /// <summary>
    /// Exact match on the status text, soonest due date first; no match gives an empty sequence.
    /// </summary>
    public async Task<IEnumerable<TaxFilingSchedule>> GetByStatusAsync(string status, CancellationToken cancellationToken = default)
    {
        const string sql = @"SELECT id, client_id, filing_type, due_date, filing_year, status, assigned_to AS assigned_to_id, completed_date, notes, created_at, updated_at
              FROM tax_filing_schedules WHERE status = @Status ORDER BY due_date";

        using var conn = Conn();
        return await conn.QueryAsync<TaxFilingSchedule>(sql, new { Status = status });
    }

    /// <summary>
    /// Only MarkCompletedAsync sets completed_date, so setting status to 'completed' here leaves
    /// completed_date as it was.
    /// </summary>
    public async Task UpdateAsync(TaxFilingSchedule schedule, CancellationToken cancellationToken = default)
    {
        const string sql = @"UPDATE tax_filing_schedules SET filing_type = @FilingType, due_date = @DueDate, status = @Status,
              assigned_to = @AssignedToId, notes = @Notes, updated_at = NOW() WHERE id = @Id";

        using var conn = Conn();
        await conn.ExecuteAsync(sql, schedule);
    }

    /// <summary>
    /// Sets status and completed_date together from the database clock, whatever the current
    /// status; calling it again overwrites the earlier completed_date.
    /// </summary>
    public async Task MarkCompletedAsync(int id, CancellationToken cancellationToken = default)
    {
        const string sql = "UPDATE tax_filing_schedules SET status = 'completed', completed_date = NOW(), updated_at = NOW() WHERE id = @Id";

        using var conn = Conn();
        await conn.ExecuteAsync(sql, new { Id = id });
    }

    /// <summary>
    /// An unknown id deletes nothing and raises no error.
    /// </summary>
    public async Task DeleteAsync(int id, CancellationToken cancellationToken = default)
    {
        const string sql = "DELETE FROM tax_filing_schedules WHERE id = @Id";

        using var conn = Conn();
        await conn.ExecuteAsync(sql, new { Id = id });
    }
}
