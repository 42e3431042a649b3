/*
 * Validates and trims code-table entries before they reach the repository. Upserts normalize
 * group, value and name in place on the passed object. They reject blank values, values over the
 * per-field limits, and whitespace inside the group or value. Deletes apply the same trimming and
 * limits to their keys but allow inner whitespace, so the repository receives each key in its
 * trimmed form.
 */
using PelteDor.Domain.Entities;
using PelteDor.Domain.Interfaces;

namespace PelteDor.Application.Services;

public class CommonCodeService
{
    private readonly ICommonCodeRepository commonCodeRepository;

    /// <summary>
    /// Limits are compared against the string Length after trimming, which counts UTF-16 chars.
    /// </summary>
    private const int MaxCodeGroupLength = 80;
    private const int MaxCodeValueLength = 120;
    private const int MaxCodeNameLength = 200;

    public CommonCodeService(ICommonCodeRepository commonCodeRepository)
    {
        this.commonCodeRepository = commonCodeRepository;
    }

    public async Task<IEnumerable<string>> GetAllGroupsAsync(CancellationToken ct = default)
        => await commonCodeRepository.GetAllGroupsAsync(ct);

    public async Task<IEnumerable<CommonCode>> GetByGroupAsync(string codeGroup, CancellationToken ct = default)
        => await commonCodeRepository.GetByGroupAsync(codeGroup, ct);

    public async Task<IEnumerable<CommonCode>> GetAllActiveAsync(CancellationToken ct = default)
        => await commonCodeRepository.GetAllActiveAsync(ct);

    public async Task<CommonCode?> GetAsync(string codeGroup, string codeValue, CancellationToken ct = default)
        => await commonCodeRepository.GetAsync(codeGroup, codeValue, ct);

    public async Task UpsertAsync(CommonCode code, CancellationToken ct = default)
    {
        // Normalize changes the caller's CommonCode, so after the call the caller sees the trimmed
        // values that were stored.
        Normalize(code);
        await commonCodeRepository.UpsertAsync(code, ct);
    }

    public async Task DeleteAsync(string codeGroup, string codeValue, CancellationToken ct = default)
    {
        await commonCodeRepository.DeleteAsync(
            NormalizeToken(codeGroup, nameof(codeGroup), MaxCodeGroupLength, disallowWhitespace: false),
            NormalizeToken(codeValue, nameof(codeValue), MaxCodeValueLength, disallowWhitespace: false),
            ct);
    }

    private static void Normalize(CommonCode code)
    {
        code.CodeGroup = NormalizeToken(code.CodeGroup, nameof(code.CodeGroup), MaxCodeGroupLength, disallowWhitespace: true);
        code.CodeValue = NormalizeToken(code.CodeValue, nameof(code.CodeValue), MaxCodeValueLength, disallowWhitespace: true);
        code.CodeName = NormalizeToken(code.CodeName, nameof(code.CodeName), MaxCodeNameLength, disallowWhitespace: false);
    }

    /// <summary>
    /// Null is treated as empty, so it fails the required check instead of throwing. Checks run in
    /// order: required, then length, then whitespace. For example, "  AB C " trims to "AB C",
    /// passes a limit of 80, then fails only if whitespace is disallowed. fieldName is used only in
    /// the error messages.
    /// </summary>
    private static string NormalizeToken(string value, string fieldName, int maxLength, bool disallowWhitespace = false)
    {
        var normalized = (value ?? string.Empty).Trim();
        if (string.IsNullOrWhiteSpace(normalized))
            throw new ValidationException($"{fieldName}은(는) 필수입니다.");

        if (normalized.Length > maxLength)
            throw new ValidationException($"{fieldName}은(는) 최대 {maxLength}자까지 입력할 수 있습니다.");

        if (disallowWhitespace && normalized.Any(char.IsWhiteSpace))
            throw new ValidationException($"{fieldName}에는 공백을 사용할 수 없습니다.");

        return normalized;
    }
}
