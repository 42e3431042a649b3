/*
 * Draws a placeholder grid of empty blocks inside one stack div: Rows row divs, each holding
 * Columns block divs, with each block's width class picked by its column position. A Rows or
 * Columns of zero or less leaves empty containers.
 */
using Microsoft.AspNetCore.Components;

namespace PelteDor.Web.Components.Admin.Shared;

public class AdminSkeletonRows : ComponentBase
{
    [Parameter] public int Rows { get; set; } = 4;
    [Parameter] public int Columns { get; set; } = 3;

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "admin-skeleton-stack");
        for (var row = 0; row < Rows; row++)
        {
            __builder.OpenElement(2, "div");
            __builder.AddAttribute(3, "class", "admin-skeleton-row");
            for (var col = 0; col < Columns; col++)
            {
                __builder.OpenElement(4, "div");
                __builder.AddAttribute(5, "class", $"admin-skeleton-block {GetWidthClass(col)}");
                __builder.CloseElement();
            }
            __builder.CloseElement();
        }
        __builder.CloseElement();
    }

    /// <summary>
    /// Column 0 gets w-40, column 1 gets w-25 and every later column gets w-20, so the default
    /// three columns come out as w-40, w-25, w-20.
    /// </summary>
    private static string GetWidthClass(int index) => index switch
    {
        0 => "w-40",
        1 => "w-25",
        _ => "w-20"
    };
}
