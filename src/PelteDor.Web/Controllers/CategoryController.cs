/*
 * Serves the category list at GET api/category, returning the service's result unwrapped; unlike
 * the other controllers here, it carries no [Authorize] attribute.
 */
using Microsoft.AspNetCore.Mvc;
using PelteDor.Application.Services;

namespace PelteDor.Web.Controllers;

[ApiController]
[Route("api/[controller]")]
public class CategoryController : ControllerBase
{
    private readonly CategoryService _categoryService;

    public CategoryController(CategoryService categoryService)
    {
        _categoryService = categoryService;
    }

    /// <summary>
    /// 카테고리 공개 조회 (로그인 불필요)
    /// </summary>
    [HttpGet]
    public async Task<IActionResult> GetAll()
        => Ok(await _categoryService.GetAllAsync());
}
