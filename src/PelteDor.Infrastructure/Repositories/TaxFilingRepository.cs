/*
 * Reads and writes tax_filings rows, joining clients so every read also carries the client's name.
 * All reads share one column list, and those returning several filings order them by due date,
 * soonest first. Writes touch only tax_filings.
 */
using Dapper;
using PelteDor.Domain.Entities;
using PelteDor.Domain.Interfaces;

namespace PelteDor.Infrastructure.Repositories;

public class TaxFilingRepository : BaseRepository, ITaxFilingRepository
{
    public TaxFilingRepository(IDbConnectionFactory connectionFactory)
        : base(connectionFactory) { }

    /// <summary>
    /// Shared by every SELECT; being const, it can be inlined into the const interpolated SQL
    /// strings below, with c.name aliased client_name to map like the other snake_case columns.
    /// </summary>
    private const string SelectColumns = @"
        tf.id, tf.client_id, c.name AS client_name, tf.filing_type, tf.due_date,
        tf.status, tf.memo, tf.created_at, tf.updated_at";

    public async Task<IEnumerable<TaxFiling>> GetByClientIdAsync(int clientId, CancellationToken ct = default)
    {
        // The inner JOIN leaves out any filing whose client_id has no clients row, here and in
        // every other read.
        const string sql = $@"SELECT {SelectColumns}
               FROM tax_filings tf
               JOIN clients c ON c.id = tf.client_id
               WHERE tf.client_id = @ClientId
               ORDER BY tf.due_date ASC";

        using var conn = Conn();
        return await conn.QueryAsync<TaxFiling>(sql, new { ClientId = clientId });
    }

    public async Task<IEnumerable<TaxFiling>> GetAllAsync(CancellationToken ct = default)
    {
        const string sql = $@"SELECT {SelectColumns}
               FROM tax_filings tf
               JOIN clients c ON c.id = tf.client_id
               ORDER BY tf.due_date ASC";

        using var conn = Conn();
        return await conn.QueryAsync<TaxFiling>(sql);
    }

    /// <summary>
    /// Returns pending filings due from today through today plus daysAhead days, both ends
    /// inclusive, since date plus int adds days in PostgreSQL. With daysAhead 7, a filing due in 7
    /// days is included and one due in 8 is not. Overdue filings never appear, and a negative
    /// daysAhead returns nothing.
    /// </summary>
    public async Task<IEnumerable<TaxFiling>> GetUpcomingAsync(int daysAhead, CancellationToken ct = default)
    {
        const string sql = $@"SELECT {SelectColumns}
               FROM tax_filings tf
               JOIN clients c ON c.id = tf.client_id
               WHERE tf.status = 'pending'
                 AND tf.due_date <= CURRENT_DATE + @DaysAhead::int
                 AND tf.due_date >= CURRENT_DATE
               ORDER BY tf.due_date ASC";

        using var conn = Conn();
        return await conn.QueryAsync<TaxFiling>(sql, new { DaysAhead = daysAhead });
    }

    /// <summary>
    /// Returns null when the id is missing or its client row is gone.
    /// </summary>
    public async Task<TaxFiling?> GetByIdAsync(int id, CancellationToken ct = default)
    {
        const string sql = $@"SELECT {SelectColumns}
               FROM tax_filings tf
               JOIN clients c ON c.id = tf.client_id
               WHERE tf.id = @Id";

        using var conn = Conn();
        return await conn.QueryFirstOrDefaultAsync<TaxFiling>(sql, new { Id = id });
    }

    /// <summary>
    /// client_name is not stored; created_at and updated_at come from NOW(), and the new id from
    /// RETURNING.
    /// </summary>
    public async Task<int> CreateAsync(TaxFiling filing, CancellationToken ct = default)
    {
        const string sql = @"INSERT INTO tax_filings (client_id, filing_type, due_date, status, memo, created_at, updated_at)
              VALUES (@ClientId, @FilingType, @DueDate, @Status, @Memo, NOW(), NOW())
              RETURNING id";

        using var conn = Conn();
        return await conn.QueryFirstAsync<int>(sql, filing);
    }

    /// <summary>
    /// client_id is not changed, so a filing cannot move to another client here; an unknown id
    /// affects nothing.
    /// </summary>
    public async Task UpdateAsync(TaxFiling filing, CancellationToken ct = default)
    {
        const string sql = @"UPDATE tax_filings
              SET filing_type = @FilingType, due_date = @DueDate, status = @Status,
                  memo = @Memo, updated_at = NOW()
              WHERE id = @Id";

        using var conn = Conn();
        await conn.ExecuteAsync(sql, filing);
    }

    /// <summary>
    /// A missing id deletes nothing and raises no error.
    /// </summary>
    public async Task DeleteAsync(int id, CancellationToken ct = default)
    {
        const string sql = "DELETE FROM tax_filings WHERE id = @Id";

        using var conn = Conn();
        await conn.ExecuteAsync(sql, new { Id = id });
    }
}
