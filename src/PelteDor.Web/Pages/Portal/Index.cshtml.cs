using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc.RazorPages;
using PelteDor.Application.Services;
using PelteDor.Domain.Entities;

namespace PelteDor.Web.Pages.Portal;

/// <summary>
/// The signed-in client's portal home; only the PortalCookie scheme grants access.
/// </summary>
[Authorize(AuthenticationSchemes = "PortalCookie")]
public class IndexModel(ClientService clients, TaxFilingService filings, ConsultingActivityService consultations) : PageModel
{
    /// <summary>Null while the portal account is not linked to a client record.</summary>
    public Client? ClientInfo { get; set; }
    public List<TaxFiling> Filings { get; set; } = [];
    public List<ConsultingActivity> Consultations { get; set; } = [];

    public async Task OnGetAsync(CancellationToken ct)
    {
        // The client link travels in the cookie's client_id claim (PortalAuthService.SignInAsync).
        if (!int.TryParse(User.FindFirst("client_id")?.Value, out var clientId))
            return;
        ClientInfo = await clients.GetByIdAsync(clientId, ct);
        if (ClientInfo == null)
            return;
        Filings = (await filings.GetByClientIdAsync(clientId, ct)).ToList();
        Consultations = (await consultations.GetByClientIdAsync(clientId, ct)).ToList();
    }
}
