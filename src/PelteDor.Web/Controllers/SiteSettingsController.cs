/*
 * Reads and saves site-wide contact settings under api/SiteSettings for authenticated users
 * through SiteSettingService. Save sends the phone, email and two link fields to the service in a
 * single call, so a PUT always carries the whole set rather than one field at a time.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using PelteDor.Application.Services;

namespace PelteDor.Web.Controllers;

[ApiController]
[Route("api/[controller]")]
[Authorize]
public class SiteSettingsController : ControllerBase
{
    private readonly SiteSettingService _siteSettingService;

    public SiteSettingsController(SiteSettingService siteSettingService)
    {
        _siteSettingService = siteSettingService;
    }

    /// <summary>
    /// 모든 사이트 설정 조회
    /// </summary>
    [HttpGet]
    public async Task<IActionResult> Get()
    {
        var settings = await _siteSettingService.GetAllAsync();
        return Ok(settings);
    }

    /// <summary>
    /// 사이트 설정 일괄 저장
    /// </summary>
    [HttpPut]
    public async Task<IActionResult> Save([FromBody] SaveSiteSettingsRequest request)
    {
        // A null body is rejected with a 400 before the service is called.
        if (request == null)
            return BadRequest(new { message = "요청 본문이 비어 있습니다." });

        await _siteSettingService.SaveAsync(
            request.Phone,
            request.Email,
            request.KakaoUrl,
            request.InstagramUrl);

        return Ok(new { message = "사이트 설정이 저장되었습니다." });
    }
}

/// <summary>
/// Property defaults of string.Empty mean a field missing from the JSON body reaches the service as
/// an empty string, not null.
/// </summary>
public class SaveSiteSettingsRequest
{
    public string Phone { get; set; } = string.Empty;
    public string Email { get; set; } = string.Empty;
    public string KakaoUrl { get; set; } = string.Empty;
    public string InstagramUrl { get; set; } = string.Empty;
}
