/*
 * Renders the heading block for admin pages. It draws a section with a text column holding an
 * optional caption, a required title and an optional subtitle, each as a MudBlazor MudText with
 * its own typography and CSS class. After that column comes an optional div of caller-supplied
 * content. Parameters from the parent decide which parts appear, and a caption or subtitle that is
 * null or whitespace is left out entirely.
 */
using Microsoft.AspNetCore.Components;

namespace PelteDor.Web.Components.Admin.Shared;
public class AdminPageHeader : ComponentBase
{
	protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
	{
		// Each integer argument is a fixed sequence number the renderer uses to match nodes
		// between renders, so it stays the same for its position even when optional parts are
		// skipped.
		__builder.OpenElement(0, "section");
		__builder.AddAttribute(1, "class", "admin-page-hero");
		__builder.OpenElement(2, "div");
		if (!string.IsNullOrWhiteSpace(Eyebrow)) {
			__builder.OpenComponent<global::MudBlazor.MudText>(3);
			__builder.AddComponentParameter(4, "Typo", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Typo>(global::MudBlazor.Typo.caption));
			__builder.AddComponentParameter(5, "Class", (object)"admin-eyebrow");
			__builder.AddAttribute(6, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2) => {
				__builder2.AddContent(7, Eyebrow);
			}
			));
			__builder.CloseComponent();
		}

		__builder.OpenComponent<global::MudBlazor.MudText>(8);
		__builder.AddComponentParameter(9, "Typo", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Typo>(global::MudBlazor.Typo.h4));
		__builder.AddComponentParameter(10, "Class", (object)"admin-page-title");
		__builder.AddAttribute(11, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2) => {
			__builder2.AddContent(12, Title);
		}
		));
		__builder.CloseComponent();
		if (!string.IsNullOrWhiteSpace(Subtitle)) {
			__builder.OpenComponent<global::MudBlazor.MudText>(13);
			__builder.AddComponentParameter(14, "Typo", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Typo>(global::MudBlazor.Typo.body2));
			__builder.AddComponentParameter(15, "Class", (object)"admin-page-subtitle");
			__builder.AddAttribute(16, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2) => {
				__builder2.AddContent(17, Subtitle);
			}
			));
			__builder.CloseComponent();
		}

		// Closing the text div here puts the child content beside the text column rather than
		// inside it.
		__builder.CloseElement();
		// Only null skips the wrapper, so an empty fragment still yields an empty div.
		if (ChildContent != null) {
			__builder.OpenElement(18, "div");
			__builder.AddContent(19, ChildContent);
			__builder.CloseElement();
		}

		__builder.CloseElement();
	}
	[Parameter]
	public string? Eyebrow { get; set; }

	/// <summary>
	/// EditorRequired only warns the caller, so if it is omitted the title renders empty.
	/// </summary>
	[Parameter, EditorRequired]
	public string Title { get; set; } = "";

	[Parameter]
	public string? Subtitle { get; set; }

	[Parameter]
	public RenderFragment? ChildContent { get; set; }
}
