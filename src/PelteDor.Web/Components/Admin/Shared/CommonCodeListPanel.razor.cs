/*
 * Renders the admin panel for common codes as a hand-built render tree: a table of Codes with edit
 * and delete buttons on each row, then a form bound field by field to EditModel. The component
 * keeps no state of its own. Every button only raises a parent callback, and form inputs write
 * straight into the EditModel instance the parent passed in. Save and reset carry no payload, so
 * the parent reads the edited values back from that same EditModel.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using PelteDor.Domain.Entities;

namespace PelteDor.Web.Components.Admin.Shared;

public class CommonCodeListPanel : ComponentBase
{
    /// <summary>
    /// Column titles in display order; BuildRow must emit its cells in the same order, five data
    /// cells followed by the action cell, six in total.
    /// </summary>
    private static readonly string[] Headers = { "그룹", "값", "이름", "순서", "상태", "작업" };

    [Parameter] public bool Loading { get; set; }
    [Parameter] public bool IsCreateMode { get; set; }
    [Parameter][EditorRequired] public IReadOnlyList<CommonCode> Codes { get; set; } = Array.Empty<CommonCode>();
    /// <summary>
    /// The form's ValueChanged handlers assign this object's properties directly, so the parent
    /// sees each edit on the instance it passed before any save callback fires.
    /// </summary>
    [Parameter][EditorRequired] public CommonCode EditModel { get; set; } = new();
    [Parameter][EditorRequired] public EventCallback<CommonCode> EditRequested { get; set; }
    [Parameter][EditorRequired] public EventCallback<CommonCode> DeleteRequested { get; set; }
    [Parameter][EditorRequired] public EventCallback SaveRequested { get; set; }
    [Parameter][EditorRequired] public EventCallback ResetRequested { get; set; }

    private Task InvokeEditAsync(CommonCode code) => EditRequested.InvokeAsync(code);
    private Task InvokeDeleteAsync(CommonCode code) => DeleteRequested.InvokeAsync(code);
    private Task OnSaveRequested() => SaveRequested.InvokeAsync();
    private Task OnResetRequested() => ResetRequested.InvokeAsync();

    /// <summary>
    /// Wraps both sections in AdminDataPanel, passing Loading through; the list section, a divider
    /// and the edit section are emitted in that order inside its child content.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<AdminDataPanel>(0);
        builder.AddComponentParameter(1, "Loading", Loading);
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(panel =>
        {
            panel.OpenComponent<AdminFormSection>(3);
            panel.AddComponentParameter(4, "Title", "코드 목록");
            panel.AddComponentParameter(5, "Description", "그룹별 공통코드와 상태를 관리합니다.");
            panel.AddComponentParameter(6, "CssClass", "mb-4");
            // A method group cast to RenderFragment, so BuildCodeTable runs on each render of the
            // section and reads the current Codes.
            panel.AddAttribute(7, "ChildContent", (RenderFragment)BuildCodeTable);
            panel.CloseComponent();

            panel.OpenComponent<MudDivider>(8);
            panel.AddComponentParameter(9, "Class", "my-4");
            panel.CloseComponent();

            panel.OpenComponent<AdminFormSection>(10);
            panel.AddComponentParameter(11, "Title", "코드 편집");
            panel.AddComponentParameter(12, "Description", "공백 없는 값과 일관된 이름만 허용합니다.");
            panel.AddAttribute(13, "ChildContent", (RenderFragment)BuildEditForm);
            panel.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void BuildCodeTable(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudTable<CommonCode>>(0);
        // Codes is passed to MudTable as-is, with no sorting or filtering here, so row order is
        // the order the parent supplies.
        builder.AddComponentParameter(1, "Items", Codes);
        builder.AddComponentParameter(2, "Dense", true);
        builder.AddComponentParameter(3, "Hover", true);
        builder.AddComponentParameter(4, "HeaderContent", (RenderFragment)(header =>
        {
            foreach (var title in Headers)
            {
                header.OpenComponent<MudTh>(5);
                header.AddAttribute(6, "ChildContent", (RenderFragment)(cell => cell.AddContent(7, title)));
                header.CloseComponent();
            }
        }));
        // MudTable invokes BuildRow once per item in Codes, passing that item.
        builder.AddComponentParameter(8, "RowTemplate", (RenderFragment<CommonCode>)BuildRow);
        builder.CloseComponent();
    }

    /// <summary>
    /// Returns a fragment that closes over code, so the row's buttons pass this row's entity, not
    /// whatever EditModel currently holds.
    /// </summary>
    private RenderFragment BuildRow(CommonCode code) => row =>
    {
        AddCell(row, code.CodeGroup);
        AddCell(row, code.CodeValue);
        AddCell(row, code.CodeName);
        AddCell(row, code.SortOrder);
        // IsActive is shown as one of two fixed labels rather than as a boolean.
        AddCell(row, code.IsActive ? "활성" : "비활성");

        row.OpenComponent<MudTd>(10);
        row.AddAttribute(11, "ChildContent", (RenderFragment)(cell =>
        {
            cell.OpenComponent<MudButton>(12);
            cell.AddComponentParameter(13, "Size", Size.Small);
            cell.AddComponentParameter(14, "Variant", Variant.Text);
            // Clicking raises EditRequested with this row's code; this component does not load it
            // into EditModel, which is left to the parent.
            cell.AddComponentParameter(15, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => InvokeEditAsync(code)));
            cell.AddAttribute(16, "ChildContent", (RenderFragment)(content => content.AddContent(17, "수정")));
            cell.CloseComponent();

            cell.OpenComponent<MudButton>(18);
            cell.AddComponentParameter(19, "Size", Size.Small);
            cell.AddComponentParameter(20, "Variant", Variant.Text);
            cell.AddComponentParameter(21, "Color", Color.Error);
            // Delete raises DeleteRequested at once with the row's code; this component shows no
            // confirmation.
            cell.AddComponentParameter(22, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => InvokeDeleteAsync(code)));
            cell.AddAttribute(23, "ChildContent", (RenderFragment)(content => content.AddContent(24, "삭제")));
            cell.CloseComponent();
        }));
        row.CloseComponent();
    };

    /// <summary>
    /// Emits one MudTd whose content is the value's text; static because it touches no component
    /// state.
    /// </summary>
    private static void AddCell(RenderTreeBuilder row, object? content)
    {
        row.OpenComponent<MudTd>(0);
        row.AddAttribute(1, "ChildContent", (RenderFragment)(cell => cell.AddContent(2, content)));
        row.CloseComponent();
    }

    private void BuildEditForm(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudForm>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(form =>
        {
            // Group and value are read-only whenever IsCreateMode is false, so an existing code
            // can only have its name, order and status changed here. With IsCreateMode true,
            // readOnly is false and both fields accept input.
            AddTextField(form, "그룹", !IsCreateMode, 80, EditModel.CodeGroup, value => EditModel.CodeGroup = value);
            AddTextField(form, "값", !IsCreateMode, 120, EditModel.CodeValue, value => EditModel.CodeValue = value);
            // Passing null skips the ReadOnly parameter entirely, so the name field keeps
            // MudTextField's own default.
            AddTextField(form, "이름", null, 200, EditModel.CodeName, value => EditModel.CodeName = value);

            form.OpenComponent<MudNumericField<int>>(2);
            form.AddComponentParameter(3, "Label", "순서");
            form.AddComponentParameter(4, "Variant", Variant.Outlined);
            form.AddComponentParameter(5, "FullWidth", true);
            form.AddComponentParameter(6, "Class", "mb-3");
            form.AddComponentParameter(7, "Value", EditModel.SortOrder);
            // Factory.Create with this as receiver re-renders this panel after the assignment, so
            // the new value shows at once.
            form.AddComponentParameter(8, "ValueChanged", EventCallback.Factory.Create<int>(this, value => EditModel.SortOrder = value));
            form.CloseComponent();

            form.OpenComponent<MudSwitch<bool>>(9);
            form.AddComponentParameter(10, "Color", Color.Primary);
            form.AddComponentParameter(11, "Value", EditModel.IsActive);
            form.AddComponentParameter(12, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => EditModel.IsActive = value));
            form.AddAttribute(13, "ChildContent", (RenderFragment)(content => content.AddContent(14, "활성")));
            form.CloseComponent();

            form.OpenElement(15, "div");
            form.AddAttribute(16, "class", "d-flex gap-2 mt-4");

            form.OpenComponent<MudButton>(17);
            form.AddComponentParameter(18, "Variant", Variant.Filled);
            form.AddComponentParameter(19, "Color", Color.Primary);
            // Save passes no data; the parent receives no arguments and must read EditModel, which
            // already holds every edit.
            form.AddComponentParameter(20, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnSaveRequested));
            form.AddAttribute(21, "ChildContent", (RenderFragment)(content => content.AddContent(22, "저장")));
            form.CloseComponent();

            form.OpenComponent<MudButton>(23);
            form.AddComponentParameter(24, "Variant", Variant.Outlined);
            form.AddComponentParameter(25, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnResetRequested));
            form.AddAttribute(26, "ChildContent", (RenderFragment)(content => content.AddContent(27, "초기화")));
            form.CloseComponent();

            form.CloseElement();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Builds one required, outlined MudTextField. A null readOnly omits the ReadOnly parameter,
    /// while true or false sets it. setValue receives each new text and writes it into EditModel,
    /// and the panel re-renders afterwards.
    /// </summary>
    private void AddTextField(RenderTreeBuilder builder, string label, bool? readOnly, int maxLength, string value, Action<string> setValue)
    {
        builder.OpenComponent<MudTextField<string>>(0);
        builder.AddComponentParameter(1, "Label", label);
        builder.AddComponentParameter(2, "Variant", Variant.Outlined);
        builder.AddComponentParameter(3, "FullWidth", true);
        builder.AddComponentParameter(4, "Required", true);
        if (readOnly.HasValue)
        {
            builder.AddComponentParameter(5, "ReadOnly", readOnly.Value);
        }
        builder.AddComponentParameter(6, "MaxLength", maxLength);
        builder.AddComponentParameter(7, "Class", "mb-3");
        builder.AddComponentParameter(8, "Value", value);
        builder.AddComponentParameter(9, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
        builder.CloseComponent();
    }
}
