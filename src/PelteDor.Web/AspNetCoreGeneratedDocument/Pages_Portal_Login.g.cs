#pragma warning disable 1591

namespace AspNetCoreGeneratedDocument
{
    #line default
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using global::System.Threading.Tasks;
    using global::Microsoft.AspNetCore.Antiforgery;
    using global::Microsoft.AspNetCore.Components;
    using global::Microsoft.AspNetCore.Components.Forms;
    using global::Microsoft.AspNetCore.Components.Routing;
    using global::Microsoft.AspNetCore.Components.Web;
    using global::Microsoft.AspNetCore.Components.Web.Virtualization;
    using global::Microsoft.AspNetCore.Http;
    using global::Microsoft.AspNetCore.Mvc;
    using global::Microsoft.AspNetCore.Mvc.Rendering;
    using global::Microsoft.AspNetCore.Mvc.ViewFeatures;
    using global::Microsoft.AspNetCore.Routing;
    using global::Microsoft.JSInterop;
    using PelteDor.Web;
    using PelteDor.Web.Components;
    using PelteDor.Web.Components.Admin;
    using PelteDor.Web.Components.Common;
    using PelteDor.Web.Middleware;
    #nullable restore
    #line (2,9)-(2,24) "D:\DEV\tax-demo\src\PelteDor.Web\Pages\_ViewImports.cshtml"
using System

    #line default
    #line hidden
    ;
    #line (2,9)-(2,28) "D:\DEV\tax-demo\src\PelteDor.Web\Pages\_ViewImports.cshtml"
using System.Linq

    #line default
    #line hidden
    ;
    #line (3,9)-(3,30) "D:\DEV\tax-demo\src\PelteDor.Web\Pages\_ViewImports.cshtml"
using System.Text.Json

    #line default
    #line hidden
    ;
    #line (5,9)-(5,22) "D:\DEV\tax-demo\src\PelteDor.Web\Pages\_ViewImports.cshtml"
using System.Security.Claims

    #line default
    #line hidden
    ;
    #line (1,2)-(1,34) "D:\DEV\tax-demo\src\PelteDor.Web\Pages\Portal\Login.cshtml"
using PelteDor.Web.Pages.Portal

    #line default
    #line hidden
    ;
    #line (2,2)-(2,29) "D:\DEV\tax-demo\src\PelteDor.Web\Pages\Portal\Login.cshtml"
using PelteDor.Domain.Entities

    #line default
    #line hidden
    ;
    #line (4,2)-(4,29) "D:\DEV\tax-demo\src\PelteDor.Web\Pages\Portal\Login.cshtml"
using Microsoft.AspNetCore.Mvc.RazorPages

    #line default
    #line hidden
    ;
    #line (5,2)-(5,36) "D:\DEV\tax-demo\src\PelteDor.Web\Pages\Portal\Login.cshtml"
using Microsoft.AspNetCore.Authentication

    #line default
    #line hidden
    ;
    #line (6,2)-(6,31) "D:\DEV\tax-demo\src\PelteDor.Web\Pages\Portal\Login.cshtml"
using Microsoft.AspNetCore.Mvc

    #line default
    #line hidden
    ;
    #nullable disable
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("RouteTemplate", "/portal/login")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("Identifier", "/Pages/Portal/Login.cshtml")]
    [global::System.Runtime.CompilerServices.CreateNewOnMetadataUpdateAttribute]
    internal sealed class Pages_Portal_Login : global::Microsoft.AspNetCore.Mvc.RazorPages.Page
    {
        #pragma warning disable 1998
    public async override global::System.Threading.Tasks.Task ExecuteAsync()
    {
        ViewData["Title"] = "고객 포털 로그인";
        ViewData["Description"] = "고객 포털 로그인 페이지입니다.";
        ViewData["CanonicalUrl"] = $"{Request.Scheme}://{Request.Host}/peltedor/portal/login";
        WriteLiteral("\r\n<section class=\"container py-5\" style=\"max-width: 560px;\">\r\n    <h1 class=\"h3 fw-bold mb-4\">고객 포털 로그인</h1>\r\n    <div class=\"alert alert-secondary\">\r\n        포털 인증은 다음 단계에서 이메일/비밀번호와 소셜 로그인으로 연결됩니다.\r\n    </div>\r\n");
#nullable restore
#line 21 "D:\DEV\tax-demo\src\PelteDor.Web\Pages\Portal\Login.cshtml"
      if (!string.IsNullOrWhiteSpace(Model.ErrorMessage))
      {

#line default
#line hidden
#nullable disable
        WriteLiteral("        <div class=\"alert alert-danger\">");
        Write(
#nullable restore
#line 23 "D:\DEV\tax-demo\src\PelteDor.Web\Pages\Portal\Login.cshtml"
                                  Model.ErrorMessage

#line default
#line hidden
#nullable disable
        );
        WriteLiteral("</div>\r\n");
#nullable restore
#line 24 "D:\DEV\tax-demo\src\PelteDor.Web\Pages\Portal\Login.cshtml"
      }

#line default
#line hidden
#nullable disable
        WriteLiteral("    <form method=\"post\" class=\"vstack gap-3\">");Write(Html.AntiForgeryToken());WriteLiteral("\r\n        <div>\r\n            <label class=\"form-label\">이메일</label>\r\n            <input class=\"form-control\" name=\"Email\" />\r\n        </div>\r\n        <div>\r\n            <label class=\"form-label\">비밀번호</label>\r\n            <input class=\"form-control\" name=\"Password\" type=\"password\" />\r\n        </div>\r\n        <button class=\"btn btn-dark\" type=\"submit\">로그인</button>\r\n    </form>\r\n    <div class=\"d-grid gap-2 mt-4\">\r\n        <form method=\"post\" action=\"?handler=Google\">");Write(Html.AntiForgeryToken());WriteLiteral("\r\n            <button class=\"btn btn-outline-dark w-100\" type=\"submit\">Google로 로그인</button>\r\n        </form>\r\n        <form method=\"post\" action=\"?handler=Naver\">");Write(Html.AntiForgeryToken());WriteLiteral("\r\n            <button class=\"btn btn-outline-success w-100\" type=\"submit\">Naver로 로그인</button>\r\n        </form>\r\n        <form method=\"post\" action=\"?handler=Kakao\">");Write(Html.AntiForgeryToken());WriteLiteral("\r\n            <button class=\"btn btn-outline-warning w-100\" type=\"submit\">Kakao로 로그인</button>\r\n        </form>\r\n    </div>\r\n</section>\r\n");
    }
        #pragma warning restore 1998
        #nullable restore
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.ViewFeatures.IModelExpressionProvider ModelExpressionProvider { get; private set; } = default!;
        #nullable disable
        #nullable restore
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IUrlHelper Url { get; private set; } = default!;
        #nullable disable
        #nullable restore
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IViewComponentHelper Component { get; private set; } = default!;
        #nullable disable
        #nullable restore
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IJsonHelper Json { get; private set; } = default!;
        #nullable disable
        #nullable restore
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<PelteDor.Web.Pages.Portal.LoginModel> Html { get; private set; } = default!;
        #nullable disable
        #nullable restore
        public global::Microsoft.AspNetCore.Mvc.ViewFeatures.ViewDataDictionary<PelteDor.Web.Pages.Portal.LoginModel> ViewData => (global::Microsoft.AspNetCore.Mvc.ViewFeatures.ViewDataDictionary<PelteDor.Web.Pages.Portal.LoginModel>)PageContext?.ViewData;
        #nullable disable
        #nullable restore
        public PelteDor.Web.Pages.Portal.LoginModel Model => ViewData.Model;
        #nullable disable
    }
}
#pragma warning restore 1591
