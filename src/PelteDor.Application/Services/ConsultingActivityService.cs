/*
 * Validates and builds consulting activity records, then hands every read, write and delete to the
 * injected repository. Creation needs a positive client id and a non-blank type and description.
 * It trims those two strings and stamps CreatedAt and UpdatedAt with UTC time. An update first
 * loads the stored record, changes only its outcome and follow-up date, and writes the whole
 * record back, so an unknown id fails before any write happens.
 */
using PelteDor.Domain.Entities;
using PelteDor.Domain.Interfaces;

namespace PelteDor.Application.Services;

public class ConsultingActivityService
{
    private readonly IConsultingActivityRepository _repository;

    public ConsultingActivityService(IConsultingActivityRepository repository)
    {
        _repository = repository;
    }

    /// <summary>
    /// The checks run in the order client, type, description, so only the first failure is
    /// reported. consultantId and nextFollowupDate pass through unchecked and may stay null. The
    /// returned id is whatever the repository's CreateAsync yields.
    /// </summary>
    public async Task<int> CreateAsync(int clientId, string activityType, DateTime activityDate, string description, int? consultantId = null, DateTime? nextFollowupDate = null, CancellationToken ct = default)
    {
        if (clientId <= 0)
            throw new ValidationException("유효한 고객을 선택하세요.");
        if (string.IsNullOrWhiteSpace(activityType))
            throw new ValidationException("활동 유형을 입력하세요.");
        if (string.IsNullOrWhiteSpace(description))
            throw new ValidationException("활동 내용을 입력하세요.");

        var activity = new ConsultingActivity
        {
            ClientId = clientId,
            ActivityType = activityType.Trim(),
            ActivityDate = activityDate,
            Description = description.Trim(),
            AssignedConsultantId = consultantId,
            NextFollowupDate = nextFollowupDate,
            CreatedAt = DateTime.UtcNow,
            UpdatedAt = DateTime.UtcNow
        };

        return await _repository.CreateAsync(activity, ct);
    }

    public async Task<ConsultingActivity?> GetByIdAsync(int id, CancellationToken ct = default)
    {
        return await _repository.GetByIdAsync(id, ct);
    }

    public async Task<IEnumerable<ConsultingActivity>> GetByClientIdAsync(int clientId, CancellationToken ct = default)
    {
        return await _repository.GetByClientIdAsync(clientId, ct);
    }

    public async Task<IEnumerable<ConsultingActivity>> GetAllAsync(CancellationToken ct = default)
    {
        return await _repository.GetAllAsync(ct);
    }

    public async Task<IEnumerable<ConsultingActivity>> GetPendingFollowupsAsync(CancellationToken ct = default)
    {
        return await _repository.GetPendingFollowupsAsync(ct);
    }

    public async Task<IEnumerable<ConsultingActivity>> GetConsultantActivityAsync(int consultantId, DateTime fromDate, CancellationToken ct = default)
    {
        // The repository method has a different name; consultantId and fromDate are passed through
        // as given.
        return await _repository.GetByConsultantAsync(consultantId, fromDate, ct);
    }

    /// <summary>
    /// Changes only the outcome and follow-up date of the stored activity; the other columns keep
    /// their values. The outcome is not validated or trimmed.
    /// </summary>
    public async Task UpdateAsync(int id, string outcome, DateTime? nextFollowupDate, CancellationToken ct = default)
    {
        // An unknown id throws KeyNotFoundException here, while GetByIdAsync returns null for the
        // same case.
        var activity = await _repository.GetByIdAsync(id, ct)
            ?? throw new KeyNotFoundException($"상담 활동 ID {id}를 찾을 수 없습니다.");
        activity.Outcome = outcome;
        activity.NextFollowupDate = nextFollowupDate;
        // Only UpdatedAt is refreshed; CreatedAt keeps the value loaded from storage.
        activity.UpdatedAt = DateTime.UtcNow;
        await _repository.UpdateAsync(activity, ct);
    }

    public async Task DeleteAsync(int id, CancellationToken ct = default)
    {
        // There is no existence check first, so an unknown id gets whatever the repository does
        // with it.
        await _repository.DeleteAsync(id, ct);
    }
}
