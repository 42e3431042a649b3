/*
 * Manages site announcements in the announcements table through Dapper. Reads include an
 * active-window query for display, a full list and a single lookup by id, alongside create, update
 * and hard delete. Every SELECT shares one column list, and every ordering puts higher sort_order
 * first. Each method opens a connection through the base class's Conn() and disposes it before
 * returning.
 */
using Dapper;
using PelteDor.Domain.Entities;
using PelteDor.Domain.Interfaces;

namespace PelteDor.Infrastructure.Repositories;

public class AnnouncementRepository : BaseRepository, IAnnouncementRepository
{
    public AnnouncementRepository(IDbConnectionFactory connectionFactory) : base(connectionFactory) { }

    /// <summary>
    /// This column list is interpolated into every SELECT, so adding a column here adds it to all
    /// reads at once. The INSERT and UPDATE column lists are written separately and must be kept in
    /// step by hand.
    /// </summary>
    private const string SelectColumns =
        "id, title, content, display_type, is_active, starts_at, ends_at, sort_order, created_at, updated_at";

    /// <summary>
    /// An announcement is visible when it is active and NOW() falls inside its window, where a null
    /// bound means open-ended and both bounds are inclusive. For example, starts_at null with
    /// ends_at yesterday is excluded, while both null is shown as long as is_active is true. Ties
    /// on sort_order go to the newest created_at.
    /// </summary>
    public async Task<IEnumerable<Announcement>> GetActiveAsync(CancellationToken cancellationToken = default)
    {
        using var conn = Conn();
        return await conn.QueryAsync<Announcement>(
            $"""
               SELECT {SelectColumns}
               FROM announcements
               WHERE is_active = TRUE
                 AND (starts_at IS NULL OR starts_at <= NOW())
                 AND (ends_at   IS NULL OR ends_at   >= NOW())
               ORDER BY sort_order DESC, created_at DESC
               """);
    }

    public async Task<IEnumerable<Announcement>> GetAllAsync(CancellationToken cancellationToken = default)
    {
        using var conn = Conn();
        return await conn.QueryAsync<Announcement>(
            $"SELECT {SelectColumns} FROM announcements ORDER BY sort_order DESC, created_at DESC");
    }

    public async Task<Announcement?> GetByIdAsync(int id, CancellationToken cancellationToken = default)
    {
        using var conn = Conn();
        return await conn.QueryFirstOrDefaultAsync<Announcement>(
            $"SELECT {SelectColumns} FROM announcements WHERE id = @Id", new { Id = id });
    }

    /// <summary>
    /// Dapper takes the parameter values from the entity's properties by name. RETURNING id yields
    /// the database-assigned key, which QueryFirstAsync returns. created_at and updated_at come
    /// from NOW(), not from the entity.
    /// </summary>
    public async Task<int> CreateAsync(Announcement announcement, CancellationToken cancellationToken = default)
    {
        using var conn = Conn();
        return await conn.QueryFirstAsync<int>(
            """
              INSERT INTO announcements
                (title, content, display_type, is_active, starts_at, ends_at, sort_order, created_at, updated_at)
              VALUES
                (@Title, @Content, @DisplayType, @IsActive, @StartsAt, @EndsAt, @SortOrder, NOW(), NOW())
              RETURNING id
              """,
            announcement);
    }

    /// <summary>
    /// Targets the row by the entity's Id, leaves created_at unchanged and resets updated_at. An
    /// unmatched Id changes nothing and raises no error.
    /// </summary>
    public async Task UpdateAsync(Announcement announcement, CancellationToken cancellationToken = default)
    {
        using var conn = Conn();
        await conn.ExecuteAsync(
            """
              UPDATE announcements
              SET title        = @Title,
                  content      = @Content,
                  display_type = @DisplayType,
                  is_active    = @IsActive,
                  starts_at    = @StartsAt,
                  ends_at      = @EndsAt,
                  sort_order   = @SortOrder,
                  updated_at   = NOW()
              WHERE id = @Id
              """,
            announcement);
    }

    /// <summary>
    /// This is a hard delete: the row is removed outright rather than archived.
    /// </summary>
    public async Task DeleteAsync(int id, CancellationToken cancellationToken = default)
    {
        using var conn = Conn();
        await conn.ExecuteAsync(
            "DELETE FROM announcements WHERE id = @Id", new { Id = id });
    }
}
