using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace PelteDor.Web.Components.Admin.Shared;

/// <summary>
/// Admin 등록/수정 화면의 공통 편집 영역
/// AdminDataPanel을 감싸서 일관된 폼 UI 제공
/// </summary>
public class AdminEditorPanel : ComponentBase
{
    /// <summary>
    /// 로딩 상태(기본값: false)
    /// true일 경우:
    /// 1. SkeletonContent가 제공되면 해당 컨텐츠 표시
    /// 2. 제공되지 않으면 AdminDataPanel의 기본 스켈레톤 표시
    /// False일 경우: ChildContent(실제 폼) 표시
    /// </summary>
    [Parameter] public bool Loading { get; set; }
    
    /// <summary>
    /// 폼 입력 필드 및 컨텐츠(선택사항)
    /// 여러 AdminFormSection, 입력 필드, 버튼 등을 포함
    /// </summary>
    [Parameter] public RenderFragment? ChildContent { get; set; }
    
    /// <summary>
    /// 로딩 중 표시할 스켈레톤 컨텐츠(선택사항)
    /// 예: AdminSkeletonRows, AdminSkeletonForm 등의 Blazor 컴포넌트
    /// ChildContent 대신 이 컨텐츠를 AdminDataPanel에 전달해 로딩 표현 커스터마이징 가능
    /// </summary>
    [Parameter] public RenderFragment? SkeletonContent { get; set; }

    /// <summary>
    /// AdminDataPanel 안에 편집 영역 컨테이너 렌더링
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The editor's shell div is built inside the ChildContent fragment, so it only appears
        // once loading ends; skeletons render without the admin-editor-panel-shell wrapper.
        builder.OpenComponent<AdminDataPanel>(0);
        builder.AddComponentParameter(1, "Loading", Loading);
        builder.AddComponentParameter(2, "SkeletonContent", SkeletonContent);
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenElement(4, "div");
            content.AddAttribute(5, "class", "admin-editor-panel-shell");
            // ChildContent may be null; the wrapper div is still emitted, so panel styling stays
            // in place around an empty form.
            content.AddContent(6, ChildContent);
            content.CloseElement();
        }));
        builder.CloseComponent();
    }
}
