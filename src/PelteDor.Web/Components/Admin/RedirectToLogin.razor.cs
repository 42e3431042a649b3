using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace PelteDor.Web.Components.Admin;

/// <summary>
/// 비로그인 사용자를 로그인 화면으로 보낸다.
/// 만료된 로컬 토큰에서 빠져나올 수 있도록 보호된 화면으로 돌아오는 경로도 함께 전달한다.
/// </summary>
public class RedirectToLogin : ComponentBase
{
    private const string AdminLoginPath = "/peltedor/admin/login";

    [Inject]
    private IJSRuntime Js { get; set; } = null!;

    [Inject]
    private NavigationManager Navigation { get; set; } = null!;

    /// <summary>
    /// This runs only on the first render, because navigating away more than once would loop.
    /// </summary>
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (!firstRender)
        {
            return;
        }

        // The stored token is cleared before redirecting, so an expired token cannot keep the user
        // stuck on a protected route.
        await Js.InvokeVoidAsync("peltedorAdminSession.clearAuthToken");
        // The path is made relative to the base and escaped, so an address like
        // 'admin/inquiries/5?x=1' travels as a single query value.
        var returnUrl = Uri.EscapeDataString(Navigation.ToBaseRelativePath(Navigation.Uri));
        // replace: true keeps the protected URL out of browser history, so Back does not bounce
        // straight into this redirect again.
        Navigation.NavigateTo($"{AdminLoginPath}?returnUrl={returnUrl}", forceLoad: false, replace: true);
    }
}
