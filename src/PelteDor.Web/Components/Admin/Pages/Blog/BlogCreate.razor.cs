/*
 * Renders the admin page for writing a new blog post in the browser through WebAssembly, with no
 * server prerendering, by wrapping a BlogForm in the shared CRUD page shell. Categories are
 * fetched once during initialization and passed to the form. The single model instance given to
 * the form is what SavePost later reads to build the create request. A successful save or a cancel
 * navigates to the blog list path, while a null result or an exception keeps the user on the page
 * and shows an error snackbar.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using PelteDor.Domain.Entities;
using PelteDor.Web.Components.Admin.Services;
using PelteDor.Web.Components.Admin.Shared;

namespace PelteDor.Web.Components.Admin.Pages.Blog;

[Authorize]
[Route("/admin/blog/create")]
[BlogCreate.InteractiveWebAssemblyModeAttribute]
public class BlogCreate : ComponentBase
{
    [Inject] private ISnackbar Snackbar { get; set; } = null!;
    [Inject] private NavigationManager Navigation { get; set; } = null!;
    [Inject] private ICategoryBrowserClient CategoryClient { get; set; } = null!;
    [Inject] private IBlogBrowserClient BlogClient { get; set; } = null!;

    /// <summary>
    /// Starts empty so the first render, which runs before the category fetch completes, passes an
    /// empty list instead of null. Blazor renders again once OnInitializedAsync finishes.
    /// </summary>
    private IReadOnlyList<Category> categories = [];
    /// <summary>
    /// The same instance is passed as Model on every render, so SavePost reads whatever values it
    /// holds at submit time.
    /// </summary>
    private BlogForm.BlogFormModel model = new();

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers are fixed literals so Blazor's diff can match frames across renders.
        // Each must stay unique within this method.
        builder.OpenComponent<PageTitle>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(title =>
        {
            title.AddMarkupContent(2, "새 포스트 작성");
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(3, "\n\n");
        builder.OpenComponent<AdminCrudPageShell>(4);
        builder.AddComponentParameter(5, "Title", "새 포스트 작성");
        builder.AddComponentParameter(6, "Eyebrow", "Content");
        builder.AddComponentParameter(7, "Subtitle", "새로운 블로그 포스트를 작성합니다.");
        // Always false because nothing on this page is awaited before the form can be shown.
        builder.AddComponentParameter(8, "Loading", false);
        builder.AddComponentParameter(9, "OnCancel", EventCallback.Factory.Create(this, GoBack));
        builder.AddAttribute(10, "ChildContent", (RenderFragment)(shell =>
        {
            shell.OpenComponent<MudPaper>(11);
            shell.AddComponentParameter(12, "Class", "pa-4 mt-4");
            shell.AddComponentParameter(13, "Elevation", 1);
            shell.AddAttribute(14, "ChildContent", (RenderFragment)(paper =>
            {
                paper.OpenComponent<BlogForm>(15);
                paper.AddComponentParameter(16, "Model", model);
                paper.AddComponentParameter(17, "Categories", categories);
                paper.AddComponentParameter(18, "SubmitText", "저장");
                paper.AddComponentParameter(19, "OnSubmit", EventCallback.Factory.Create(this, SavePost));
                paper.AddComponentParameter(20, "OnCancel", EventCallback.Factory.Create(this, GoBack));
                paper.CloseComponent();
            }));
            shell.CloseComponent();
        }));
        builder.CloseComponent();
    }

    protected override async Task OnInitializedAsync()
    {
        // With prerendering off, this runs once per component instance, in the browser only.
        categories = await CategoryClient.GetAllAsync();
    }

    private void GoBack()
    {
        // The target path carries a "/peltedor" prefix that the page's own route template does
        // not, so both must change together if the base path moves.
        Navigation.NavigateTo("/peltedor/admin/blog", forceLoad: false);
    }

    private async Task SavePost()
    {
        try
        {
            var dto = new PelteDor.Application.DTOs.CreateBlogPostDto
            {
                Title = model.Title,
                Content = model.Content,
                CategoryId = model.CategoryId,
                Tags = model.Tags,
                SeoTitle = model.SeoTitle,
                SeoDescription = model.SeoDescription,
                IsPublished = model.IsPublished
            };

            // A null result counts as a failed save: the user stays on the page and the model
            // keeps its values for another attempt.
            var created = await BlogClient.CreateAsync(dto);
            if (created is null)
            {
                Snackbar.Add("포스트 저장에 실패했습니다.", Severity.Error);
                return;
            }

            Snackbar.Add("포스트가 저장되었습니다.", Severity.Success);
            Navigation.NavigateTo("/peltedor/admin/blog", forceLoad: false);
        }
        catch (PelteDor.Application.Services.ValidationException ex)
        {
            // ValidationException is caught before the general Exception so its message is shown
            // unchanged, while any other failure gets a prefix.
            Snackbar.Add(ex.Message, Severity.Error);
        }
        catch (Exception ex)
        {
            Snackbar.Add($"저장 실패: {ex.Message}", Severity.Error);
        }
    }

    private sealed class InteractiveWebAssemblyModeAttribute : RenderModeAttribute
    {
        /// <summary>
        /// prerender: false means the server sends no static markup for this page, and the
        /// component first renders once the WebAssembly runtime is running.
        /// </summary>
        public override IComponentRenderMode Mode => new InteractiveWebAssemblyRenderMode(prerender: false);
    }
}
