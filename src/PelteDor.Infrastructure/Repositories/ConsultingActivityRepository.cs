/*
 * Stores consulting activities and their follow-up dates in consulting_activities using Dapper,
 * with a new connection opened and disposed in each method. The consultant is kept in the
 * assigned_consultant column but bound and read as AssignedConsultantId, so every SELECT renames
 * the column on the way out. The reads differ only in filter and order: by id, by client, by
 * consultant from a date, or by follow-ups that are due.
 */
using Dapper;
using PelteDor.Domain.Entities;
using PelteDor.Domain.Interfaces;

namespace PelteDor.Infrastructure.Repositories;

public class ConsultingActivityRepository : BaseRepository, IConsultingActivityRepository
{
    public ConsultingActivityRepository(IDbConnectionFactory connectionFactory) : base(connectionFactory) { }

    public async Task<int> CreateAsync(ConsultingActivity activity, CancellationToken cancellationToken = default)
    {
        using var conn = Conn();
        // The AssignedConsultantId property is written into the assigned_consultant column; both
        // timestamps come from NOW() and the new id is returned.
        var sql = @"INSERT INTO consulting_activities (client_id, activity_type, activity_date, activity_time, assigned_consultant, description, outcome, next_followup_date, notes, created_at, updated_at)
              VALUES (@ClientId, @ActivityType, @ActivityDate, @ActivityTime, @AssignedConsultantId, @Description, @Outcome, @NextFollowupDate, @Notes, NOW(), NOW())
              RETURNING id";
        return await conn.QueryFirstAsync<int>(sql, activity);
    }

    public async Task<IEnumerable<ConsultingActivity>> GetAllAsync(CancellationToken cancellationToken = default)
    {
        using var conn = Conn();
        // The alias gives the column the name the property uses on writes, so the value read back
        // lines up with AssignedConsultantId. Each SELECT here repeats it, so a change to the
        // column list must keep it.
        var sql = @"SELECT id, client_id, activity_type, activity_date, activity_time, assigned_consultant AS assigned_consultant_id, description, outcome, next_followup_date, notes, created_at, updated_at
              FROM consulting_activities ORDER BY activity_date DESC";
        return await conn.QueryAsync<ConsultingActivity>(sql);
    }

    public async Task<ConsultingActivity?> GetByIdAsync(int id, CancellationToken cancellationToken = default)
    {
        using var conn = Conn();
        var sql = @"SELECT id, client_id, activity_type, activity_date, activity_time, assigned_consultant AS assigned_consultant_id, description, outcome, next_followup_date, notes, created_at, updated_at
              FROM consulting_activities WHERE id = @Id";
        // Returns null when no activity has this id.
        return await conn.QueryFirstOrDefaultAsync<ConsultingActivity>(sql, new { Id = id });
    }

    public async Task<IEnumerable<ConsultingActivity>> GetByClientIdAsync(int clientId, CancellationToken cancellationToken = default)
    {
        using var conn = Conn();
        var sql = @"SELECT id, client_id, activity_type, activity_date, activity_time, assigned_consultant AS assigned_consultant_id, description, outcome, next_followup_date, notes, created_at, updated_at
              FROM consulting_activities WHERE client_id = @ClientId ORDER BY activity_date DESC";
        return await conn.QueryAsync<ConsultingActivity>(sql, new { ClientId = clientId });
    }

    public async Task<IEnumerable<ConsultingActivity>> GetPendingFollowupsAsync(CancellationToken cancellationToken = default)
    {
        using var conn = Conn();
        // Includes follow-ups dated today and every overdue one, earliest first; CURRENT_DATE is
        // the database's date, not the caller's.
        var sql = @"SELECT id, client_id, activity_type, activity_date, activity_time, assigned_consultant AS assigned_consultant_id, description, outcome, next_followup_date, notes, created_at, updated_at
              FROM consulting_activities WHERE next_followup_date IS NOT NULL AND next_followup_date <= CURRENT_DATE
              ORDER BY next_followup_date ASC";
        return await conn.QueryAsync<ConsultingActivity>(sql);
    }

    public async Task<IEnumerable<ConsultingActivity>> GetByConsultantAsync(int consultantId, DateTime fromDate, CancellationToken cancellationToken = default)
    {
        using var conn = Conn();
        // Rows on or after fromDate are returned, newest first, with consultantId compared against
        // the assigned_consultant column.
        var sql = @"SELECT id, client_id, activity_type, activity_date, activity_time, assigned_consultant AS assigned_consultant_id, description, outcome, next_followup_date, notes, created_at, updated_at
              FROM consulting_activities WHERE assigned_consultant = @ConsultantId AND activity_date >= @FromDate
              ORDER BY activity_date DESC";
        return await conn.QueryAsync<ConsultingActivity>(sql, new { ConsultantId = consultantId, FromDate = fromDate });
    }

    public async Task UpdateAsync(ConsultingActivity activity, CancellationToken cancellationToken = default)
    {
        using var conn = Conn();
        // client_id and created_at are not in the SET list, so an activity cannot be moved to
        // another client here. An id that matches no row updates nothing and raises no error.
        var sql = @"UPDATE consulting_activities SET activity_type = @ActivityType, activity_date = @ActivityDate,
              activity_time = @ActivityTime, assigned_consultant = @AssignedConsultantId, description = @Description,
              outcome = @Outcome, next_followup_date = @NextFollowupDate, notes = @Notes, updated_at = NOW()
              WHERE id = @Id";
        await conn.ExecuteAsync(sql, activity);
    }

    public async Task DeleteAsync(int id, CancellationToken cancellationToken = default)
    {
        using var conn = Conn();
        // Removes the row outright.
        var sql = "DELETE FROM consulting_activities WHERE id = @Id";
        await conn.ExecuteAsync(sql, new { Id = id });
    }
}
