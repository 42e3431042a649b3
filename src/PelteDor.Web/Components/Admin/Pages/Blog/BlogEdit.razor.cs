/*
 * Loads one blog post by its route id in the browser, copies it into a form model, and lets the
 * user save changes or delete the post. isLoading starts true so the shell shows a skeleton.
 * OnInitializedAsync fetches the post, fetches categories only when the post exists, and clears
 * isLoading whatever the outcome. When post is still null after loading, because it was not
 * returned or the fetch threw, the shell shows an error alert instead of the form. Save and delete
 * both use the loaded post's Id and return to the blog list only after the client reports success.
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
[Route("/admin/blog/{id:int}/edit")]
[BlogEdit.InteractiveWebAssemblyModeAttribute]
public class BlogEdit : ComponentBase
{
    [Parameter] public int Id { get; set; }

    [Inject] private IDialogService DialogService { get; set; } = null!;
    [Inject] private ISnackbar Snackbar { get; set; } = null!;
    [Inject] private NavigationManager Navigation { get; set; } = null!;
    [Inject] private ICategoryBrowserClient CategoryClient { get; set; } = null!;
    [Inject] private IBlogBrowserClient BlogClient { get; set; } = null!;

    private IReadOnlyList<Category> categories = [];
    /// <summary>
    /// Null while loading and after a load that returned nothing or threw. The render branch,
    /// SavePost and DeletePost all check it before using it.
    /// </summary>
    private PelteDor.Application.DTOs.BlogPostResponseDto? post;
    private BlogForm.BlogFormModel model = new();
    /// <summary>
    /// True at first so the initial render, which runs before the fetch completes, shows the
    /// skeleton rather than the not-found alert.
    /// </summary>
    private bool isLoading = true;

    /// <summary>
    /// Passed to the shell as SkeletonContent: a placeholder of 5 rows by 3 columns.
    /// </summary>
    private RenderFragment EditorSkeleton =>
        builder =>
        {
            builder.OpenComponent<AdminSkeletonRows>(0);
            builder.AddAttribute(1, "Rows", 5);
            builder.AddAttribute(2, "Columns", 3);
            builder.CloseComponent();
        };

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageTitle>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(title =>
        {
            title.AddMarkupContent(2, "포스트 수정");
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(3, "\n\n");
        builder.OpenComponent<AdminCrudPageShell>(4);
        builder.AddComponentParameter(5, "Title", "포스트 수정");
        builder.AddComponentParameter(6, "Eyebrow", "Content");
        builder.AddComponentParameter(7, "Subtitle", "블로그 포스트를 수정합니다.");
        builder.AddComponentParameter(8, "Loading", isLoading);
        builder.AddComponentParameter(9, "SkeletonContent", EditorSkeleton);
        builder.AddComponentParameter(10, "OnCancel", EventCallback.Factory.Create(this, GoBack));
        builder.AddAttribute(11, "ChildContent", (RenderFragment)(shell =>
        {
            // After loading, a null post means the fetch returned nothing or failed. The early
            // return keeps the form and the delete button out of the tree.
            if (post is null)
            {
                shell.OpenComponent<MudAlert>(12);
                shell.AddComponentParameter(13, "Severity", Severity.Error);
                shell.AddComponentParameter(14, "Class", "mt-4");
                shell.AddAttribute(15, "ChildContent", (RenderFragment)(alert =>
                {
                    alert.AddMarkupContent(16, "포스트를 찾을 수 없습니다.");
                }));
                shell.CloseComponent();
                return;
            }

            shell.OpenComponent<MudPaper>(17);
            shell.AddComponentParameter(18, "Class", "pa-4 mt-4");
            shell.AddComponentParameter(19, "Elevation", 1);
            shell.AddAttribute(20, "ChildContent", (RenderFragment)(paper =>
            {
                // Unlike the create page, the form gets no OnCancel, so GoBack is reached only
                // through the shell's OnCancel.
                paper.OpenComponent<BlogForm>(21);
                paper.AddComponentParameter(22, "Model", model);
                paper.AddComponentParameter(23, "Categories", categories);
                paper.AddComponentParameter(24, "SubmitText", "저장");
                paper.AddComponentParameter(25, "OnSubmit", EventCallback.Factory.Create(this, SavePost));
                paper.CloseComponent();
                paper.AddMarkupContent(26, "\n        ");
                paper.OpenElement(27, "div");
                paper.AddAttribute(28, "class", "mt-4");
                paper.OpenComponent<MudButton>(29);
                paper.AddComponentParameter(30, "Variant", Variant.Outlined);
                paper.AddComponentParameter(31, "Color", Color.Error);
                paper.AddComponentParameter(32, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, DeletePost));
                paper.AddAttribute(33, "ChildContent", (RenderFragment)(button =>
                {
                    button.AddMarkupContent(34, "삭제");
                }));
                paper.CloseComponent();
                paper.CloseElement();
            }));
            shell.CloseComponent();
        }));
        builder.CloseComponent();
    }

    protected override async Task OnInitializedAsync()
    {
        try
        {
            // Categories are requested after the post, so a missing post skips the second request.
            post = await BlogClient.GetByIdAsync(Id);
            if (post is not null)
            {
                categories = await CategoryClient.GetAllAsync();
                MapPostToModel(post);
            }
        }
        catch (Exception ex)
        {
            // A failure in either request is reported here and then falls through to the finally
            // block.
            Snackbar.Add($"포스트 로드 실패: {ex.Message}", Severity.Error);
        }
        finally
        {
            // Runs even after an exception, so the page always leaves the skeleton state and shows
            // either the form or the not-found alert.
            isLoading = false;
        }
    }

    /// <summary>
    /// Writes into the existing model instead of replacing it, so the instance handed to BlogForm
    /// stays the same across renders.
    /// </summary>
    private void MapPostToModel(PelteDor.Application.DTOs.BlogPostResponseDto post)
    {
        model.Title = post.Title;
        model.Content = post.Content;
        model.CategoryId = post.CategoryId;
        model.Tags = post.Tags;
        model.SeoTitle = post.SeoTitle;
        model.SeoDescription = post.SeoDescription;
        model.IsPublished = post.IsPublished;
    }

    private void GoBack()
    {
        Navigation.NavigateTo("/peltedor/admin/blog", forceLoad: false);
    }

    private async Task SavePost()
    {
        // Prevents a submit when no post was loaded, because post.Id is needed below.
        if (post is null) return;

        try
        {
            // The update reuses the create DTO, built from the same model fields as on the create
            // page.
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

            // Uses the Id of the loaded post rather than the route parameter.
            var updated = await BlogClient.UpdateAsync(post.Id, dto);
            if (updated is null)
            {
                Snackbar.Add("저장 실패: 포스트를 저장하지 못했습니다.", Severity.Error);
                return;
            }

            Snackbar.Add("포스트가 저장되었습니다.", Severity.Success);
            Navigation.NavigateTo("/peltedor/admin/blog", forceLoad: false);
        }
        catch (PelteDor.Application.Services.ValidationException ex)
        {
            Snackbar.Add(ex.Message, Severity.Error);
        }
        catch (Exception ex)
        {
            Snackbar.Add($"저장 실패: {ex.Message}", Severity.Error);
        }
    }

    private async Task DeletePost()
    {
        if (post is null) return;

        var confirmed = await DialogService.ShowMessageBox(
            "포스트 삭제",
            "정말 삭제하시겠습니까? 이 작업은 취소할 수 없습니다.",
            yesText: "삭제",
            noText: "취소");

        // ShowMessageBox returns a nullable bool. Comparing with true treats both the "no" answer
        // (false) and a dismissed dialog (null) as a cancel.
        if (confirmed != true) return;

        try
        {
            var success = await BlogClient.DeleteAsync(post.Id);
            // A false result means the client reported failure without throwing, so the user stays
            // on the page with the post still loaded.
            if (!success)
            {
                Snackbar.Add("삭제 실패: 포스트를 삭제하지 못했습니다.", Severity.Error);
                return;
            }

            Snackbar.Add("포스트가 삭제되었습니다.", Severity.Success);
            Navigation.NavigateTo("/peltedor/admin/blog", forceLoad: false);
        }
        catch (Exception ex)
        {
            Snackbar.Add($"삭제 실패: {ex.Message}", Severity.Error);
        }
    }

    private sealed class InteractiveWebAssemblyModeAttribute : RenderModeAttribute
    {
        /// <summary>
        /// Without prerendering, the skeleton and the fetch happen only in the browser, once per
        /// component instance.
        /// </summary>
        public override IComponentRenderMode Mode => new InteractiveWebAssemblyRenderMode(prerender: false);
    }
}
