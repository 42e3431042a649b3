/*
 * Wraps IAnnouncementRepository for announcement reads and writes. Reads and deletes pass straight
 * through to the repository. Create and update first map the DTO to a new Announcement entity,
 * trimming its text, and then hand that entity on. For creation, the repository's integer result
 * is returned unchanged.
 */
using PelteDor.Application.DTOs;
using PelteDor.Domain.Entities;
using PelteDor.Domain.Interfaces;

namespace PelteDor.Application.Services;

public class AnnouncementService
{
    private readonly IAnnouncementRepository _repository;

    public AnnouncementService(IAnnouncementRepository repository)
    {
        _repository = repository;
    }

    public Task<IEnumerable<Announcement>> GetActiveAsync(CancellationToken ct = default)
        => _repository.GetActiveAsync(ct);

    public Task<IEnumerable<Announcement>> GetAllAsync(CancellationToken ct = default)
        => _repository.GetAllAsync(ct);

    public Task<Announcement?> GetByIdAsync(int id, CancellationToken ct = default)
        => _repository.GetByIdAsync(id, ct);

    public Task<int> CreateAsync(AnnouncementDto dto, CancellationToken ct = default)
    {
        var entity = MapToEntity(dto);
        return _repository.CreateAsync(entity, ct);
    }

    public Task UpdateAsync(AnnouncementDto dto, CancellationToken ct = default)
    {
        var entity = MapToEntity(dto);
        // The entity is built entirely from the DTO, including Id, so the repository receives the
        // DTO's values for every mapped field.
        return _repository.UpdateAsync(entity, ct);
    }

    public Task DeleteAsync(int id, CancellationToken ct = default)
        => _repository.DeleteAsync(id, ct);

    /// <summary>
    /// Title must be non-null, because Trim on a null reference throws. Content that is null, empty
    /// or whitespace-only becomes null, so "  " is stored as null and " Hi " as "Hi".
    /// </summary>
    private static Announcement MapToEntity(AnnouncementDto dto) => new()
    {
        Id = dto.Id,
        Title = dto.Title.Trim(),
        Content = string.IsNullOrWhiteSpace(dto.Content) ? null : dto.Content.Trim(),
        DisplayType = dto.DisplayType,
        IsActive = dto.IsActive,
        StartsAt = dto.StartsAt,
        EndsAt = dto.EndsAt,
        SortOrder = dto.SortOrder
    };
}
