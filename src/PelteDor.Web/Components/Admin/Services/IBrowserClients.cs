/*
 * Declares the contracts the admin components use to reach the server API, one interface per
 * resource, plus IApiClient, a generic form that takes endpoint strings. Resource lists come back
 * either as a plain sequence or, for paged resources, as a tuple of one page of items and the
 * overall total. Single-record reads and updates return nullable results, and resource deletes
 * report success as a bool. InquiryBrowserClient implements the inquiry contract.
 */
using PelteDor.Application.DTOs;
using PelteDor.Application.Services;
using PelteDor.Domain.Entities;

namespace PelteDor.Web.Components.Admin.Services;

/// <summary>
/// Generic caller for the /api endpoints; see ApiClient for how failures are swallowed.
/// </summary>
public interface IApiClient
{
    Task SetAuthToken(string? token);
    Task<T?> GetAsync<T>(string endpoint);
    Task<T?> PostAsync<T>(string endpoint, object data);
    Task<T?> PutAsync<T>(string endpoint, object data);
    Task DeleteAsync(string endpoint);
}

public interface IAdminDashboardClient
{
    /// <summary>
    /// Parameter defaults mirror the query defaults of AdminDashboardController's routes: 30 days
    /// for upcoming filings and 10 recent inquiries.
    /// </summary>
    Task<AdminDashboardSummary> GetSummaryAsync(CancellationToken ct = default);
    Task<IEnumerable<TaxFiling>> GetUpcomingFilingsAsync(int days = 30, CancellationToken ct = default);
    Task<IEnumerable<Inquiry>> GetRecentInquiriesAsync(int limit = 10, CancellationToken ct = default);
    /// <summary>
    /// Monthly stats come back as an untyped object, so callers must inspect its shape themselves;
    /// the shown controller forwards a null month to the service unchanged.
    /// </summary>
    Task<object> GetMonthlyStatsAsync(string? month = null, CancellationToken ct = default);
}

public interface IInquiryBrowserClient
{
    /// <summary>
    /// In InquiryBrowserClient a JSON null body yields an empty list and a total of 0, while a
    /// failed request throws.
    /// </summary>
    Task<(IEnumerable<Inquiry> Items, int Total)> GetPagedAsync(int page = 1, int pageSize = 20, CancellationToken ct = default);
    Task<Inquiry?> GetByIdAsync(int id, CancellationToken ct = default);
    /// <summary>
    /// Returns the server's confirmation text, not the created inquiry or its id.
    /// </summary>
    Task<string?> CreateAsync(SubmitInquiryDto dto, CancellationToken ct = default);
    Task<Inquiry?> UpdateAsync(int id, UpdateInquiryDto dto, CancellationToken ct = default);
    Task<bool> UpdateStatusAsync(int id, string status, CancellationToken ct = default);
    Task<bool> UpdateAdminMemoAsync(int id, string? adminMemo, CancellationToken ct = default);
    /// <summary>
    /// Yields the id of the client created from the inquiry, with 0 standing for a refused
    /// conversion; the three optional fields are sent as given, nulls included.
    /// </summary>
    Task<int> ConvertToClientAsync(int id, string? name, string? phone, string? serviceType, CancellationToken ct = default);
    Task<bool> DeleteAsync(int id, CancellationToken ct = default);
}

public interface IClientBrowserClient
{
    /// <summary>
    /// status and search match the optional status and search query parameters of
    /// ClientController.GetPaged.
    /// </summary>
    Task<(IEnumerable<Client> Items, int Total)> GetPagedAsync(int page = 1, int pageSize = 20, string? status = null, string? search = null, CancellationToken ct = default);
    Task<Client?> GetByIdAsync(int id, CancellationToken ct = default);
    Task<Client?> CreateAsync(CreateClientDto dto, CancellationToken ct = default);
    /// <summary>
    /// Updates reuse CreateClientDto, the same body type ClientController.Update binds.
    /// </summary>
    Task<Client?> UpdateAsync(int id, CreateClientDto dto, CancellationToken ct = default);
    Task<bool> DeleteAsync(int id, CancellationToken ct = default);
}

public interface ITaxFilingBrowserClient
{
    Task<IEnumerable<TaxFiling>> GetAllAsync(CancellationToken ct = default);
    Task<IEnumerable<TaxFiling>> GetUpcomingAsync(int daysAhead = 30, CancellationToken ct = default);
    Task<IEnumerable<TaxFiling>> GetByClientIdAsync(int clientId, CancellationToken ct = default);
    Task<TaxFiling?> GetByIdAsync(int id, CancellationToken ct = default);
    Task<TaxFiling?> CreateAsync(TaxFiling filing, CancellationToken ct = default);
    Task<TaxFiling?> UpdateAsync(int id, TaxFiling filing, CancellationToken ct = default);
    Task<bool> DeleteAsync(int id, CancellationToken ct = default);
}

public interface IFaqBrowserClient
{
    Task<IEnumerable<Faq>> GetAllAsync(CancellationToken ct = default);
    Task<Faq?> GetByIdAsync(int id, CancellationToken ct = default);
    Task<Faq?> CreateAsync(Faq faq, CancellationToken ct = default);
    Task<Faq?> UpdateAsync(int id, Faq faq, CancellationToken ct = default);
    Task<bool> DeleteAsync(int id, CancellationToken ct = default);
}

public interface IAnnouncementBrowserClient
{
    Task<IEnumerable<Announcement>> GetAllAsync(CancellationToken ct = default);
    Task<Announcement?> GetByIdAsync(int id, CancellationToken ct = default);
    Task<Announcement?> CreateAsync(AnnouncementDto dto, CancellationToken ct = default);
    Task<Announcement?> UpdateAsync(int id, AnnouncementDto dto, CancellationToken ct = default);
    Task<bool> DeleteAsync(int id, CancellationToken ct = default);
}

public interface IBlogBrowserClient
{
    Task<(IEnumerable<BlogPostResponseDto> Items, int Total)> GetAdminPagedAsync(int page = 1, int pageSize = 20, CancellationToken ct = default);
    Task<(IEnumerable<BlogPostResponseDto> Items, int Total)> GetArchivedPagedAsync(int page = 1, int pageSize = 20, CancellationToken ct = default);
    Task<BlogPostResponseDto?> GetByIdAsync(int id, CancellationToken ct = default);
    Task<BlogPostResponseDto?> CreateAsync(CreateBlogPostDto dto, CancellationToken ct = default);
    Task<BlogPostResponseDto?> UpdateAsync(int id, CreateBlogPostDto dto, CancellationToken ct = default);
    Task<bool> DeleteAsync(int id, CancellationToken ct = default);
    Task<bool> RestoreAsync(int id, CancellationToken ct = default);
    /// <summary>
    /// Takes the full post DTO alongside the id, not a bare flag.
    /// </summary>
    Task<bool> TogglePublishAsync(int id, CreateBlogPostDto dto, CancellationToken ct = default);
}

public interface ICategoryBrowserClient
{
    Task<IReadOnlyList<Category>> GetAllAsync(CancellationToken ct = default);
}
