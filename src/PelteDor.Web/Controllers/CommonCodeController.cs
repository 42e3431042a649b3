/*
 * Serves authenticated reads and writes of common codes under api/commoncode, each code addressed
 * by a group and value pair. A POST upserts and echoes the posted code back as given rather than
 * re-reading it, turning ArgumentException or ValidationException into a 400 carrying the message.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using PelteDor.Application.Services;
using PelteDor.Domain.Entities;

namespace PelteDor.Web.Controllers;

[ApiController]
[Route("api/[controller]")]
[Authorize]
public class CommonCodeController : ControllerBase
{
    private readonly CommonCodeService _commonCodeService;

    public CommonCodeController(CommonCodeService commonCodeService)
    {
        _commonCodeService = commonCodeService;
    }

    [HttpGet]
    public async Task<IActionResult> GetAllActive()
        => Ok(await _commonCodeService.GetAllActiveAsync());

    [HttpGet("groups")]
    public async Task<IActionResult> GetGroups()
        => Ok(await _commonCodeService.GetAllGroupsAsync());

    /// <summary>
    /// The literal "group" segment outranks the {group} parameter in routing, so a path like
    /// group/x always reaches this action, not Get.
    /// </summary>
    [HttpGet("group/{group}")]
    public async Task<IActionResult> GetByGroup(string group)
        => Ok(await _commonCodeService.GetByGroupAsync(group));

    [HttpGet("{group}/{value}")]
    public async Task<IActionResult> Get(string group, string value)
    {
        var code = await _commonCodeService.GetAsync(group, value);
        return code == null ? NotFound() : Ok(code);
    }

    [HttpPost]
    public async Task<IActionResult> Upsert([FromBody] CommonCode code)
    {
        try
        {
            await _commonCodeService.UpsertAsync(code);
            return Ok(code);
        }
        catch (Exception ex) when (ex is ArgumentException or ValidationException)
        {
            return BadRequest(new ProblemDetails { Title = ex.Message, Status = 400 });
        }
    }

    [HttpDelete("{group}/{value}")]
    public async Task<IActionResult> Delete(string group, string value)
    {
        await _commonCodeService.DeleteAsync(group, value);
        // Answers 204 whether or not the code existed.
        return NoContent();
    }
}
