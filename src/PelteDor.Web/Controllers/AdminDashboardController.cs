/*
 * Exposes the admin dashboard's read-only data under api/admin-dashboard to signed-in users; each
 * action forwards its query value to a service and wraps the result in 200 OK. Summary and monthly
 * stats come back bare, while upcoming filings and recent inquiries are wrapped in a "data"
 * property.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using PelteDor.Application.Services;

namespace PelteDor.Web.Controllers;

[ApiController]
[Route("api/admin-dashboard")]
[Authorize]
public class AdminDashboardController : ControllerBase
{
    private readonly AdminDashboardService _dashboardService;
    private readonly TaxFilingService _taxFilingService;

    public AdminDashboardController(AdminDashboardService dashboardService, TaxFilingService taxFilingService)
    {
        _dashboardService = dashboardService;
        _taxFilingService = taxFilingService;
    }

    [HttpGet("summary")]
    public async Task<IActionResult> GetSummary()
        => Ok(await _dashboardService.GetSummaryAsync());

    [HttpGet("upcoming-filings")]
    public async Task<IActionResult> GetUpcomingFilings([FromQuery] int days = 30)
        => Ok(new { data = await _taxFilingService.GetUpcomingAsync(days) });

    [HttpGet("recent-inquiries")]
    public async Task<IActionResult> GetRecentInquiries([FromQuery] int limit = 10)
        => Ok(new { data = await _dashboardService.GetRecentInquiriesAsync(limit) });

    /// <summary>
    /// A missing month query arrives as null and is handed to the service unchanged.
    /// </summary>
    [HttpGet("monthly-stats")]
    public async Task<IActionResult> GetMonthlyStats([FromQuery] string? month = null)
        => Ok(await _dashboardService.GetMonthlyStatsAsync(month));
}
