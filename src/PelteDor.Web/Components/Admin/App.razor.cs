/*
 * Builds the whole admin HTML page by hand on a RenderTreeBuilder, from the doctype through head
 * and body. Most of the page is constant markup emitted as raw strings. Only HeadOutlet and Routes
 * get the interactive WebAssembly render mode, so they run in the browser. The inline scripts
 * depend on their order in the page: the head script marks login routes, the loading script reads
 * that mark to decide on the overlay, and the last script waits for the session object before
 * calling its setup functions. The theme and the dark-mode flag are fields handed to
 * MudThemeProvider on each render.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace PelteDor.Web.Components.Admin;

/// <summary>
/// Admin App 루트 컴포넌트.
/// MudTheme 생성과 다크모드 상태를 관리.
/// </summary>
public class App : ComponentBase
{
    /// <summary>
    /// Head markup (all but the HeadOutlet) is emitted as one raw string, so its contents are never
    /// diffed by the renderer.
    /// The inline script runs before the body is parsed and sets 'admin-login-route' on the root
    /// element when the path ends with '/admin/login', compared case-insensitively. The loading
    /// script further down depends on that class already being present.
    /// </summary>
    private const string HeadMarkup =
        "<meta charset=\"utf-8\">\n    <meta name=\"viewport\" content=\"width=device-width, initial-scale=1.0\">\n    <title>한결 세무회계 - 관리자</title>\n    <base href=\"/peltedor/\">\n    <link rel=\"icon\" type=\"image/svg+xml\" href=\"/peltedor/favicon.svg\">\n    <link rel=\"alternate icon\" href=\"/peltedor/favicon.ico\">\n    <link href=\"https://fonts.googleapis.com/css2?family=Noto+Sans+KR:wght@400;500;700&display=swap\" rel=\"stylesheet\">\n    <link href=\"https://fonts.googleapis.com/icon?family=Material+Icons\" rel=\"stylesheet\">\n    <link href=\"_content/MudBlazor/MudBlazor.min.css\" rel=\"stylesheet\">\n    <script>\n        window.peltedorAdminBuildVersion = 'unknown';\n        window.peltedorAdminComponent = 'AdminApp';\n        document.documentElement.classList.toggle(\n            'admin-login-route',\n            window.location.pathname.toLowerCase().endsWith('/admin/login'));\n    </script>\n    <link rel=\"stylesheet\" href=\"css/admin.css\">\n    ";

    /// <summary>
    /// Fixed reconnect dialog markup whose id is the one Blazor's client script looks up for a
    /// custom reconnect UI; the text tells the user the app was updated and the page will reload
    /// itself.
    /// </summary>
    private const string ReconnectModalMarkup =
        "<div id=\"components-reconnect-modal\" class=\"admin-reconnect-modal\"><div class=\"admin-reconnect-card\"><strong>연결 재설정 중...</strong>\n            <span>새로운 버전으로 업데이트되었습니다.</span>\n            <span style=\"font-size: 0.85rem; margin-top: 0.5rem; opacity: 0.8;\">자동으로 페이지를 새로고침합니다. 잠시만 기다려주세요.</span></div></div>\n    ";

    /// <summary>
    /// Emitted without the 'show' class, so the overlay appears only when LoadingScript adds it.
    /// </summary>
    private const string LoadingOverlayMarkup =
        "<div id=\"blazor-loading\" class=\"blazor-loading-overlay\"><div class=\"blazor-loading-spinner\"><div class=\"spinner\"></div>\n            <p>로드 중...</p></div></div>\n    ";

    /// <summary>
    /// The check runs once, while the page is first parsed. Later in-app navigation does not re-run
    /// it, so moving from the login page to another admin page without a full reload never brings
    /// up the overlay.
    /// </summary>
    private const string LoadingScript =
        "<script>\n        // 로그인 화면은 prerender로 즉시 표시되므로 스피너가 필요 없다.\n        // 그 외 인증 화면은 WASM 부팅이 끝날 때까지(AdminShell.OnAfterRenderAsync에서 hideLoading 호출)\n        // 스피너를 \"업데이트 스플래시\"로 보여준다.\n        if (!document.documentElement.classList.contains('admin-login-route')) {\n            var loadingOverlay = document.getElementById('blazor-loading');\n            if (loadingOverlay) loadingOverlay.classList.add('show');\n        }\n    </script>\n    ";

    /// <summary>
    /// The absolute '/peltedor/' paths match the base href set in the head. blazor.webassembly.js
    /// is loaded last, after MudBlazor and admin-session.js.
    /// </summary>
    private const string ScriptIncludes =
        "\n    <script src=\"/peltedor/_content/MudBlazor/MudBlazor.min.js\"></script>\n    <script src=\"/peltedor/js/admin-session.js\"></script>\n    <script src=\"/peltedor/_framework/blazor.webassembly.js\"></script>\n    ";

    /// <summary>
    /// The script polls every 50 ms until window.peltedorAdminSession exists, with no limit on
    /// attempts. Each init function is called only if it is defined, so a partial session object
    /// does not throw.
    /// </summary>
    private const string SessionInitScript =
        "<script>\n        // admin-session.js 로드 완료 대기 후 초기화\n        function initSession() {\n            if (window.peltedorAdminSession) {\n                if (typeof window.peltedorAdminSession.initErrorLogging === 'function') {\n                    window.peltedorAdminSession.initErrorLogging();\n                }\n                if (typeof window.peltedorAdminSession.bindLoginForm === 'function') {\n                    window.peltedorAdminSession.bindLoginForm();\n                }\n                if (typeof window.peltedorAdminSession.watchReconnect === 'function') {\n                    window.peltedorAdminSession.watchReconnect();\n                }\n            } else {\n                // admin-session.js가 아직 로드되지 않았으면 재시도\n                setTimeout(initSession, 50);\n            }\n        }\n        initSession();\n    </script>";

    /// <summary>
    /// Starts in light mode and changes only through the IsDarkModeChanged callback wired in
    /// BuildRenderTree; each render passes the current value back to MudThemeProvider.
    /// </summary>
    private bool isDarkMode = false;
    /// <summary>
    /// Only the light palette, border radius and typography are set here, and the dark palette
    /// stays at what MudTheme supplies by itself, so dark mode does not use these colors. Sizes are
    /// in rem: with a 16px root font, default text is .8125 × 16 = 13px and H1 is 1.75 × 16 = 28px.
    /// </summary>
    private MudTheme mudTheme = new MudTheme()
    {
        PaletteLight = new PaletteLight()
        {
            Primary = "#1976D2",
            PrimaryContrastText = "#FFFFFF",
            Secondary = "#2D9F7E",
            SecondaryContrastText = "#FFFFFF",
            Tertiary = "#FF8A50",
            TertiaryContrastText = "#FFFFFF",
            Surface = "#F5F7FA",
            Background = "#FFFFFF",
            BackgroundGray = "#F8F9FB",
            DrawerBackground = "#FFFFFF",
            DrawerText = "#424242",
            AppbarBackground = "#FFFFFF",
            AppbarText = "#424242",
            TextPrimary = "#1A1A1A",
            TextSecondary = "#64748B",
            TextDisabled = "#94A3B8",
            ActionDefault = "#1976D2",
            ActionDisabled = "#BDBDBD",
            Divider = "#E2E8F0",
            DividerLight = "#F1F5F9",
            Error = "#DC2626",
            ErrorContrastText = "#FFFFFF",
            Warning = "#F59E0B",
            WarningContrastText = "#FFFFFF",
            Info = "#06B6D4",
            InfoContrastText = "#FFFFFF",
            Success = "#16A34A",
            SuccessContrastText = "#FFFFFF",
        },
        LayoutProperties = new LayoutProperties()
        {
            DefaultBorderRadius = "6px",
        },
        Typography = new Typography()
        {
            Default = new DefaultTypography()
            {
                FontSize = ".8125rem",
                FontWeight = "400",
                LineHeight = "1.5",
            },
            H1 = new H1Typography()
            {
                FontSize = "1.75rem",
                FontWeight = "600",
                LineHeight = "1.2",
            },
            H2 = new H2Typography()
            {
                FontSize = "1.5rem",
                FontWeight = "600",
                LineHeight = "1.3",
            },
            H3 = new H3Typography()
            {
                FontSize = "1.25rem",
                FontWeight = "600",
                LineHeight = "1.3",
            },
            H4 = new H4Typography()
            {
                FontSize = "1.1rem",
                FontWeight = "600",
                LineHeight = "1.4",
            },
            H5 = new H5Typography()
            {
                FontSize = "0.95rem",
                FontWeight = "500",
                LineHeight = "1.4",
            },
            H6 = new H6Typography()
            {
                FontSize = "0.85rem",
                FontWeight = "500",
                LineHeight = "1.5",
            },
        },
    };

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Blazor has no element for the doctype, so it goes out as raw markup before the html
        // element; without it browsers fall back to quirks mode.
        builder.AddMarkupContent(0, "<!DOCTYPE html>\n");
        builder.OpenElement(1, "html");
        builder.AddAttribute(2, "lang", "ko");
        builder.OpenElement(16, "head");
        // Relative URLs in this markup resolve against the base href, so 'css/admin.css' loads
        // from '/peltedor/css/admin.css'.
        builder.AddMarkupContent(3, HeadMarkup);
        // Page titles and head content set by the routed pages render here, in the browser.
        builder.OpenComponent<Microsoft.AspNetCore.Components.Web.HeadOutlet>(17);
        builder.AddComponentRenderMode(Microsoft.AspNetCore.Components.Web.RenderMode.InteractiveWebAssembly);
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(4, "body");
        builder.AddMarkupContent(5, ReconnectModalMarkup);
        builder.AddMarkupContent(6, LoadingOverlayMarkup);
        // The overlay must come before this script. The script looks the overlay up by id while
        // the page is still being parsed, so if the script came first it would find nothing and
        // its null check would skip showing it.
        builder.AddMarkupContent(7, LoadingScript);

        builder.OpenComponent<MudThemeProvider>(8);
        builder.AddComponentParameter(9, "Theme", mudTheme);
        builder.AddComponentParameter(10, "IsDarkMode", isDarkMode);
        // Writes the new mode back into isDarkMode; because the callback is tied to this
        // component, the next render of App passes the updated value as IsDarkMode, keeping the
        // provider and the field in step.
        builder.AddComponentParameter(11, "IsDarkModeChanged",
            EventCallback.Factory.Create<bool>(this, value => { isDarkMode = value; }));
        builder.CloseComponent();

        builder.AddMarkupContent(12, "\n    ");
        builder.OpenComponent<Routes>(13);
        // Routes runs in the browser, where the stored admin token is, so AuthorizeRouteView sees
        // the signed-in user.
        builder.AddComponentRenderMode(Microsoft.AspNetCore.Components.Web.RenderMode.InteractiveWebAssembly);
        builder.CloseComponent();

        // These tags follow all component output, so the browser has parsed the whole body,
        // including the interactive components, before blazor.webassembly.js runs.
        builder.AddMarkupContent(14, ScriptIncludes);
        // Placed last so initSession starts after the script tags above; its polling covers the
        // case where the session object is still missing at that point.
        builder.AddMarkupContent(15, SessionInitScript);
        builder.CloseElement();

        builder.CloseElement();
    }
}
