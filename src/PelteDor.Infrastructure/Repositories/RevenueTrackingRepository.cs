/*
 * Stores and queries invoice rows in revenue_tracking through Dapper, using one short-lived
 * connection per call from the base class's Conn(), disposed when the method returns. Entity
 * properties bind to the @-named SQL parameters by name. Selected snake_case columns map back to
 * properties through the underscore matching set in DbConnectionFactory's static constructor. The
 * database sets created_at and updated_at with NOW() and never takes them from the entity. No
 * method shares state or needs a call order.
 */
using Dapper;
using PelteDor.Domain.Entities;
using PelteDor.Domain.Interfaces;

namespace PelteDor.Infrastructure.Repositories;

public class RevenueTrackingRepository : BaseRepository, IRevenueTrackingRepository
{
    public RevenueTrackingRepository(IDbConnectionFactory connectionFactory)
        : base(connectionFactory) { }

    /// <summary>
    /// The generated id comes back through RETURNING id and is read as the single result value; the
    /// entity's id and timestamps are not written.
    /// </summary>
    public async Task<int> CreateAsync(RevenueTracking revenue, CancellationToken cancellationToken = default)
    {
        const string sql = @"INSERT INTO revenue_tracking (client_id, invoice_number, invoice_date, service_type, amount, payment_status, payment_date, due_date, notes, created_at, updated_at)
              VALUES (@ClientId, @InvoiceNumber, @InvoiceDate, @ServiceType, @Amount, @PaymentStatus, @PaymentDate, @DueDate, @Notes, NOW(), NOW())
              RETURNING id";

        using var conn = Conn();
        return await conn.QueryFirstAsync<int>(sql, revenue);
    }

    /// <summary>
    /// Newest invoice date first; an empty table gives an empty sequence.
    /// </summary>
    public async Task<IEnumerable<RevenueTracking>> GetAllAsync(CancellationToken cancellationToken = default)
    {
        const string sql = @"SELECT id, client_id, invoice_number, invoice_date, service_type, amount, payment_status, payment_date, due_date, notes, created_at, updated_at
              FROM revenue_tracking ORDER BY invoice_date DESC";

        using var conn = Conn();
        return await conn.QueryAsync<RevenueTracking>(sql);
    }

    /// <summary>
    /// Returns null when no row has this id.
    /// </summary>
    public async Task<RevenueTracking?> GetByIdAsync(int id, CancellationToken cancellationToken = default)
    {
        const string sql = @"SELECT id, client_id, invoice_number, invoice_date, service_type, amount, payment_status, payment_date, due_date, notes, created_at, updated_at
              FROM revenue_tracking WHERE id = @Id";

        using var conn = Conn();
        return await conn.QueryFirstOrDefaultAsync<RevenueTracking>(sql, new { Id = id });
    }

    public async Task<IEnumerable<RevenueTracking>> GetByClientIdAsync(int clientId, CancellationToken cancellationToken = default)
    {
        const string sql = @"SELECT id, client_id, invoice_number, invoice_date, service_type, amount, payment_status, payment_date, due_date, notes, created_at, updated_at
              FROM revenue_tracking WHERE client_id = @ClientId ORDER BY invoice_date DESC";

        using var conn = Conn();
        return await conn.QueryAsync<RevenueTracking>(sql, new { ClientId = clientId });
    }

    /// <summary>
    /// Matches only the exact status text 'pending', earliest due date first; PostgreSQL's
    /// ascending order puts rows with a null due_date last.
    /// </summary>
    public async Task<IEnumerable<RevenueTracking>> GetPendingPaymentsAsync(CancellationToken cancellationToken = default)
    {
        const string sql = @"SELECT id, client_id, invoice_number, invoice_date, service_type, amount, payment_status, payment_date, due_date, notes, created_at, updated_at
              FROM revenue_tracking WHERE payment_status = 'pending' ORDER BY due_date ASC";

        using var conn = Conn();
        return await conn.QueryAsync<RevenueTracking>(sql);
    }

    /// <summary>
    /// BETWEEN includes both bounds; if startDate is later than endDate, no row matches and the
    /// sequence is empty.
    /// </summary>
    public async Task<IEnumerable<RevenueTracking>> GetByDateRangeAsync(DateTime startDate, DateTime endDate, CancellationToken cancellationToken = default)
    {
        const string sql = @"SELECT id, client_id, invoice_number, invoice_date, service_type, amount, payment_status, payment_date, due_date, notes, created_at, updated_at
              FROM revenue_tracking WHERE invoice_date BETWEEN @StartDate AND @EndDate ORDER BY invoice_date DESC";

        using var conn = Conn();
        return await conn.QueryAsync<RevenueTracking>(sql, new { StartDate = startDate, EndDate = endDate });
    }

    /// <summary>
    /// Rewrites every editable column of the row matching the entity's Id, keeping client_id and
    /// created_at. An id with no row changes nothing and raises no error, because the affected-row
    /// count is discarded.
    /// </summary>
    public async Task UpdateAsync(RevenueTracking revenue, CancellationToken cancellationToken = default)
    {
        const string sql = @"UPDATE revenue_tracking SET invoice_number = @InvoiceNumber, invoice_date = @InvoiceDate,
              service_type = @ServiceType, amount = @Amount, payment_status = @PaymentStatus,
              payment_date = @PaymentDate, due_date = @DueDate, notes = @Notes, updated_at = NOW()
              WHERE id = @Id";

        using var conn = Conn();
        await conn.ExecuteAsync(sql, revenue);
    }

    /// <summary>
    /// Sets status to the literal 'paid' with the given date, whatever the current status; an
    /// unknown id is a silent no-op.
    /// </summary>
    public async Task MarkPaidAsync(int id, DateTime paymentDate, CancellationToken cancellationToken = default)
    {
        const string sql = "UPDATE revenue_tracking SET payment_status = 'paid', payment_date = @PaymentDate, updated_at = NOW() WHERE id = @Id";

        using var conn = Conn();
        await conn.ExecuteAsync(sql, new { Id = id, PaymentDate = paymentDate });
    }

    /// <summary>
    /// Sums amount over the same inclusive invoice-date window as GetByDateRangeAsync, across every
    /// payment status. COALESCE turns the NULL that SUM gives for no rows into 0: amounts 100 and
    /// 250.50 in range give 350.50, and none give 0.
    /// </summary>
    public async Task<decimal> GetTotalRevenueAsync(DateTime startDate, DateTime endDate, CancellationToken cancellationToken = default)
    {
        const string sql = "SELECT COALESCE(SUM(amount), 0) FROM revenue_tracking WHERE invoice_date BETWEEN @StartDate AND @EndDate";

        using var conn = Conn();
        return await conn.QueryFirstAsync<decimal>(sql, new { StartDate = startDate, EndDate = endDate });
    }

    /// <summary>
    /// Removes the row outright; a missing id deletes nothing and raises no error.
    /// </summary>
    public async Task DeleteAsync(int id, CancellationToken cancellationToken = default)
    {
        const string sql = "DELETE FROM revenue_tracking WHERE id = @Id";

        using var conn = Conn();
        await conn.ExecuteAsync(sql, new { Id = id });
    }
}
