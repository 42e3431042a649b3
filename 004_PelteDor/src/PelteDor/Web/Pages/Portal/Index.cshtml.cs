using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc.RazorPages;
using PelteDor.Domain.Entities;

namespace PelteDor.Web.Pages.Portal;

/// <summary>
/// The signed-in client's portal home; only the PortalCookie scheme grants access.
/// </summary>
[Authorize(AuthenticationSchemes = "PortalCookie")]
public class IndexModel : PageModel
{
    /// <summary>Null while the portal account is not linked to a client record.</summary>
    public Client? ClientInfo { get; set; }
    public List<TaxFiling> Filings { get; set; } = [];
    public List<ConsultingActivity> Consultations { get; set; } = [];

    public void OnGet()
    {
    }
}
