using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace PelteDor.Web.Components.Admin.Shared;

/// <summary>
/// Admin 화면에서 검색 결과가 없을 때 표시하는 빈 상태 안내
/// 데이터가 없을 때의 친절한 UI 제공
/// </summary>
public class AdminEmptyState : ComponentBase
{
    /// <summary>
    /// 표시할 아이콘 SVG path(필수, 기본값: 정보 원형 아이콘)
    /// MudIcon에 전달될 SVG path 문자열
    /// 예: search 아이콘, 문서 아이콘, 경고 아이콘 등
    /// 아이콘 추가: https://icon-sets.iconify.design/mdi
    /// </summary>
    [Parameter, EditorRequired] public string Icon { get; set; } =
        Icons.Material.Filled.Info;
    
    /// <summary>
    /// 표시할 안내 메시지(필수, 기본값: 빈 문자열)
    /// 예: "검색 결과가 없습니다.", "회원을 찾을 수 없습니다. 다른 조건으로 시도해보세요." 등
    /// </summary>
    [Parameter, EditorRequired] public string Message { get; set; } = "";

    /// <summary>
    /// 가운데 정렬된 흐린 아이콘과 안내 메시지 렌더링
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "pa-6 text-center");

        builder.OpenComponent<MudIcon>(2);
        // Icon is an SVG path string, not a name; a blank Message still renders an empty text line
        // under the icon.
        builder.AddComponentParameter(3, "Icon", Icon);
        builder.AddComponentParameter(4, "Style", "font-size:3rem; opacity:.3;");
        builder.CloseComponent();

        builder.OpenComponent<MudText>(6);
        builder.AddComponentParameter(7, "Class", "mt-2 text-muted");
        builder.AddComponentParameter(8, "ChildContent", (RenderFragment)(content => content.AddContent(9, Message)));
        builder.CloseComponent();

        builder.CloseElement();
    }
}
