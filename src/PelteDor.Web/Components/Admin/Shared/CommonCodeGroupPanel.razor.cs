/*
 * Renders an admin panel with two sections: a clearable, outlined select that lists the code
 * groups after an empty-value option, and a button that asks the parent to start a new code. The
 * component keeps no selection of its own. It shows SelectedGroup and reports each pick through
 * SelectedGroupChanged, so the parent has to pass the new value back in for the select to show it.
 * The button does nothing but raise OnCreateRequested.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace PelteDor.Web.Components.Admin.Shared;

public class CommonCodeGroupPanel : ComponentBase
{
    [Parameter, EditorRequired] public IReadOnlyList<string> Groups { get; set; } = Array.Empty<string>();
    [Parameter] public string SelectedGroup { get; set; } = "";
    [Parameter, EditorRequired] public EventCallback<string> SelectedGroupChanged { get; set; }
    [Parameter, EditorRequired] public EventCallback OnCreateRequested { get; set; }

    /// <summary>
    /// The select's new value is passed on to the parent unchanged, and choosing the placeholder
    /// option sends the empty string.
    /// </summary>
    private Task OnSelectedGroupChanged(string value) => SelectedGroupChanged.InvokeAsync(value);

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<AdminDataPanel>(0);
        // Loading is always passed as false because this panel has no loading state of its own.
        __builder.AddComponentParameter(1, "Loading", false);
        __builder.AddAttribute(2, "ChildContent", (RenderFragment)(panel =>
        {
            panel.OpenComponent<AdminFormSection>(3);
            panel.AddComponentParameter(4, "Title", "그룹 선택");
            panel.AddComponentParameter(5, "Description", "코드 그룹을 먼저 선택합니다.");
            panel.AddComponentParameter(6, "CssClass", "mb-4");
            panel.AddAttribute(7, "ChildContent", (RenderFragment)(section =>
            {
                section.OpenComponent<MudSelect<string>>(8);
                section.AddComponentParameter(9, "Value", SelectedGroup);
                // Creating the callback with this component as receiver routes the select's change
                // through OnSelectedGroupChanged to the parent's SelectedGroupChanged.
                section.AddComponentParameter(10, "ValueChanged", EventCallback.Factory.Create<string>(this, OnSelectedGroupChanged));
                section.AddComponentParameter(11, "Label", "코드 그룹");
                section.AddComponentParameter(12, "Variant", Variant.Outlined);
                section.AddComponentParameter(13, "FullWidth", true);
                section.AddComponentParameter(14, "Clearable", true);
                section.AddAttribute(15, "ChildContent", (RenderFragment)(items =>
                {
                    // The first option's value is string.Empty, matching SelectedGroup's default
                    // "", so with no group chosen the select shows this placeholder.
                    items.OpenComponent<MudSelectItem<string>>(16);
                    items.AddComponentParameter(17, "Value", string.Empty);
                    items.AddAttribute(18, "ChildContent", (RenderFragment)(label => label.AddMarkupContent(19, "선택")));
                    items.CloseComponent();

                    // Sequence numbers 20 to 23 repeat on every loop pass, which the render tree
                    // allows inside a loop, and an empty Groups list leaves only the placeholder
                    // option.
                    foreach (var group in Groups)
                    {
                        items.OpenComponent<MudSelectItem<string>>(20);
                        items.AddComponentParameter(21, "Value", group);
                        // A foreach variable is new on each pass, so each label lambda captures
                        // its own group name.
                        items.AddAttribute(22, "ChildContent", (RenderFragment)(label => label.AddContent(23, group)));
                        items.CloseComponent();
                    }
                }));
                section.CloseComponent();
            }));
            panel.CloseComponent();

            panel.AddMarkupContent(24, "\n\n    ");

            panel.OpenComponent<AdminFormSection>(25);
            panel.AddComponentParameter(26, "Title", "새 코드");
            panel.AddComponentParameter(27, "Description", "선택한 그룹에 항목을 추가합니다.");
            panel.AddAttribute(28, "ChildContent", (RenderFragment)(section =>
            {
                section.OpenComponent<MudButton>(29);
                section.AddComponentParameter(30, "Variant", Variant.Filled);
                section.AddComponentParameter(31, "Color", Color.Primary);
                // The parent's parameterless OnCreateRequested is wrapped as a mouse-event
                // callback, so the click arguments are dropped.
                section.AddComponentParameter(32, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnCreateRequested));
                section.AddAttribute(33, "ChildContent", (RenderFragment)(label => label.AddMarkupContent(34, "새 코드 추가")));
                section.CloseComponent();
            }));
            panel.CloseComponent();
        }));
        __builder.CloseComponent();
    }
}
