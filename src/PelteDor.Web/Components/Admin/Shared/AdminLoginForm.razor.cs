using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using MudBlazor;
using PelteDor.Web.Components.Admin.Services;

namespace PelteDor.Web.Components.Admin.Shared;

/// <summary>
/// 관리자 로그인 폼 컴포넌트
/// 로그인 UI 및 "아이디 저장" 기능 제공
/// JavaScript 상호작용을 통해 폼 제출, 로컬 스토리지 관리 처리
/// </summary>
public class AdminLoginForm : ComponentBase
{
    /// <summary>
    /// JavaScript 상호작용용 IJSRuntime
    /// peltedorAdminSession.* 함수 호출
    /// </summary>
    [Inject] private IJSRuntime Js { get; set; } = default!;
    
    /// <summary>
    /// 로컬 스토리지 서비스
    /// "아이디 저장" 체크박스 상태 등을 브라우저 로컬 스토리지에서 조회
    /// </summary>
    [Inject] private ILocalStorageService LocalStorageService { get; set; } = default!;
    
    /// <summary>
    /// 로컬 스토리지에 저장된 이전 사용자명
    /// "아이디 저장" 기능으로 인해 이 값이 username 입력 필드 초기값으로 설정됨
    /// </summary>
    private string rememberedUsername = "";
    
    /// <summary>
    /// 로컬 스토리지에 저장된 "아이디 저장" 체크박스 상태
    /// </summary>
    private bool isRememberChecked = false;
    
    /// <summary>
    /// 폼 입력 준비 상태
    /// JavaScript 이벤트 핸들러 등록 완료 후 true로 변경되어 폼 제출 가능
    /// 초기값 false로 제출 버튼 비활성화
    /// </summary>
    private bool isReady = false;
    
    /// <summary>
    /// 로컬 스토리지의 사용자명 저장 키 상수
    /// </summary>
    private const string RememberedUsernameKey = "admin-remembered-username";
    
    /// <summary>
    /// 로컬 스토리지의 체크박스 상태 저장 키 상수
    /// </summary>
    private const string RememberedCheckboxKey = "admin-remember-checkbox";

    /// <summary>
    /// 로그인 카드와 폼(사용자명, 비밀번호, 아이디 저장, 오류 메시지, 제출 버튼) 렌더링
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudContainer>(0);
        builder.AddComponentParameter(1, "MaxWidth", MaxWidth.Small);
        builder.AddComponentParameter(2, "Class", "admin-login-page d-flex align-center justify-center");
        builder.AddComponentParameter(3, "Style", "min-height: 100vh;");
        builder.AddComponentParameter(4, "ChildContent", (RenderFragment)(container =>
        {
            container.OpenComponent<MudPaper>(5);
            container.AddComponentParameter(6, "Class", "pa-8");
            container.AddComponentParameter(7, "Elevation", 3);
            container.AddComponentParameter(8, "Style", "width: 100%; max-width: 400px;");
            container.AddComponentParameter(9, "ChildContent", (RenderFragment)(paper =>
            {
                paper.OpenComponent<MudText>(10);
                paper.AddComponentParameter(11, "Typo", Typo.h4);
                paper.AddComponentParameter(12, "Class", "mb-6 text-center");
                paper.AddComponentParameter(13, "ChildContent", (RenderFragment)(title => title.AddMarkupContent(14, "관리자 로그인")));
                paper.CloseComponent();

                // This is a plain HTML form with no Blazor submit handler; submission is left to
                // the script bound in OnAfterRenderAsync, which finds it by this id.
                paper.OpenElement(16, "form");
                paper.AddAttribute(17, "id", "admin-login-form");

                // A raw input with only a value attribute: what the user types is never read back
                // into rememberedUsername.
                paper.OpenElement(18, "input");
                paper.AddAttribute(19, "class", "mud-input mud-input-outlined mud-input-root mud-input-root-adorned-start mb-4");
                paper.AddAttribute(20, "style", "width: 100%; min-height: 56px; padding: 16px 14px;");
                paper.AddAttribute(21, "placeholder", "사용자명");
                paper.AddAttribute(22, "autocomplete", "username");
                paper.AddAttribute(23, "name", "username");
                // Once the first render has happened, rememberedUsername is already set by
                // OnInitializedAsync, so the saved name is in the initial markup.
                paper.AddAttribute(24, "value", rememberedUsername);
                paper.CloseElement();

                // Password, checkbox and error block are static markup, so Blazor keeps no state
                // for them; the checkbox is not bound to isRememberChecked.
                paper.AddMarkupContent(25, "\n\n            <input type=\"password\" class=\"mud-input mud-input-outlined mud-input-root mud-input-root-adorned-start mb-4\" style=\"width: 100%; min-height: 56px; padding: 16px 14px;\" placeholder=\"비밀번호\" autocomplete=\"current-password\" name=\"password\">\n\n            ");
                paper.AddMarkupContent(26, "<div class=\"mb-4\"><input class=\"mud-checkbox\" type=\"checkbox\" name=\"rememberMe\">\n                <label style=\"margin-left: 8px; cursor: pointer;\">아이디 저장</label></div>\n\n            ");
                paper.AddMarkupContent(27, "<div class=\"mud-alert mud-alert-filled-error mb-4 login-error-message\" style=\"display:none;\">로그인 중 오류가 발생했습니다.</div>\n\n            ");

                paper.OpenElement(28, "button");
                paper.AddAttribute(29, "type", "submit");
                paper.AddAttribute(30, "id", "admin-login-submit");
                // The button stays disabled until the script binding has succeeded, so a
                // submit cannot bypass the bound handler.
                paper.AddAttribute(31, "disabled", !isReady);
                paper.AddAttribute(32, "class", "mud-button-root mud-button mud-button-filled mud-button-filled-primary mud-elevation-0");
                paper.AddAttribute(33, "style", "width: 100%; min-height: 52px; border: 0; border-radius: 4px; color: white;");
                paper.OpenElement(34, "span");
                paper.AddContent(35, isReady ? "로그인" : "준비 중...");
                paper.CloseElement();
                paper.CloseElement();

                paper.CloseElement();
            }));
            container.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// 컴포넌트 초기화 메서드
    /// 로컬 스토리지에서 이전 사용자명과 체크박스 상태를 미리 조회
    /// Blazor 렌더링 전에 실행되어 초기 폼 값 설정
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        try
        {
            // 로컬 스토리지에서 이전 사용자명 조회
            rememberedUsername = await LocalStorageService.GetItemAsStringAsync(RememberedUsernameKey) ?? "";
            
            // 로컬 스토리지에서 "아이디 저장" 체크박스 상태 조회
            // "true" 문자열과 사용자명이 있을 때만 true 설정 (일관성 유지)
            string rememberedCheckbox = await LocalStorageService.GetItemAsStringAsync(RememberedCheckboxKey) ?? "false";
            // The checkbox state counts only if a username is also stored; "true" with an empty
            // username yields false.
            isRememberChecked = rememberedCheckbox == "true" && !string.IsNullOrEmpty(rememberedUsername);
        }
        catch
        {
            // localStorage 접근 실패 시 초기값으로 설정
            rememberedUsername = "";
            isRememberChecked = false;
        }
    }

    /// <summary>
    /// 컴포넌트 렌더링 후 JavaScript 이벤트 핸들러 등록
    /// firstRender == true일 때만 실행 (초기 렌더링 시 한 번)
    /// peltedorAdminSession.bindLoginForm() 함수가 폼 제출 이벤트 처리
    /// </summary>
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // JS interop is only available after render, and binding listeners twice would duplicate
        // submit handling, so this runs on the first render only.
        if (firstRender)
        {
            // syncRouteClass is awaited before bindLoginForm, so the route class is set before the
            // form handler is attached.
            try
            {
                // 현재 경로에 맞춰 컨테이너 클래스 동기화
                await Js.InvokeVoidAsync("peltedorAdminSession.syncRouteClass");

                // JavaScript 함수 호출: 로그인 폼 이벤트 리스너 등록
                await Js.InvokeVoidAsync("peltedorAdminSession.bindLoginForm");

                // 이벤트 핸들러 등록 완료 후 폼 제출 가능 상태로 설정
                isReady = true;
            }
            catch
            {
                // JavaScript 호출 실패 시 제출 버튼은 비활성 상태로 유지
            }
            finally
            {
                // StateHasChanged is required here because changes made in OnAfterRenderAsync do
                // not trigger a render on their own.
                StateHasChanged();
            }
        }
    }
}
