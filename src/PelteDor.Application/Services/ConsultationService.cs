/*
 * Validates and stores consultation notes for a client; reads and deletes pass straight through to
 * the repository.
 */
using PelteDor.Domain.Entities;
using PelteDor.Domain.Interfaces;

namespace PelteDor.Application.Services;

public class ConsultationService
{
    private readonly IConsultationRepository repository;

    /// <summary>
    /// The consultation result labels, shared as a public static array that callers read directly.
    /// </summary>
    public static readonly string[] Results = ["상담 중", "계약 완료", "보류", "거절", "완료"];

    public ConsultationService(IConsultationRepository repository)
    {
        this.repository = repository;
    }

    public async Task<IEnumerable<Consultation>> GetByClientIdAsync(int clientId, CancellationToken ct = default)
        => await repository.GetByClientIdAsync(clientId, ct);

    public async Task<int> CreateAsync(Consultation consultation, CancellationToken ct = default)
    {
        // The summary is checked before the client id, so input that fails both checks reports the
        // missing summary.
        if (string.IsNullOrWhiteSpace(consultation.Summary))
            throw new ValidationException("상담 내용을 입력하세요.");

        if (consultation.ClientId <= 0)
            throw new ValidationException("고객을 선택하세요.");

        return await repository.CreateAsync(consultation, ct);
    }

    public async Task DeleteAsync(int id, CancellationToken ct = default)
        => await repository.DeleteAsync(id, ct);
}
