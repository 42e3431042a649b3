using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace PelteDor.Web.Components.Admin.Shared;

/// <summary>
/// Admin CRUD 페이지의 공통 쉘(레이아웃)
/// Blazor 컴포넌트로, 아이브로, 제목, 부제목, 폼 영역, 로딩 상태 등을 관리
/// </summary>
public class AdminCrudPageShell : ComponentBase
{
    /// <summary>
    /// 페이지 부제목(선택사항)
    /// 입력 시 제목 아래에 보조 설명으로 표시됨
    /// </summary>
    [Parameter] public string? Subtitle { get; set; }
    
    /// <summary>
    /// 페이지 제목(필수)
    /// 예: "관리자 조회", "당일 승인 결과" 등
    /// </summary>
    [Parameter, EditorRequired] public string Title { get; set; } = "";

    /// <summary>
    /// 페이지 상단 아이브로(필수)
    /// 예: "ADMINISTRATORS", "REQUESTS" 등 담당 주제를 나타냄
    /// </summary>
    [Parameter, EditorRequired] public string Eyebrow { get; set; } = "";
    /// <summary>
    /// 취소 버튼 텍스트(기본값: 취소)
    /// </summary>
    [Parameter] public string CancelText { get; set; } = "취소";
    /// <summary>
    /// 취소 버튼 클릭 시 실행되는 콜백(필수)
    /// 폼을 닫거나 이전 상태로 돌아갈 때 사용
    /// </summary>
    [Parameter, EditorRequired] public EventCallback OnCancel { get; set; }

    /// <summary>
    /// 폼 로딩 상태(선택사항, 기본값: false)
    /// true일 경우:
    /// 1. SkeletonContent가 제공되면 해당 컨텐츠 표시
    /// 2. 제공되지 않으면 기본 AdminSkeletonRows 표시
    /// </summary>
    [Parameter] public bool Loading { get; set; }

    /// <summary>
    /// 로딩 중 표시할 스켈레톤 컨텐츠(선택사항)
    /// 예: AdminSkeletonRows, AdminSkeletonCards 등의 Blazor 컴포넌트
    /// </summary>
    [Parameter] public RenderFragment? SkeletonContent { get; set; }
    /// <summary>
    /// 폼 영역 컨텐츠(선택사항)
    /// AdminEditorPanel 내부에 보여질 폼 컴포넌트나 입력 필드들
    /// </summary>
    [Parameter] public RenderFragment? ChildContent { get; set; }

    /// <summary>
    /// 상단 헤더(아이브로, 제목, 부제목, 취소 버튼)와 편집 영역 렌더링
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers are fixed literals so the diff engine can match frames across renders;
        // the conditional subtitle keeps its own numbers (14-18), so toggling it never shifts the
        // numbers of the button after it.
        builder.OpenElement(0, "section");
        builder.AddAttribute(1, "class", "admin-page-hero");

        builder.OpenElement(2, "div");

        builder.OpenComponent<MudText>(3);
        builder.AddComponentParameter(4, "Typo", Typo.caption);
        builder.AddComponentParameter(5, "Class", "admin-eyebrow");
        // Each ChildContent lambda captures the current parameter value at render time, so a new
        // Title or Eyebrow only shows after the parent re-renders this shell.
        builder.AddComponentParameter(6, "ChildContent", (RenderFragment)(content => content.AddContent(7, Eyebrow)));
        builder.CloseComponent();

        builder.OpenComponent<MudText>(9);
        builder.AddComponentParameter(10, "Typo", Typo.h4);
        builder.AddComponentParameter(11, "Class", "admin-page-title");
        builder.AddComponentParameter(12, "ChildContent", (RenderFragment)(content => content.AddContent(13, Title)));
        builder.CloseComponent();

        // A whitespace-only subtitle is treated as absent, so no empty body2 line takes up
        // vertical space.
        if (!string.IsNullOrWhiteSpace(Subtitle))
        {
            builder.OpenComponent<MudText>(14);
            builder.AddComponentParameter(15, "Typo", Typo.body2);
            builder.AddComponentParameter(16, "Class", "admin-page-subtitle");
            builder.AddComponentParameter(17, "ChildContent", (RenderFragment)(content => content.AddContent(18, Subtitle)));
            builder.CloseComponent();
        }

        builder.CloseElement();

        // The cancel button sits as a sibling of the text div inside the hero section, which lets
        // the section's layout place it beside the title block.
        builder.OpenComponent<MudButton>(20);
        builder.AddComponentParameter(21, "Variant", Variant.Outlined);
        builder.AddComponentParameter(22, "StartIcon", Icons.Material.Filled.Close);
        // The callback is rebound on every render, so a replaced OnCancel takes effect at the next
        // render; without a delegate the click does nothing.
        builder.AddComponentParameter(23, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnCancel));
        builder.AddComponentParameter(24, "ChildContent", (RenderFragment)(content => content.AddContent(25, CancelText)));
        builder.CloseComponent();

        builder.CloseElement();

        // Loading and SkeletonContent are passed straight through; AdminDataPanel, under
        // AdminEditorPanel, decides between skeleton and content.
        builder.OpenComponent<AdminEditorPanel>(27);
        builder.AddComponentParameter(28, "Loading", Loading);
        builder.AddComponentParameter(29, "SkeletonContent", SkeletonContent);
        // Wrapping ChildContent in a new fragment means the panel always gets a non-null fragment,
        // even when ChildContent is null.
        builder.AddComponentParameter(30, "ChildContent", (RenderFragment)(content => content.AddContent(31, ChildContent)));
        builder.CloseComponent();
    }
}
