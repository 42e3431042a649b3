using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace PelteDor.Web.Components.Admin.Shared;

/// <summary>
/// 관리자 폼에서 사용하는 버튼 그룹
/// 저장/수정 버튼과 취소 버튼을 제공하며, 저장 중 로딩 상태를 함께 관리
/// </summary>
public class AdminFormActions : ComponentBase
{
    /// <summary>
    /// 저장/수정 버튼 텍스트(필수, 기본값: 저장)
    /// 등록 화면: "등록", 수정 화면: "수정" 등으로 설정
    /// </summary>
    [Parameter, EditorRequired] public string SubmitText { get; set; } = "저장";
    
    /// <summary>
    /// 저장 중 로딩 상태(기본값: 저장 중...)
    /// IsSubmitting이 true일 때 SubmitText 대신 표시되는 텍스트
    /// </summary>
    [Parameter] public string LoadingText { get; set; } = "저장 중...";
    
    /// <summary>
    /// 취소 버튼 텍스트(기본값: 취소)
    /// </summary>
    [Parameter] public string CancelText { get; set; } = "취소";
    
    /// <summary>
    /// 저장 버튼에 표시할 아이콘 SVG path(선택사항)
    /// MudIcon에 전달될 SVG path 문자열
    /// 예: 체크 아이콘, 저장 아이콘 등
    /// 아이콘 추가: https://icon-sets.iconify.design/mdi
    /// </summary>
    [Parameter] public string? SubmitIcon { get; set; }
    
    /// <summary>
    /// 저장 버튼 스타일 Variant(기본값: Filled)
    /// Variant.Filled, Variant.Outlined, Variant.Text 중 선택
    /// </summary>
    [Parameter] public Variant SubmitVariant { get; set; } = Variant.Filled;
    
    /// <summary>
    /// 저장 버튼 색상(기본값: Color.Primary)
    /// Color.Primary, Color.Secondary, Color.Success, Color.Error, Color.Warning, Color.Info 등
    /// </summary>
    [Parameter] public Color SubmitColor { get; set; } = Color.Primary;
    
    /// <summary>
    /// 저장 버튼 클릭 시 실행되는 콜백
    /// </summary>
    [Parameter] public EventCallback OnSubmit { get; set; }
    
    /// <summary>
    /// 취소 버튼 클릭 시 실행되는 콜백(선택사항)
    /// 지정하지 않으면 취소 버튼이 표시되지 않음
    /// </summary>
    [Parameter] public EventCallback OnCancel { get; set; }
    
    /// <summary>
    /// 폼 제출 중 상태(저장 중 true)
    /// true이면 저장 버튼이 비활성화되고 LoadingText가 표시됨
    /// </summary>
    [Parameter] public bool IsSubmitting { get; set; }

    /// <summary>
    /// 저장 버튼과 (콜백이 있을 때) 취소 버튼 렌더링
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex gap-2");

        builder.OpenComponent<MudButton>(2);
        builder.AddComponentParameter(3, "Variant", SubmitVariant);
        builder.AddComponentParameter(4, "Color", SubmitColor);
        // A null SubmitIcon is passed as is, and the button then renders without a start icon.
        builder.AddComponentParameter(5, "StartIcon", SubmitIcon);
        builder.AddComponentParameter(6, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnSubmit));
        // Disabling while IsSubmitting blocks repeated clicks that would fire OnSubmit twice; the
        // parent must reset IsSubmitting to re-enable the button.
        builder.AddComponentParameter(7, "Disabled", IsSubmitting);
        // The label switches with IsSubmitting; for example, the defaults show "저장" when false and
        // "저장 중..." when true.
        builder.AddComponentParameter(8, "ChildContent", (RenderFragment)(content => content.AddContent(9, IsSubmitting ? LoadingText : SubmitText)));
        builder.CloseComponent();

        // The cancel button renders only when the parent bound OnCancel; an EventCallback left at
        // its default has no delegate.
        if (OnCancel.HasDelegate)
        {
            builder.OpenComponent<MudButton>(10);
            builder.AddComponentParameter(11, "Variant", Variant.Outlined);
            builder.AddComponentParameter(12, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnCancel));
            builder.AddComponentParameter(13, "ChildContent", (RenderFragment)(content => content.AddContent(14, CancelText)));
            builder.CloseComponent();
        }

        builder.CloseElement();
    }
}
