/*
 * Manages companies with validation on the way in. Create and update require a non-blank code and
 * name and trim every text field. They store blank optional fields as null and reject a code
 * already held by a different company. Delete refuses the company whose code is DEFAULT, and
 * update and delete both report a missing company as a ValidationException. Paged reads raise the
 * page to at least 1 and clamp the size to 1–100.
 */
using PelteDor.Domain.Entities;
using PelteDor.Domain.Interfaces;

namespace PelteDor.Application.Services;

public class CompanyService
{
    private readonly ICompanyRepository repository;

    public CompanyService(ICompanyRepository repository)
    {
        this.repository = repository;
    }

    public async Task<int> CreateAsync(
        string companyCode,
        string companyName,
        string? contactPerson = null,
        string? phone = null,
        string? email = null,
        string? memo = null,
        CancellationToken ct = default)
    {
        if (string.IsNullOrWhiteSpace(companyCode))
            throw new ValidationException("회사 코드를 입력하세요.");

        if (string.IsNullOrWhiteSpace(companyName))
            throw new ValidationException("회사명을 입력하세요.");

        // The duplicate check uses the trimmed code, the same form that gets stored. Whether codes
        // differing only in letter case collide is decided by the repository's lookup.
        var existing = await repository.GetByCodeAsync(companyCode.Trim(), ct);
        if (existing is not null)
            throw new ValidationException("이미 존재하는 회사 코드입니다.");

        var company = new Company
        {
            CompanyCode = companyCode.Trim(),
            CompanyName = companyName.Trim(),
            ContactPerson = string.IsNullOrWhiteSpace(contactPerson) ? null : contactPerson.Trim(),
            Phone = string.IsNullOrWhiteSpace(phone) ? null : phone.Trim(),
            Email = string.IsNullOrWhiteSpace(email) ? null : email.Trim(),
            Memo = string.IsNullOrWhiteSpace(memo) ? null : memo.Trim(),
            IsActive = true,
            CreatedAt = DateTime.UtcNow,
            UpdatedAt = DateTime.UtcNow
        };

        return await repository.CreateAsync(company, ct);
    }

    public async Task<Company?> GetByIdAsync(int id, CancellationToken ct = default)
        => await repository.GetByIdAsync(id, ct);

    public async Task<Company?> GetByCodeAsync(string code, CancellationToken ct = default)
        => await repository.GetByCodeAsync(code, ct);

    public async Task<IEnumerable<Company>> GetAllActiveAsync(CancellationToken ct = default)
        => await repository.GetAllActiveAsync(ct);

    public async Task<(IEnumerable<Company> Items, int TotalCount)> GetPagedAsync(int page, int pageSize, CancellationToken ct = default)
    {
        var (items, totalCount) = await repository.GetPagedAsync(NormalizePage(page), NormalizePageSize(pageSize), ct);
        return (items, totalCount);
    }

    public async Task UpdateAsync(
        int id,
        string companyCode,
        string companyName,
        string? contactPerson = null,
        string? phone = null,
        string? email = null,
        string? memo = null,
        bool isActive = true,
        CancellationToken ct = default)
    {
        if (string.IsNullOrWhiteSpace(companyCode))
            throw new ValidationException("회사 코드를 입력하세요.");

        if (string.IsNullOrWhiteSpace(companyName))
            throw new ValidationException("회사명을 입력하세요.");

        var company = await repository.GetByIdAsync(id, ct);
        if (company is null)
            throw new ValidationException("회사를 찾을 수 없습니다.");

        // Ignoring a match on the same id lets a company keep its own code, while still blocking a
        // change to another company's code.
        var duplicate = await repository.GetByCodeAsync(companyCode.Trim(), ct);
        if (duplicate is not null && duplicate.Id != id)
            throw new ValidationException("이미 존재하는 회사 코드입니다.");

        company.CompanyCode = companyCode.Trim();
        company.CompanyName = companyName.Trim();
        company.ContactPerson = string.IsNullOrWhiteSpace(contactPerson) ? null : contactPerson.Trim();
        company.Phone = string.IsNullOrWhiteSpace(phone) ? null : phone.Trim();
        company.Email = string.IsNullOrWhiteSpace(email) ? null : email.Trim();
        company.Memo = string.IsNullOrWhiteSpace(memo) ? null : memo.Trim();
        // isActive defaults to true, so a caller that omits it makes the company active.
        company.IsActive = isActive;
        company.UpdatedAt = DateTime.UtcNow;

        await repository.UpdateAsync(company, ct);
    }

    public async Task DeleteAsync(int id, CancellationToken ct = default)
    {
        var company = await repository.GetByIdAsync(id, ct);
        if (company is null)
            throw new ValidationException("회사를 찾을 수 없습니다.");

        // The comparison is exact and case-sensitive, so only a stored code of exactly DEFAULT is
        // protected.
        if (company.CompanyCode == "DEFAULT")
            throw new ValidationException("기본 회사는 삭제할 수 없습니다.");

        await repository.DeleteAsync(id, ct);
    }

    private static int NormalizePage(int page) => Math.Max(1, page);

    private static int NormalizePageSize(int pageSize) => Math.Clamp(pageSize, 1, 100);
}
