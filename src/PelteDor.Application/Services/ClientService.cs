/*
 * Manages client records over a repository. Lookups pass through, and paging raises the page to at
 * least 1 and clamps the page size to 1–100. Creates and updates require a non-blank name and trim
 * the free-text fields. Optional fields stay null when the DTO gives null, because the trims use
 * the null-conditional operator. CreateFromInquiryAsync builds a client from an inquiry's name,
 * phone and service type, with a fixed status and source.
 */
using PelteDor.Domain.Entities;
using PelteDor.Domain.Interfaces;

namespace PelteDor.Application.Services;

public class ClientService
{
    private readonly IClientRepository repository;

    public ClientService(IClientRepository repository)
    {
        this.repository = repository;
    }

    public async Task<(IEnumerable<Client> Items, int TotalCount)> GetPagedAsync(
        int page, int pageSize, string? status = null, string? search = null, CancellationToken ct = default)
        => await repository.GetPagedAsync(Math.Max(1, page), Math.Clamp(pageSize, 1, 100), status, search, ct);

    public async Task<Client?> GetByIdAsync(int id, CancellationToken ct = default)
        => await repository.GetByIdAsync(id, ct);

    public async Task<Client?> GetByEmailAsync(string email, CancellationToken ct = default)
        => await repository.GetByEmailAsync(email, ct);

    public async Task<Client?> GetByPhoneAsync(string phone, CancellationToken ct = default)
        => await repository.GetByPhoneAsync(phone, ct);

    public async Task<int> CountCreatedAtRangeAsync(DateTime startDateUtc, DateTime endDateUtc, CancellationToken ct = default)
        => await repository.CountByCreatedAtRangeAsync(startDateUtc, endDateUtc, ct);

    /// <summary>
    /// Returns the new client's key from the repository. ServiceType, TaxType, Status and Source
    /// are copied as given, without trimming or checks.
    /// </summary>
    public async Task<int> CreateAsync(DTOs.CreateClientDto dto, CancellationToken ct = default)
    {
        if (string.IsNullOrWhiteSpace(dto.Name))
            throw new ValidationException("고객명을 입력하세요.");

        var client = new Client
        {
            Name = dto.Name.Trim(),
            CompanyName = dto.CompanyName?.Trim(),
            Phone = dto.Phone?.Trim(),
            Email = dto.Email?.Trim(),
            ServiceType = dto.ServiceType,
            TaxType = dto.TaxType,
            Status = dto.Status,
            Source = dto.Source,
            Memo = dto.Memo?.Trim()
        };

        return await repository.CreateAsync(client, ct);
    }

    /// <summary>
    /// A missing client raises KeyNotFoundException rather than returning null. Every field is
    /// overwritten from the DTO, so a null optional field in the DTO clears the stored value.
    /// </summary>
    public async Task UpdateAsync(int id, DTOs.CreateClientDto dto, CancellationToken ct = default)
    {
        if (string.IsNullOrWhiteSpace(dto.Name))
            throw new ValidationException("고객명을 입력하세요.");

        var client = await repository.GetByIdAsync(id, ct)
            ?? throw new KeyNotFoundException($"고객 ID {id}를 찾을 수 없습니다.");

        client.Name = dto.Name.Trim();
        client.CompanyName = dto.CompanyName?.Trim();
        client.Phone = dto.Phone?.Trim();
        client.Email = dto.Email?.Trim();
        client.ServiceType = dto.ServiceType;
        client.TaxType = dto.TaxType;
        client.Status = dto.Status;
        client.Source = dto.Source;
        client.Memo = dto.Memo?.Trim();

        await repository.UpdateAsync(client, ct);
    }

    /// <summary>
    /// No name check happens here. A null name throws on Trim, and a blank name is saved as an
    /// empty string.
    /// </summary>
    public async Task<int> CreateFromInquiryAsync(string name, string? phone, string? serviceType, CancellationToken ct = default)
    {
        var client = new Client
        {
            Name = name.Trim(),
            Phone = phone?.Trim(),
            ServiceType = serviceType,
            Status = "active",
            Source = "홈페이지문의"
        };

        return await repository.CreateAsync(client, ct);
    }

    public async Task DeleteAsync(int id, CancellationToken ct = default)
        => await repository.DeleteAsync(id, ct);
}
