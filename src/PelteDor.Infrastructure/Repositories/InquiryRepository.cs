/*
 * Stores and queries inquiries in the inquiries table with Dapper over PostgreSQL, opening and
 * disposing one connection per method. Creation returns the database-generated id. Later calls
 * change the status, admin memo, linked client or editable fields by that id, and each stamps
 * updated_at with NOW(). The read methods supply a paged list, optionally filtered by status,
 * together with its total count. They also supply COUNT queries for the whole table, the current
 * month, a status and a date range.
 */
using Dapper;
using PelteDor.Domain.Entities;
using PelteDor.Domain.Interfaces;

namespace PelteDor.Infrastructure.Repositories;

public class InquiryRepository : BaseRepository, IInquiryRepository
{
    public InquiryRepository(IDbConnectionFactory connectionFactory)
        : base(connectionFactory) { }

    public async Task<int> CreateAsync(Inquiry inquiry, CancellationToken cancellationToken = default)
    {
        using var conn = Conn();
        const string sql = @"INSERT INTO inquiries (name, phone, email, service_type, message, status, ip_address, created_at)
              VALUES (@Name, @Phone, @Email, @ServiceType, @Message, @Status, @IpAddress, NOW())
              RETURNING id";
        // created_at comes from NOW(). The client_id, admin_memo and updated_at columns are left
        // out of the insert.
        return await conn.QueryFirstAsync<int>(sql, inquiry);
    }

    public async Task<Inquiry?> GetByIdAsync(int id, CancellationToken cancellationToken = default)
    {
        using var conn = Conn();
        const string sql = @"SELECT id, name, phone, email, service_type, message, status, ip_address,
                     client_id, admin_memo, created_at, updated_at
              FROM inquiries WHERE id = @Id";
        // The result is null when no row has the id.
        return await conn.QueryFirstOrDefaultAsync<Inquiry>(sql, new { Id = id });
    }

    public async Task<(IEnumerable<Inquiry> Items, int TotalCount)> GetPagedAsync(
        int page, int pageSize, string? status = null,
        CancellationToken cancellationToken = default)
    {
        using var conn = Conn();
        // page is 1-based. Page 1 gives offset 0, and page 3 with pageSize 20 skips 40 rows.
        var offset = (page - 1) * pageSize;

        // Two statements run in one round trip: first the page of rows with the newest created_at
        // first, then the total count of matching rows. A null status becomes NULL::text, which
        // makes the WHERE true for every row. The cast gives PostgreSQL a type for the parameter
        // in the IS NULL test. Both statements must keep the same WHERE, so that TotalCount
        // describes the same set that is being paged.
        const string sql = @"SELECT id, name, phone, email, service_type, message, status, ip_address,
                     client_id, admin_memo, created_at, updated_at
              FROM inquiries
              WHERE @Status::text IS NULL OR status = @Status
              ORDER BY created_at DESC
              LIMIT @PageSize OFFSET @Offset;

              SELECT COUNT(*) FROM inquiries
              WHERE @Status::text IS NULL OR status = @Status;";

        using var reader = await conn.QueryMultipleAsync(sql,
            new { Status = status, PageSize = pageSize, Offset = offset });
        // The result sets must be read in the order the statements appear. The rows are
        // materialised with ToList before the reader moves on to the count.
        var items = (await reader.ReadAsync<Inquiry>()).ToList();
        var totalCount = await reader.ReadFirstAsync<int>();
        return (items, totalCount);
    }

    public async Task<int> CountAsync(CancellationToken cancellationToken = default)
    {
        using var conn = Conn();
        return await conn.ExecuteScalarAsync<int>("SELECT COUNT(*) FROM inquiries");
    }

    public async Task<int> CountThisMonthAsync(CancellationToken cancellationToken = default)
    {
        using var conn = Conn();
        // The range starts at midnight on the first of the current month and runs up to the first
        // of next month, which is excluded. Both bounds come from the database clock, not from the
        // application's clock.
        const string sql = @"SELECT COUNT(*)
              FROM inquiries
              WHERE created_at >= date_trunc('month', NOW())
                AND created_at < date_trunc('month', NOW()) + INTERVAL '1 month'";
        return await conn.ExecuteScalarAsync<int>(sql);
    }

    public async Task<int> CountByStatusAsync(string status, CancellationToken cancellationToken = default)
    {
        using var conn = Conn();
        return await conn.ExecuteScalarAsync<int>(
            "SELECT COUNT(*) FROM inquiries WHERE status = @Status",
            new { Status = status });
    }

    public async Task<int> CountByDateRangeAsync(DateTime startDate, DateTime endDate, CancellationToken cancellationToken = default)
    {
        using var conn = Conn();
        // Both bounds are inclusive. An endDate at midnight therefore counts rows stamped exactly
        // at midnight but excludes later times on that same day.
        const string sql = @"SELECT COUNT(*)
              FROM inquiries
              WHERE created_at >= @StartDate AND created_at <= @EndDate";
        return await conn.ExecuteScalarAsync<int>(sql, new { StartDate = startDate, EndDate = endDate });
    }

    public async Task<int> CountByStatusAndDateAsync(string status, DateTime startDate, DateTime endDate, CancellationToken cancellationToken = default)
    {
        using var conn = Conn();
        // The date bounds work the same way as in CountByDateRangeAsync, with the rows further
        // restricted to one status.
        const string sql = @"SELECT COUNT(*)
              FROM inquiries
              WHERE status = @Status
                AND created_at >= @StartDate
                AND created_at <= @EndDate";
        return await conn.ExecuteScalarAsync<int>(sql, new { Status = status, StartDate = startDate, EndDate = endDate });
    }

    public async Task UpdateStatusAsync(int id, string status, CancellationToken cancellationToken = default)
    {
        using var conn = Conn();
        await conn.ExecuteAsync(
            "UPDATE inquiries SET status = @Status, updated_at = NOW() WHERE id = @Id",
            new { Id = id, Status = status });
    }

    public async Task UpdateAdminMemoAsync(int id, string? adminMemo, CancellationToken cancellationToken = default)
    {
        using var conn = Conn();
        await conn.ExecuteAsync(
            "UPDATE inquiries SET admin_memo = @AdminMemo, updated_at = NOW() WHERE id = @Id",
            new { Id = id, AdminMemo = adminMemo });
    }

    public async Task UpdateAsync(Inquiry inquiry, CancellationToken cancellationToken = default)
    {
        using var conn = Conn();
        // Every editable column is overwritten from the object, including status and admin_memo,
        // so null properties write NULL. The ip_address, client_id and created_at columns are left
        // untouched.
        const string sql = @"UPDATE inquiries
              SET name = @Name,
                  phone = @Phone,
                  email = @Email,
                  service_type = @ServiceType,
                  message = @Message,
                  status = @Status,
                  admin_memo = @AdminMemo,
                  updated_at = NOW()
              WHERE id = @Id";
        await conn.ExecuteAsync(sql, inquiry);
    }

    public async Task LinkClientAsync(int inquiryId, int clientId, CancellationToken cancellationToken = default)
    {
        using var conn = Conn();
        // Only client_id and updated_at change. UpdateAsync does not write client_id, so the link
        // survives later edits.
        await conn.ExecuteAsync(
            "UPDATE inquiries SET client_id = @ClientId, updated_at = NOW() WHERE id = @Id",
            new { Id = inquiryId, ClientId = clientId });
    }

    public async Task DeleteAsync(int id, CancellationToken cancellationToken = default)
    {
        using var conn = Conn();
        // A missing id makes this a no-op with no error.
        await conn.ExecuteAsync("DELETE FROM inquiries WHERE id = @Id", new { Id = id });
    }
}
