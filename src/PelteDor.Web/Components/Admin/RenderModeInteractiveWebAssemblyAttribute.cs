using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;

namespace PelteDor.Web.Components.Admin;

/// <summary>
/// Runs the component in the browser with WebAssembly; prerender chooses whether the server sends
/// its HTML first.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public sealed class RenderModeInteractiveWebAssemblyAttribute : RenderModeAttribute
{
    public RenderModeInteractiveWebAssemblyAttribute(bool prerender = true)
    {
        Mode = new InteractiveWebAssemblyRenderMode(prerender);
    }

    public override IComponentRenderMode Mode { get; }
}
