/*
 * Common code storage, where each code is identified by a group and a value. It supports listing
 * groups, reading a group or all active codes, and deleting by the same pair.
 */
using PelteDor.Domain.Entities;

namespace PelteDor.Domain.Interfaces;

public interface ICommonCodeRepository
{
    Task<IEnumerable<string>> GetAllGroupsAsync(CancellationToken ct = default);
    Task<IEnumerable<CommonCode>> GetByGroupAsync(string codeGroup, CancellationToken ct = default);
    Task<IEnumerable<CommonCode>> GetAllActiveAsync(CancellationToken ct = default);
    Task<CommonCode?> GetAsync(string codeGroup, string codeValue, CancellationToken ct = default);
    /// <summary>
    /// One upsert call covers both inserting and updating a code.
    /// </summary>
    Task UpsertAsync(CommonCode code, CancellationToken ct = default);
    Task DeleteAsync(string codeGroup, string codeValue, CancellationToken ct = default);
}
