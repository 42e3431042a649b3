/*
 * Defines the admin login page at /admin/login, open to users who are not signed in and drawn
 * inside BlankLayout. The page is rendered interactively in WebAssembly after a server prerender.
 * Its render tree sets the page title and then places the AdminLoginForm component.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using PelteDor.Web.Components.Admin.Layout;
using PelteDor.Web.Components.Admin.Shared;

namespace PelteDor.Web.Components.Admin.Pages;

[AllowAnonymous]
[Layout(typeof(BlankLayout))]
[Route("/admin/login")]
[Login.WebAssemblyRenderModeAttribute]
public class Login : ComponentBase
{
	protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
	{
#pragma warning disable ASP0006
		__builder.OpenComponent<PageTitle>(sequence: 0);
		// The title text is passed as PageTitle's ChildContent fragment, so it is built in a
		// nested builder.
		__builder.AddAttribute(sequence: 1, name: "ChildContent", value: new RenderFragment((global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2) =>
		{
			__builder2.AddMarkupContent(sequence: 2, markupContent: "로그인");
		}));
		__builder.CloseComponent();
		__builder.AddMarkupContent(sequence: 3, markupContent: "\n");
		__builder.OpenComponent<AdminLoginForm>(sequence: 4);
		__builder.CloseComponent();
#pragma warning restore ASP0006
	}

	/// <summary>
	/// Prerendering is on, so the server sends HTML first and the browser then takes over.
	/// </summary>
	private sealed class WebAssemblyRenderModeAttribute : RenderModeAttribute
	{
		public override IComponentRenderMode Mode => new InteractiveWebAssemblyRenderMode(prerender: true);
	}
}
