using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace PelteDor.Web.Components.Admin.Shared;

/// <summary>
/// Admin 화면에서 검색 결과나 표 데이터를 감싸는 기본 패널
/// 로딩 상태에 따라 스켈레톤(로딩 중 표시)을 자동으로 표시
/// </summary>
public class AdminDataPanel : ComponentBase
{
    /// <summary>
    /// 로딩 상태 (기본값: false)
    /// true일 경우:
    /// 1. SkeletonContent가 제공되면 해당 컨텐츠 표시
    /// 2. 제공되지 않으면 기본 AdminSkeletonRows 표시
    /// false일 경우: ChildContent(실제 데이터) 표시
    /// </summary>
    [Parameter] public bool Loading { get; set; }
    
    /// <summary>
    /// 실제 데이터 영역 컨텐츠
    /// Loading이 false일 때 MudPaper 내부에 표시됨
    /// </summary>
    [Parameter] public RenderFragment? ChildContent { get; set; }

    /// <summary>
    /// 로딩 중 표시할 스켈레톤 컨텐츠(선택사항)
    /// 예: AdminSkeletonRows, AdminSkeletonCards 등의 Blazor 컴포넌트
    /// </summary>
    [Parameter] public RenderFragment? SkeletonContent { get; set; }

    /// <summary>
    /// MudPaper 안에 로딩 상태에 따라 스켈레톤 또는 실제 컨텐츠 렌더링
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudPaper>(0);
        builder.AddComponentParameter(1, "Class", "admin-surface");
        builder.AddComponentParameter(2, "Elevation", 0);
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(content =>
        {
            // Loading takes precedence: while true, ChildContent is never rendered, even if it is
            // supplied.
            if (Loading)
            {
                if (SkeletonContent != null)
                {
                    content.AddContent(4, SkeletonContent);
                }
                else
                {
                    // With no custom skeleton, AdminSkeletonRows is the fallback, so a loading
                    // panel is never empty.
                    content.OpenComponent<AdminSkeletonRows>(5);
                    content.CloseComponent();
                }
            }
            else if (ChildContent != null)
            {
                content.AddContent(6, ChildContent);
            }
        }));
        builder.CloseComponent();
    }
}
