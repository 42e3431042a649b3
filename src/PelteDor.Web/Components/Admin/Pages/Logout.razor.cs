/*
 * Defines the admin sign-out page at /admin/logout, rendered only in the browser through
 * WebAssembly. On initialization it calls LogoutAsync on the injected authentication state
 * provider. It then forces a full page load of the login page. The only markup it renders is the
 * page title.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using PelteDor.Web.Components.Admin.Services;

namespace PelteDor.Web.Components.Admin.Pages;

[Route("/admin/logout")]
[Logout.WebAssemblyRenderModeAttribute]
public class Logout : ComponentBase
{
	protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
	{
#pragma warning disable ASP0006
		__builder.OpenComponent<PageTitle>(sequence: 0);
		__builder.AddAttribute(sequence: 1, name: "ChildContent", value: new RenderFragment((global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2) =>
		{
			__builder2.AddMarkupContent(sequence: 2, markupContent: "로그아웃");
		}));
		__builder.CloseComponent();
#pragma warning restore ASP0006
	}

	/// <summary>
	/// Routes is prerendered on the server, and this page with it; only the browser pass, where the
	/// tokens are, signs out.
	/// </summary>
	protected override async Task OnInitializedAsync()
	{
		if (!RendererInfo.IsInteractive) return;
		// Awaited so sign-out finishes before the navigation starts the reload.
		await AuthStateProvider.LogoutAsync();
		// forceLoad makes the browser fetch the page from the server instead of routing inside the
		// running app, so in-memory state is discarded.
		NavigationManager.NavigateTo("/peltedor/admin/login", forceLoad: true);
	}

	[global::Microsoft.AspNetCore.Components.InjectAttribute] private NavigationManager NavigationManager { get; set; } = default!;
	[global::Microsoft.AspNetCore.Components.InjectAttribute] private CustomAuthenticationStateProvider AuthStateProvider { get; set; } = default!;

	private sealed class WebAssemblyRenderModeAttribute : RenderModeAttribute
	{
		/// <summary>
		/// Prerendering is off here, unlike the login page; the interactive check in
		/// OnInitializedAsync still guards any non-browser pass.
		/// </summary>
		public override IComponentRenderMode Mode => new InteractiveWebAssemblyRenderMode(prerender: false);
	}
}
