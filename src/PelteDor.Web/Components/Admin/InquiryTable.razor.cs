/*
 * Renders a list of inquiries as a dense, striped MudBlazor table, one row per inquiry with name,
 * phone, service type, a colored status chip, a shortened message, the creation date and two link
 * buttons. OnParametersSet computes filteredInquiries from Inquiries and Status before each
 * render, and BuildRenderTree reads only that field. Status values map to chip colors through a
 * fixed switch and to labels through InquiryStatusMapper.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using PelteDor.Application.Services;
using PelteDor.Domain.Entities;

namespace PelteDor.Web.Components.Admin;

/// <summary>
/// 문의 테이블 컴포넌트.
/// </summary>
public class InquiryTable : ComponentBase
{
    /// <summary>
    /// The header has seven columns, the last one blank for the buttons; each row must emit seven
    /// matching td cells to keep columns aligned.
    /// </summary>
    private const string HeaderMarkup =
        "<thead><tr><th>이름</th>\n            <th>전화</th>\n            <th>분야</th>\n            <th>상태</th>\n            <th>메시지</th>\n            <th>날짜</th>\n            <th></th></tr></thead>\n    ";

    /// <summary>
    /// EditorRequired only raises a design-time warning; if the parameter is left unset, the empty
    /// default renders just the header.
    /// </summary>
    [Parameter, EditorRequired]
    public IReadOnlyList<Inquiry> Inquiries { get; set; } = Array.Empty<Inquiry>();

    /// <summary>
    /// An empty string means no filter. Otherwise the match is an exact, case-sensitive comparison,
    /// so "New" does not match an inquiry whose status is "new".
    /// </summary>
    [Parameter]
    public string Status { get; set; } = "";

    /// <summary>
    /// Recomputed in OnParametersSet. With no filter it is the same list instance as Inquiries
    /// rather than a copy.
    /// </summary>
    private IReadOnlyList<Inquiry> filteredInquiries = Array.Empty<Inquiry>();

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudSimpleTable>(0);
        builder.AddComponentParameter(1, "Striped", true);
        builder.AddComponentParameter(2, "Dense", true);
        builder.AddComponentParameter(3, "Class", "admin-table mt-4");
        builder.AddAttribute(4, "ChildContent", (RenderFragment)(table =>
        {
            table.AddMarkupContent(5, HeaderMarkup);
            table.OpenElement(6, "tbody");
            // Every row reuses the same sequence numbers and sets no key, so across renders the
            // renderer matches rows by position.
            foreach (var inquiry in filteredInquiries)
            {
                table.OpenElement(7, "tr");

                table.OpenElement(8, "td");
                table.AddContent(9, inquiry.Name);
                table.CloseElement();
                table.AddMarkupContent(10, "\n                ");

                table.OpenElement(11, "td");
                table.AddContent(12, inquiry.Phone);
                table.CloseElement();
                table.AddMarkupContent(13, "\n                ");

                table.OpenElement(14, "td");
                table.AddContent(15, inquiry.ServiceType);
                table.CloseElement();
                table.AddMarkupContent(16, "\n                ");

                table.OpenElement(17, "td");
                table.OpenComponent<MudChip<string>>(18);
                table.AddComponentParameter(19, "Size", Size.Small);
                table.AddComponentParameter(20, "Color", GetStatusColor(inquiry.Status));
                table.AddAttribute(21, "ChildContent", (RenderFragment)(chip =>
                {
                    chip.AddContent(22, GetStatusLabel(inquiry.Status));
                }));
                table.CloseComponent();
                table.CloseElement();
                table.AddMarkupContent(23, "\n                ");

                table.OpenElement(24, "td");
                table.AddContent(25, GetPreview(inquiry.Message));
                table.CloseElement();
                table.AddMarkupContent(26, "\n                ");

                table.OpenElement(27, "td");
                // Only the date part is shown, with a fixed year-month-day pattern; the time of
                // day is dropped.
                table.AddContent(28, inquiry.CreatedAt.ToString("yyyy-MM-dd"));
                table.CloseElement();
                table.AddMarkupContent(29, "\n                ");

                table.OpenElement(30, "td");
                table.OpenComponent<MudButton>(31);
                table.AddComponentParameter(32, "Size", Size.Small);
                table.AddComponentParameter(33, "Variant", Variant.Outlined);
                table.AddComponentParameter(34, "Color", Color.Primary);
                // The button links by Id under the '/peltedor/' base. The edit link is the same
                // path with '/edit' appended.
                table.AddComponentParameter(35, "Href", $"/peltedor/admin/inquiries/{inquiry.Id}");
                table.AddAttribute(36, "ChildContent", (RenderFragment)(button =>
                {
                    button.AddMarkupContent(37, "보기");
                }));
                table.CloseComponent();
                table.AddMarkupContent(38, "\n                    ");
                table.OpenComponent<MudButton>(39);
                table.AddComponentParameter(40, "Size", Size.Small);
                table.AddComponentParameter(41, "Variant", Variant.Outlined);
                table.AddComponentParameter(42, "Color", Color.Info);
                table.AddComponentParameter(43, "Href", $"/peltedor/admin/inquiries/{inquiry.Id}/edit");
                table.AddAttribute(44, "ChildContent", (RenderFragment)(button =>
                {
                    button.AddMarkupContent(45, "수정");
                }));
                table.CloseComponent();
                table.CloseElement();

                table.CloseElement();
            }
            table.CloseElement();
        }));
        builder.CloseComponent();
    }

    protected override void OnParametersSet()
    {
        // A null or empty list yields no rows instead of an exception from Where.
        if (Inquiries == null || Inquiries.Count == 0)
        {
            filteredInquiries = Array.Empty<Inquiry>();
            return;
        }

        // ToList materializes the filter once, so rendering does not re-run Where; for example,
        // Status "new" over five inquiries with two new ones gives two rows.
        filteredInquiries = !string.IsNullOrEmpty(Status)
            ? Inquiries.Where(x => x.Status == Status).ToList()
            : Inquiries;
    }

    /// <summary>
    /// Null or whitespace-only messages show "-". Otherwise the message is trimmed and cut at 30
    /// characters plus "...", so a 45-character message becomes 33 characters, while one of exactly
    /// 30 characters is shown whole.
    /// </summary>
    private static string GetPreview(string message)
    {
        if (string.IsNullOrWhiteSpace(message))
            return "-";

        var trimmed = message.Trim();
        return trimmed.Length > 30 ? $"{trimmed[..30]}..." : trimmed;
    }

    /// <summary>
    /// Any status not listed here, including null, gets the default chip color.
    /// </summary>
    private static Color GetStatusColor(string status) => status switch
    {
        "new" => Color.Warning,
        "consulting" => Color.Info,
        "contracted" => Color.Success,
        "rejected" => Color.Error,
        "closed" => Color.Dark,
        _ => Color.Default,
    };

    /// <summary>
    /// When the mapper has no entry for the status, the raw status text is shown as the label.
    /// </summary>
    private static string GetStatusLabel(string status) => InquiryStatusMapper.Labels
        .GetValueOrDefault(status, status);
}
