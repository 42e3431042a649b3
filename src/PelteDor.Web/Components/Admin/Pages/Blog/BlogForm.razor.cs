/*
 * Code-behind for a blog post form. The parent supplies the model, the category list and the
 * button text. On submit, the MudBlazor form is validated before OnSubmit is raised, so the parent
 * only ever receives a Model that has passed validation.
 */
using Microsoft.AspNetCore.Components;
using MudBlazor;
using PelteDor.Web.Components.Admin.Shared;

namespace PelteDor.Web.Components.Admin.Pages.Blog;

public partial class BlogForm
{
    /// <summary>
    /// Starts as null, so HandleSubmit returns without submitting while it is still unassigned.
    /// </summary>
    private MudForm form = null!;

    [Parameter, EditorRequired]
    public BlogFormModel Model { get; set; } = new();

    [Parameter]
    public IReadOnlyList<PelteDor.Domain.Entities.Category> Categories { get; set; } = Array.Empty<PelteDor.Domain.Entities.Category>();

    [Parameter]
    public string SubmitText { get; set; } = "저장";

    [Parameter]
    public EventCallback OnSubmit { get; set; }

    [Parameter]
    public EventCallback OnCancel { get; set; }

    private async Task HandleSubmit()
    {
        if (form is null)
        {
            return;
        }

        await form.Validate();

        // Validate refreshes IsValid, and any failed rule stops the parent's OnSubmit from being
        // raised.
        if (!form.IsValid)
        {
            return;
        }

        await OnSubmit.InvokeAsync();
    }

    public class BlogFormModel
    {
        public string Title { get; set; } = "";
        /// <summary>
        /// Stays null until a category is chosen.
        /// </summary>
        public int? CategoryId { get; set; }
        public string Content { get; set; } = "";
        public string? Tags { get; set; }
        public string? SeoTitle { get; set; }
        public string? SeoDescription { get; set; }
        public bool IsPublished { get; set; }
    }
}
