/*
 * Manages portal user accounts, which are either local with a password hash or linked to an
 * external OAuth provider, through the repository. Both registration paths share one private
 * method, which checks name and email and trims them. Local users get provider "local" and no
 * provider id, and OAuth users get no password hash. Linking updates an existing account in place
 * and saves it.
 */
using PelteDor.Domain.Entities;
using PelteDor.Domain.Interfaces;

namespace PelteDor.Application.Services;

public class PortalUserService
{
    private readonly IPortalUserRepository _repository;

    public PortalUserService(IPortalUserRepository repository)
    {
        _repository = repository;
    }

    /// <summary>
    /// The email is trimmed but its case is left as is, so any case-insensitive matching is up to
    /// the repository.
    /// </summary>
    public async Task<PortalUser?> GetByEmailAsync(string email, CancellationToken ct = default)
    {
        return await _repository.GetByEmailAsync(email.Trim(), ct);
    }

    public async Task<PortalUser?> GetByProviderAsync(string provider, string providerId, CancellationToken ct = default)
    {
        return await _repository.GetByProviderAsync(provider.Trim(), providerId.Trim(), ct);
    }

    /// <summary>
    /// passwordHash is stored exactly as given; this method neither hashes it nor checks it.
    /// </summary>
    public async Task<int> RegisterLocalAsync(string name, string email, string? phone, string passwordHash, int? clientId = null, CancellationToken ct = default)
    {
        return await RegisterAsync(name, email, phone, "local", null, passwordHash, clientId, ct);
    }

    /// <summary>
    /// On this path provider and providerId are stored as passed, without the trimming that
    /// LinkOAuthAsync and the lookups apply.
    /// </summary>
    public async Task<int> RegisterOAuthAsync(string name, string email, string? phone, string provider, string providerId, int? clientId = null, CancellationToken ct = default)
    {
        return await RegisterAsync(name, email, phone, provider, providerId, null, clientId, ct);
    }

    /// <summary>
    /// Name and email are replaced only by non-blank values. The provider fields change only when
    /// the account has no password hash, so a local account that has one keeps "local" and gets no
    /// provider id, yet still has its name and email updated and saved.
    /// </summary>
    public async Task LinkOAuthAsync(PortalUser user, string provider, string providerId, string? displayName = null, string? email = null, CancellationToken ct = default)
    {
        user.Name = string.IsNullOrWhiteSpace(displayName) ? user.Name : displayName.Trim();
        user.Email = string.IsNullOrWhiteSpace(email) ? user.Email : email.Trim();
        if (string.IsNullOrWhiteSpace(user.PasswordHash))
        {
            user.Provider = provider.Trim();
            user.ProviderId = providerId.Trim();
        }
        await _repository.UpdateAsync(user, ct);
    }

    /// <summary>
    /// Overwrites any earlier client link; clientId is not checked.
    /// </summary>
    public async Task AttachClientAsync(PortalUser user, int clientId, CancellationToken ct = default)
    {
        user.ClientId = clientId;
        await _repository.UpdateAsync(user, ct);
    }

    private async Task<int> RegisterAsync(
        string name,
        string email,
        string? phone,
        string provider,
        string? providerId,
        string? passwordHash,
        int? clientId,
        CancellationToken ct)
    {
        // Only name and email are required; a blank phone is stored as null and clientId may stay
        // null.
        if (string.IsNullOrWhiteSpace(name))
            throw new ValidationException("이름을 입력하세요.");
        if (string.IsNullOrWhiteSpace(email))
            throw new ValidationException("이메일을 입력하세요.");

        var user = new PortalUser
        {
            ClientId = clientId,
            Name = name.Trim(),
            Email = email.Trim(),
            Phone = string.IsNullOrWhiteSpace(phone) ? null : phone.Trim(),
            Provider = provider,
            ProviderId = providerId,
            PasswordHash = passwordHash,
            CreatedAt = DateTime.UtcNow
        };

        return await _repository.CreateAsync(user, ct);
    }
}
