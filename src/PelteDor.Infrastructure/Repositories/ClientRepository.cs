/*
 * Stores and queries clients in the clients table with Dapper, opening and disposing a connection
 * inside each method. Every row read selects the column list in SelectColumns, so a column added
 * to the table must be added there to reach the Client objects. The paged search sends a page
 * query and a count query in one batch and reads both results in order. Timestamps are set by the
 * database on insert and update, not taken from the Client.
 */
using Dapper;
using PelteDor.Domain.Entities;
using PelteDor.Domain.Interfaces;

namespace PelteDor.Infrastructure.Repositories;

public class ClientRepository : BaseRepository, IClientRepository
{
    /// <summary>
    /// Shared by all row SELECTs here; insert and update list their columns separately and must be
    /// kept in step with it.
    /// </summary>
    private const string SelectColumns = "id, name, company_name, phone, email, service_type, tax_type, status, source, memo, created_at, updated_at";

    public ClientRepository(IDbConnectionFactory connectionFactory) : base(connectionFactory) { }

    public async Task<(IEnumerable<Client> Items, int TotalCount)> GetPagedAsync(int page, int pageSize, string? status = null, string? search = null, CancellationToken ct = default)
    {
        using var conn = Conn();
        // Page numbers start at 1: page 3 with pageSize 20 gives offset 40, skipping the first two
        // pages.
        var offset = (page - 1) * pageSize;

        // Both statements use the same WHERE, so TotalCount is the number of matching rows across
        // all pages, not the size of this page. The ::text casts give the parameters a type so the
        // IS NULL tests work when a filter is null, and a null filter matches every row.
        var sql = $@"SELECT {SelectColumns} FROM clients
               WHERE (@Status::text IS NULL OR status = @Status)
                 AND (@Search::text IS NULL OR name ILIKE @SearchLike OR phone ILIKE @SearchLike OR company_name ILIKE @SearchLike)
               ORDER BY created_at DESC
               LIMIT @PageSize OFFSET @Offset;

               SELECT COUNT(*) FROM clients
               WHERE (@Status::text IS NULL OR status = @Status)
                 AND (@Search::text IS NULL OR name ILIKE @SearchLike OR phone ILIKE @SearchLike OR company_name ILIKE @SearchLike);";

        // A null or empty search turns the filter off; "kim" becomes "%kim%", which ILIKE matches
        // case-insensitively anywhere in name, phone or company name.
        var searchLike = string.IsNullOrEmpty(search) ? null : $"%{search}%";
        // Search is only tested for null while SearchLike does the matching, so both carry the
        // same value.
        using var reader = await conn.QueryMultipleAsync(sql, new { Status = status, Search = searchLike, SearchLike = searchLike, PageSize = pageSize, Offset = offset });
        var items = (await reader.ReadAsync<Client>()).ToList();
        // The count is read after the rows because the result sets come back in the order the
        // statements were sent.
        var totalCount = await reader.ReadFirstAsync<int>();

        return (items, totalCount);
    }

    public async Task<Client?> GetByIdAsync(int id, CancellationToken ct = default)
    {
        using var conn = Conn();
        var sql = $"SELECT {SelectColumns} FROM clients WHERE id = @Id";
        return await conn.QueryFirstOrDefaultAsync<Client>(sql, new { Id = id });
    }

    public async Task<Client?> GetByEmailAsync(string email, CancellationToken ct = default)
    {
        using var conn = Conn();
        var sql = $"SELECT {SelectColumns} FROM clients WHERE email = @Email";
        return await conn.QueryFirstOrDefaultAsync<Client>(sql, new { Email = email });
    }

    public async Task<Client?> GetByPhoneAsync(string phone, CancellationToken ct = default)
    {
        using var conn = Conn();
        var sql = $"SELECT {SelectColumns} FROM clients WHERE phone = @Phone";
        return await conn.QueryFirstOrDefaultAsync<Client>(sql, new { Phone = phone });
    }

    public async Task<int> CountByCreatedAtRangeAsync(
        DateTime startDateUtc,
        DateTime endDateUtc,
        CancellationToken ct = default)
    {
        using var conn = Conn();
        var sql = @"SELECT COUNT(*)
              FROM clients
              WHERE created_at >= @StartDateUtc
                AND created_at <= @EndDateUtc";

        // Both bounds are inclusive, so a row created exactly at endDateUtc is counted.
        return await conn.ExecuteScalarAsync<int>(sql, new
        {
            StartDateUtc = startDateUtc,
            EndDateUtc = endDateUtc
        });
    }

    public async Task<int> CreateAsync(Client client, CancellationToken ct = default)
    {
        using var conn = Conn();
        // created_at and updated_at come from NOW() on the database, so any values on the Client
        // are ignored; the new id is returned.
        var sql = @"INSERT INTO clients (name, company_name, phone, email, service_type, tax_type, status, source, memo, created_at, updated_at)
              VALUES (@Name, @CompanyName, @Phone, @Email, @ServiceType, @TaxType, @Status, @Source, @Memo, NOW(), NOW())
              RETURNING id";
        return await conn.QueryFirstAsync<int>(sql, client);
    }

    public async Task UpdateAsync(Client client, CancellationToken ct = default)
    {
        using var conn = Conn();
        // created_at is left untouched and updated_at is reset; an id that matches no row changes
        // nothing and raises no error.
        var sql = @"UPDATE clients
              SET name = @Name, company_name = @CompanyName, phone = @Phone, email = @Email,
                  service_type = @ServiceType, tax_type = @TaxType, status = @Status,
                  source = @Source, memo = @Memo, updated_at = NOW()
              WHERE id = @Id";
        await conn.ExecuteAsync(sql, client);
    }

    public async Task DeleteAsync(int id, CancellationToken ct = default)
    {
        using var conn = Conn();
        await conn.ExecuteAsync("DELETE FROM clients WHERE id = @Id", new { Id = id });
    }
}
