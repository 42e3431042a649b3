/*
 * Serves blog posts over HTTP under api/Blog and hands each request to the injected BlogService,
 * then turns its results into HTTP responses. The paged list and the lookup by slug are open to
 * anyone. The admin listings, create, update, archive and restore actions need an authenticated
 * user. A null service result becomes a 404 ProblemDetails, and a ValidationException from create
 * or update becomes a 400 carrying the exception message.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using PelteDor.Application.DTOs;
using PelteDor.Application.Services;

namespace PelteDor.Web.Controllers;

[ApiController]
[Route("api/[controller]")]
public class BlogController : ControllerBase
{
    /// <summary>
    /// The only collaborator. The controller keeps no other state between requests.
    /// </summary>
    private readonly BlogService _blogService;

    public BlogController(BlogService blogService)
    {
        _blogService = blogService;
    }

    /// <summary>
    /// The defaults are page 1 and size 12. The values go to the service without any range check
    /// here, so handling of zero or negative input rests with GetPublishedPagedAsync.
    /// </summary>
    [HttpGet]
    public async Task<IActionResult> GetPublished([FromQuery] int page = 1, [FromQuery] int pageSize = 12)
    {
        var (items, total) = await _blogService.GetPublishedPagedAsync(page, pageSize);
        // The response echoes the paging input next to the total so a client can work out the page
        // count. For example, a total of 30 at pageSize 12 gives 3 pages.
        return Ok(new { items, total, page, pageSize });
    }

    /// <summary>
    /// In attribute routing, literal segments outrank parameters, so GET api/Blog/admin reaches
    /// GetAdminPaged and not this action with slug "admin".
    /// </summary>
    [HttpGet("{slug}")]
    public async Task<IActionResult> GetBySlug(string slug)
    {
        var post = await _blogService.GetBySlugAsync(slug);
        return post == null ? NotFound(new ProblemDetails { Title = "포스트를 찾을 수 없습니다.", Status = 404 }) : Ok(post);
    }

    /// <summary>
    /// The int constraint means only numeric ids match this route.
    /// </summary>
    [HttpGet("admin/{id:int}")]
    [Authorize]
    public async Task<IActionResult> GetById(int id)
    {
        var post = await _blogService.GetByIdAsync(id);
        return post == null ? NotFound(new ProblemDetails { Title = "포스트를 찾을 수 없습니다.", Status = 404 }) : Ok(post);
    }

    [HttpGet("admin/all")]
    [Authorize]
    public async Task<IActionResult> GetAll()
    {
        var posts = await _blogService.GetAllAsync();
        return Ok(posts);
    }

    [HttpGet("admin")]
    [Authorize]
    public async Task<IActionResult> GetAdminPaged([FromQuery] int page = 1, [FromQuery] int pageSize = 20)
    {
        var (items, total) = await _blogService.GetAdminPagedAsync(page, pageSize);
        return Ok(new { items, total, page, pageSize });
    }

    [HttpGet("admin/archived")]
    [Authorize]
    public async Task<IActionResult> GetArchivedPaged([FromQuery] int page = 1, [FromQuery] int pageSize = 20)
    {
        var (items, total) = await _blogService.GetArchivedPagedAsync(page, pageSize);
        return Ok(new { items, total, page, pageSize });
    }

    [HttpPost]
    [Authorize]
    public async Task<IActionResult> Create([FromBody] CreateBlogPostDto dto)
    {
        try
        {
            var post = await _blogService.CreateAsync(dto);
            // The Location header points at the public slug route, so the URL given back is built
            // from the slug the service assigned, not from the id.
            return CreatedAtAction(nameof(GetBySlug), new { slug = post.Slug }, post);
        }
        catch (ValidationException ex)
        {
            return BadRequest(new ProblemDetails { Title = ex.Message, Status = 400 });
        }
    }

    /// <summary>
    /// Update reuses the create DTO, so the same body shape and the same ValidationException path
    /// apply to both.
    /// </summary>
    [HttpPut("{id}")]
    [Authorize]
    public async Task<IActionResult> Update(int id, [FromBody] CreateBlogPostDto dto)
    {
        try
        {
            var post = await _blogService.UpdateAsync(id, dto);
            return post == null ? NotFound(new ProblemDetails { Title = "포스트를 찾을 수 없습니다.", Status = 404 }) : Ok(post);
        }
        catch (ValidationException ex)
        {
            return BadRequest(new ProblemDetails { Title = ex.Message, Status = 400 });
        }
    }

    /// <summary>
    /// Despite the HTTP verb, this archives the post, and POST {id}/restore brings it back. The
    /// action has no not-found check and answers 204 whenever the service call completes without
    /// throwing.
    /// </summary>
    [HttpDelete("{id}")]
    [Authorize]
    public async Task<IActionResult> Delete(int id)
    {
        await _blogService.ArchiveAsync(id);
        return NoContent();
    }

    [HttpPost("{id}/restore")]
    [Authorize]
    public async Task<IActionResult> Restore(int id)
    {
        await _blogService.RestoreAsync(id);
        return NoContent();
    }
}
