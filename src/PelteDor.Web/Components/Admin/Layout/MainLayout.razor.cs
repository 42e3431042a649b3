/*
 * Wraps each page's Body inside an AdminShell, passing a ChildContent fragment that renders an
 * AdminTelemetryContext, a whitespace node, then the Body.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using PelteDor.Web.Components.Admin.Shared;
namespace PelteDor.Web.Components.Admin.Layout;
public class MainLayout : LayoutComponentBase
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<AdminShell>(0);
        // The sequence numbers stay literal constants so Blazor's diffing can match frames between
        // renders.
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(childBuilder =>
        {
            childBuilder.OpenComponent<AdminTelemetryContext>(2);
            childBuilder.CloseComponent();
            childBuilder.AddMarkupContent(3, "\n    ");
            childBuilder.AddContent(4, Body);
        }));
        builder.CloseComponent();
    }
}
