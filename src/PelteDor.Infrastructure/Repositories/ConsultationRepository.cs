/*
 * Records and lists consultations for a client in the consultations table via Dapper, opening a
 * fresh connection in each method. Rows are only inserted, read by client and deleted by id.
 */
using Dapper;
using PelteDor.Domain.Entities;
using PelteDor.Domain.Interfaces;

namespace PelteDor.Infrastructure.Repositories;

public class ConsultationRepository : BaseRepository, IConsultationRepository
{
    public ConsultationRepository(IDbConnectionFactory connectionFactory) : base(connectionFactory) { }

    public async Task<IEnumerable<Consultation>> GetByClientIdAsync(int clientId, CancellationToken ct = default)
    {
        using var conn = Conn();
        // Newest consultation date first; id DESC breaks ties between consultations on the same
        // date.
        var sql = @"SELECT id, client_id, consultation_date, service_type, summary, result, fee, created_at
              FROM consultations
              WHERE client_id = @ClientId
              ORDER BY consultation_date DESC, id DESC";
        return await conn.QueryAsync<Consultation>(sql, new { ClientId = clientId });
    }

    public async Task<int> CreateAsync(Consultation consultation, CancellationToken ct = default)
    {
        using var conn = Conn();
        // created_at is set by NOW() on the database, and the new row's id comes back through
        // RETURNING.
        var sql = @"INSERT INTO consultations (client_id, consultation_date, service_type, summary, result, fee, created_at)
              VALUES (@ClientId, @ConsultationDate, @ServiceType, @Summary, @Result, @Fee, NOW())
              RETURNING id";
        return await conn.QueryFirstAsync<int>(sql, consultation);
    }

    public async Task DeleteAsync(int id, CancellationToken ct = default)
    {
        using var conn = Conn();
        await conn.ExecuteAsync("DELETE FROM consultations WHERE id = @Id", new { Id = id });
    }
}
