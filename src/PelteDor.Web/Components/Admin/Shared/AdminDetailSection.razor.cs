using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace PelteDor.Web.Components.Admin.Shared;

/// <summary>
/// Admin 상세보기나 폼 영역을 감싸는 섹션
/// 폼, 상세 정보, 입력 필드 등을 카드 형태로 감쌀 때 사용
/// </summary>
public class AdminDetailSection : ComponentBase
{
    /// <summary>
    /// 섹션 제목(선택사항)
    /// 입력 시 MudPaper 내부 상단에 제목이 표시됨
    /// 예: "상세 정보", "폼 입력" 등
    /// </summary>
    [Parameter] public string? Title { get; set; }
    
    /// <summary>
    /// 섹션 내용 컨텐츠(선택사항)
    /// MudPaper 내부에 표시될 실제 하위 컴포넌트나 폼 요소들
    /// </summary>
    [Parameter] public RenderFragment? ChildContent { get; set; }
    
    /// <summary>
    /// MudPaper의 CSS 클래스(기본값: "pa-4")
    /// </summary>
    [Parameter] public string CssClass { get; set; } = "pa-4";
    
    /// <summary>
    /// MudPaper의 그림자 효과 깊이(기본값: 1)
    /// </summary>
    [Parameter] public int Elevation { get; set; } = 1;

    /// <summary>
    /// MudPaper 안에 제목(있을 때)과 내용 렌더링
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudPaper>(0);
        builder.AddComponentParameter(1, "Class", CssClass);
        builder.AddComponentParameter(2, "Elevation", Elevation);
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(content =>
        {
            // A null, empty or whitespace-only Title renders no heading and no mb-3 margin.
            if (!string.IsNullOrWhiteSpace(Title))
            {
                content.OpenComponent<MudText>(4);
                content.AddComponentParameter(5, "Typo", Typo.h6);
                content.AddComponentParameter(6, "Class", "mb-3");
                content.AddComponentParameter(7, "ChildContent", (RenderFragment)(title => title.AddContent(8, Title)));
                content.CloseComponent();
            }
            // Adding a null ChildContent renders nothing, so an untitled section with no content
            // is just an empty paper.
            content.AddContent(9, ChildContent);
        }));
        builder.CloseComponent();
    }
}
