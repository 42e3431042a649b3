/*
 * Renders a MudSelect whose options are the common codes of one group, fetched through
 * ICommonCodeBrowserClient when Group changes. The selected value is not stored here: Value and
 * ValueChanged pass straight through to MudSelect, so the parent owns the selection.
 * OnParametersSetAsync loads and sorts the codes into items. BuildRenderTree then turns items,
 * preceded by an optional placeholder entry, into select items.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using PelteDor.Domain.Entities;
using PelteDor.Web.Components.Admin.Services.AdminClients;

namespace PelteDor.Web.Components.Admin.Shared;

public class CommonCodeSelect : ComponentBase
{
    /// <summary>
    /// Trimmed group whose codes items holds or is loading; it starts null, so even an empty Group
    /// counts as a change on the first parameter set.
    /// </summary>
    private string? _loadedGroup;
    private List<CommonCode> items = new();

    [Parameter] public string? Value { get; set; }
    [Parameter] public EventCallback<string?> ValueChanged { get; set; }
    [Parameter] public string Group { get; set; } = string.Empty;
    [Parameter] public string Label { get; set; } = string.Empty;
    [Parameter] public Variant Variant { get; set; } = Variant.Outlined;
    [Parameter] public bool FullWidth { get; set; } = true;
    [Parameter] public string? Class { get; set; }
    [Parameter] public bool Required { get; set; }
    [Parameter] public bool Clearable { get; set; }
    [Parameter] public bool Disabled { get; set; }
    [Parameter] public string? Placeholder { get; set; }

    [Inject]
    private ICommonCodeBrowserClient CommonCodeClient { get; set; } = null!;

    protected override async Task OnParametersSetAsync()
    {
        var group = Group?.Trim() ?? string.Empty;
        // The comparison ignores case and surrounding spaces, so a change from "status" to "
        // Status " does not trigger a refetch.
        if (!string.Equals(group, _loadedGroup, StringComparison.OrdinalIgnoreCase))
        {
            // Set before the await so that a parameter set arriving mid-fetch with the same group
            // skips a second request. If the fetch throws, the group stays marked and is not
            // retried until Group changes.
            _loadedGroup = group;
            // A blank group yields no options without calling the client; otherwise codes are
            // ordered by SortOrder, with ties broken by CodeName.
            var codes = string.IsNullOrWhiteSpace(group)
                ? new List<CommonCode>()
                : (await CommonCodeClient.GetByGroupAsync(group)).OrderBy(x => x.SortOrder).ThenBy(x => x.CodeName).ToList();
            // A group asked for while this fetch ran wins; its codes are not overwritten.
            if (string.Equals(group, _loadedGroup, StringComparison.OrdinalIgnoreCase))
                items = codes;
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudSelect<string?>>(0);
        builder.AddComponentParameter(1, "Value", Value);
        builder.AddComponentParameter(2, "ValueChanged", ValueChanged);
        builder.AddComponentParameter(3, "Label", Label);
        builder.AddComponentParameter(4, "Variant", Variant);
        builder.AddComponentParameter(5, "FullWidth", FullWidth);
        builder.AddComponentParameter(6, "Class", Class);
        builder.AddComponentParameter(7, "Required", Required);
        builder.AddComponentParameter(8, "Clearable", Clearable);
        builder.AddComponentParameter(9, "Disabled", Disabled);
        builder.AddAttribute(10, "ChildContent", (RenderFragment)(options =>
        {
            // The placeholder option carries an empty string as its value, so choosing it sends
            // string.Empty, not null, through ValueChanged.
            if (!string.IsNullOrWhiteSpace(Placeholder))
            {
                options.OpenComponent<MudSelectItem<string?>>(11);
                options.AddComponentParameter(12, "Value", string.Empty);
                options.AddAttribute(13, "ChildContent", (RenderFragment)(content => content.AddContent(14, Placeholder)));
                options.CloseComponent();
            }

            foreach (var item in items)
            {
                options.OpenComponent<MudSelectItem<string?>>(15);
                options.AddComponentParameter(16, "Value", item.CodeValue);
                options.AddAttribute(17, "ChildContent", (RenderFragment)(content => content.AddContent(18, item.CodeName)));
                options.CloseComponent();
            }
        }));
        builder.CloseComponent();
    }
}
