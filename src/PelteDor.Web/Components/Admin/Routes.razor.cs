/*
 * Sets up routing for the admin area, with Router scanning the assembly that contains
 * Pages.Dashboard for routable pages. Matched routes render through AuthorizeRouteView with
 * MainLayout as the default layout, and a user who fails authorization gets RedirectToLogin in
 * place of the page. Unmatched URLs show a not-found message inside the same layout.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;

namespace PelteDor.Web.Components.Admin;

/// <summary>
/// Admin Routes.
/// Blazor 라우팅 및 인증 레이아웃 처리.
/// </summary>
public class Routes : ComponentBase
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Router>(0);
        builder.AddComponentParameter(1, "AppAssembly", typeof(Pages.Dashboard).Assembly);
        builder.AddAttribute(2, "Found", (RenderFragment<RouteData>)(routeData => found =>
        {
            found.OpenComponent<AuthorizeRouteView>(3);
            found.AddComponentParameter(4, "RouteData", routeData);
            found.AddComponentParameter(5, "DefaultLayout", typeof(Layout.MainLayout));
            found.AddAttribute(6, "NotAuthorized", (RenderFragment<AuthenticationState>)(context => notAuthorized =>
            {
                notAuthorized.OpenComponent<RedirectToLogin>(7);
                notAuthorized.CloseComponent();
            }));
            found.CloseComponent();
            found.AddMarkupContent(8, "\n        ");
            // After each navigation this moves focus to the first element matching 'h1' on the new
            // page; pages without an h1 get no focus change.
            found.OpenComponent<FocusOnNavigate>(9);
            found.AddComponentParameter(10, "RouteData", routeData);
            found.AddComponentParameter(11, "Selector", "h1");
            found.CloseComponent();
        }));
        builder.AddAttribute(12, "NotFound", (RenderFragment)(notFound =>
        {
            // PageTitle sets the browser tab title through the HeadOutlet that App renders in the
            // head.
            notFound.OpenComponent<PageTitle>(13);
            notFound.AddAttribute(14, "ChildContent", (RenderFragment)(title =>
            {
                title.AddMarkupContent(15, "찾을 수 없음");
            }));
            notFound.CloseComponent();
            notFound.AddMarkupContent(16, "\n        ");
            notFound.OpenComponent<LayoutView>(17);
            notFound.AddComponentParameter(18, "Layout", typeof(Layout.MainLayout));
            notFound.AddAttribute(19, "ChildContent", (RenderFragment)(layout =>
            {
                layout.AddMarkupContent(20, "<p>요청한 페이지를 찾을 수 없습니다.</p>");
            }));
            notFound.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
