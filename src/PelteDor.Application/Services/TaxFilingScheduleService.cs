/*
 * Validates and stores tax filing schedules, and passes reads, completion and deletion straight to
 * the injected repository. CreateAsync is the only method with rules of its own: it checks its
 * arguments, then builds a schedule that starts as "pending". GetPendingCountAsync later asks the
 * repository for that same status string, so the two must stay in step.
 */
using PelteDor.Domain.Entities;
using PelteDor.Domain.Interfaces;

namespace PelteDor.Application.Services;

public class TaxFilingScheduleService
{
    private readonly ITaxFilingScheduleRepository _repository;

    public TaxFilingScheduleService(ITaxFilingScheduleRepository repository)
    {
        _repository = repository;
    }

    public async Task<int> CreateAsync(int clientId, string filingType, DateTime dueDate, int filingYear, int? assignedToId = null, CancellationToken ct = default)
    {
        // The checks run in order and the first failure throws, so a bad client id is reported
        // even when the filing type is blank too.
        if (clientId <= 0)
            throw new ValidationException("유효한 고객을 선택하세요.");

        if (string.IsNullOrWhiteSpace(filingType))
            throw new ValidationException("신고 유형을 입력하세요.");

        // DateTime.Today is local midnight, so a due date earlier today still passes. With today
        // 2026-03-02, 2026-03-02 09:00 is accepted and 2026-03-01 23:59 is rejected. The time of
        // day is stored unchanged on DueDate.
        if (dueDate < DateTime.Today)
            throw new ValidationException("마감일은 오늘 이후여야 합니다.");

        var schedule = new TaxFilingSchedule
        {
            ClientId = clientId,
            FilingType = filingType.Trim(),
            DueDate = dueDate,
            FilingYear = filingYear,
            Status = "pending",
            AssignedToId = assignedToId,
            CreatedAt = DateTime.UtcNow,
            UpdatedAt = DateTime.UtcNow,
        };

        return await _repository.CreateAsync(schedule, ct);
    }

    public async Task<TaxFilingSchedule?> GetByIdAsync(int id, CancellationToken ct = default)
    {
        return await _repository.GetByIdAsync(id, ct);
    }

    public async Task<IEnumerable<TaxFilingSchedule>> GetAllAsync(CancellationToken ct = default)
    {
        return await _repository.GetAllAsync(ct);
    }

    public async Task<IEnumerable<TaxFilingSchedule>> GetByClientIdAsync(int clientId, CancellationToken ct = default)
    {
        return await _repository.GetByClientIdAsync(clientId, ct);
    }

    public async Task<IEnumerable<TaxFilingSchedule>> GetUpcomingDuesAsync(int daysAhead = 30, CancellationToken ct = default)
    {
        return await _repository.GetUpcomingDuesAsync(daysAhead, ct);
    }

    public async Task MarkCompletedAsync(int id, CancellationToken ct = default)
    {
        await _repository.MarkCompletedAsync(id, ct);
    }

    public async Task<int> GetPendingCountAsync(CancellationToken ct = default)
    {
        // Loads every pending schedule and counts them in memory.
        var pending = await _repository.GetByStatusAsync("pending", ct);
        return pending.Count();
    }

    public async Task DeleteAsync(int id, CancellationToken ct = default)
    {
        await _repository.DeleteAsync(id, ct);
    }
}
