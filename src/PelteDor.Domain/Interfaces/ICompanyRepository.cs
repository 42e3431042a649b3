/*
 * Company storage with creation, lookups by id or code, a listing named for active companies, a
 * plain paged listing, and update and delete.
 */
using PelteDor.Domain.Entities;

namespace PelteDor.Domain.Interfaces;

public interface ICompanyRepository
{
    Task<int> CreateAsync(Company company, CancellationToken cancellationToken = default);
    Task<Company?> GetByIdAsync(int id, CancellationToken cancellationToken = default);
    /// <summary>
    /// Looks companies up by a string code instead of the numeric id.
    /// </summary>
    Task<Company?> GetByCodeAsync(string code, CancellationToken cancellationToken = default);
    Task<IEnumerable<Company>> GetAllActiveAsync(CancellationToken cancellationToken = default);
    /// <summary>
    /// Takes no filters, unlike the paged reads in other repositories here.
    /// </summary>
    Task<(IEnumerable<Company> Items, int TotalCount)> GetPagedAsync(int page, int pageSize, CancellationToken cancellationToken = default);
    Task UpdateAsync(Company company, CancellationToken cancellationToken = default);
    Task DeleteAsync(int id, CancellationToken cancellationToken = default);
}
