using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace PelteDor.Web.Components.Admin.Shared;

/// <summary>
/// 관리자 대시보드의 KPI/통계 요약 카드.
/// 클릭하면 OnClick 콜백을 실행합니다.
/// </summary>
public class AdminMetricCard : ComponentBase
{
    /// <summary>카드 수치 값. 강조 표시됩니다.</summary>
    [Parameter, EditorRequired] public object Value { get; set; } = null!;

    /// <summary>카드 라벨 (ex: "대기 중인 배차").</summary>
    [Parameter, EditorRequired] public string Label { get; set; } = "";

    /// <summary>캡션 — 맥락 보충 설명 (ex: "승인 대기").</summary>
    [Parameter, EditorRequired] public string Caption { get; set; } = "";

    /// <summary>카드에 추가로 적용되는 CSS 클래스 이름.</summary>
    [Parameter, EditorRequired] public string Accent { get; set; } = "";

    /// <summary>지표 아이콘 (텍스트로 표시).</summary>
    [Parameter, EditorRequired] public string Icon { get; set; } = "";

    /// <summary>강조값 글색 (기본값: "inherit").</summary>
    [Parameter] public string ValueColor { get; set; } = "inherit";

    /// <summary>강조 아이콘 색 (기본값: "inherit").</summary>
    [Parameter] public string IconColor { get; set; } = "inherit";

    /// <summary>클릭 시 실행되는 콜백.</summary>
    [Parameter] public EventCallback OnClick { get; set; }

    /// <summary>
    /// 라벨, 값, 아이콘, 캡션으로 구성된 카드 렌더링
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        // Accent is concatenated as is; an empty Accent leaves a double space, which browsers
        // ignore.
        builder.AddAttribute(1, "class", "admin-metric-card " + Accent + " cursor-pointer");
        // The card is always clickable and styled cursor-pointer; with no OnClick bound, the click
        // does nothing.
        builder.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClick));

        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "admin-metric-card-body");

        builder.OpenElement(5, "span");
        builder.AddAttribute(6, "class", "admin-metric-card-label");
        builder.AddContent(7, Label);
        builder.CloseElement();

        builder.OpenElement(9, "div");
        builder.AddAttribute(10, "class", "admin-metric-card-value-row");

        builder.OpenElement(11, "span");
        builder.AddAttribute(12, "class", "admin-metric-card-value");
        // The colors go straight into inline CSS, so they must be valid CSS color values such as
        // "inherit" or "#c00"; an invalid value is ignored by the browser.
        builder.AddAttribute(13, "style", "color: " + ValueColor + ";");
        // Value is an object, rendered with its string form; the default is null!, so a missing
        // Value renders nothing here.
        builder.AddContent(14, Value);
        builder.CloseElement();

        builder.OpenElement(16, "span");
        builder.AddAttribute(17, "class", "admin-metric-card-icon");
        builder.AddAttribute(18, "style", "color: " + IconColor + ";");
        // Icon is shown as text, not as an SVG path as in the other components, so path markup
        // passed here would show as literal text.
        builder.AddContent(19, Icon);
        builder.CloseElement();

        builder.CloseElement();

        builder.OpenElement(21, "span");
        builder.AddAttribute(22, "class", "admin-metric-card-caption");
        builder.AddContent(23, Caption);
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
    }
}
