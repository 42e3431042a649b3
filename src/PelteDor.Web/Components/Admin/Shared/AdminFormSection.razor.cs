using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace PelteDor.Web.Components.Admin.Shared;

/// <summary>
/// Admin 폼의 한 구획을 감싸고 섹션 제목/설명을 제공
/// 여러 입력 필드를 논리적 그룹으로 묶어 가독성과 사용자 경험을 향상
/// </summary>
public class AdminFormSection : ComponentBase
{
    /// <summary>
    /// 섹션 제목(선택사항)
    /// 예: "기본 정보", "보안 정보", "추가 설정" 등
    /// 입력하지 않으면 표시되지 않음
    /// </summary>
    [Parameter] public string? Title { get; set; }
    
    /// <summary>
    /// 섹션 설명(선택사항)
    /// Title 아래에 표시되는 부가적인 설명
    /// 예: "회원의 기본 정보를 입력하세요."
    /// </summary>
    [Parameter] public string? Description { get; set; }
    
    /// <summary>
    /// 섹션 내용 컨텐츠(선택사항)
    /// 입력 필드, 체크박스, 라디오 버튼 등을 포함
    /// </summary>
    [Parameter] public RenderFragment? ChildContent { get; set; }
    
    /// <summary>
    /// CSS 클래스 선택사항(기본값: 빈 문자열)
    /// 섹션의 전체 레이아웃이나 간격 조정을 위해 사용
    /// </summary>
    [Parameter] public string CssClass { get; set; } = "";

    /// <summary>
    /// 제목, 설명(있을 때)과 섹션 내용 렌더링
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        // CssClass defaults to an empty string, which still emits an empty class attribute on the
        // wrapper div.
        builder.AddAttribute(1, "class", CssClass);

        // Title and Description are checked on their own, so a description can appear without a
        // heading.
        if (!string.IsNullOrWhiteSpace(Title))
        {
            builder.OpenComponent<MudText>(2);
            builder.AddComponentParameter(3, "Typo", Typo.subtitle1);
            builder.AddComponentParameter(4, "Class", "font-weight-bold mb-1");
            builder.AddComponentParameter(5, "ChildContent", (RenderFragment)(content => content.AddContent(6, Title)));
            builder.CloseComponent();
        }

        if (!string.IsNullOrWhiteSpace(Description))
        {
            builder.OpenComponent<MudText>(7);
            builder.AddComponentParameter(8, "Typo", Typo.body2);
            builder.AddComponentParameter(9, "Class", "mb-2");
            builder.AddComponentParameter(10, "ChildContent", (RenderFragment)(content => content.AddContent(11, Description)));
            builder.CloseComponent();
        }

        builder.AddContent(12, ChildContent);
        builder.CloseElement();
    }
}
