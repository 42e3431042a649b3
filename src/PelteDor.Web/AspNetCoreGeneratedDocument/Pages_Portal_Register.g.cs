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
    #line (1,2)-(1,34) "D:\DEV\tax-demo\src\PelteDor.Web\Pages\Portal\Register.cshtml"
using PelteDor.Web.Pages.Portal

    #line default
    #line hidden
    ;
    #line (2,2)-(2,29) "D:\DEV\tax-demo\src\PelteDor.Web\Pages\Portal\Register.cshtml"
using PelteDor.Domain.Entities

    #line default
    #line hidden
    ;
    #line (4,2)-(4,29) "D:\DEV\tax-demo\src\PelteDor.Web\Pages\Portal\Register.cshtml"
using Microsoft.AspNetCore.Mvc.RazorPages

    #line default
    #line hidden
    ;
    #line (5,2)-(5,36) "D:\DEV\tax-demo\src\PelteDor.Web\Pages\Portal\Register.cshtml"
using Microsoft.AspNetCore.Authentication

    #line default
    #line hidden
    ;
    #line (6,2)-(6,31) "D:\DEV\tax-demo\src\PelteDor.Web\Pages\Portal\Register.cshtml"
using Microsoft.AspNetCore.Mvc

    #line default
    #line hidden
    ;
    #nullable disable
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("RouteTemplate", "/portal/register")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("Identifier", "/Pages/Portal/Register.cshtml")]
    [global::System.Runtime.CompilerServices.CreateNewOnMetadataUpdateAttribute]
    internal sealed class Pages_Portal_Register : global::Microsoft.AspNetCore.Mvc.RazorPages.Page
    {
        #pragma warning disable 1998
    public async override global::System.Threading.Tasks.Task ExecuteAsync()
    {
        ViewData["Title"] = "고객 포털 회원가입";
        ViewData["Description"] = "고객 포털 회원가입 페이지입니다.";
        ViewData["CanonicalUrl"] = $"{Request.Scheme}://{Request.Host}/peltedor/portal/register";
        WriteLiteral(@"
<section class=""container py-5"" style=""max-width: 640px;"">
    <h1 class=""h3 fw-bold mb-4"">고객 포털 회원가입</h1>
    <div class=""alert alert-secondary"">
        가입 흐름은 다음 단계에서 이메일/전화번호 검증과 소셜 로그인으로 확장합니다.
    </div>
");if (!string.IsNullOrWhiteSpace(Model.ErrorMessage)) { WriteLiteral("    <div class=\"alert alert-danger\">"); Write(Model.ErrorMessage); WriteLiteral("</div>\r\n"); }WriteLiteral(@"    <form method=""post"" class=""row g-3"">");Write(Html.AntiForgeryToken());WriteLiteral(@"
        <div class=""col-md-6"">
            <label class=""form-label"">이름</label>
            <input class=""form-control"" name=""Name"" />
        </div>
        <div class=""col-md-6"">
            <label class=""form-label"">연락처</label>
            <input class=""form-control"" name=""Phone"" />
        </div>
        <div class=""col-12"">
            <label class=""form-label"">이메일</label>
            <input class=""form-control"" name=""Email"" />
        </div>
        <div class=""col-12"">
            <label class=""form-label"">비밀번호</label>
            <input class=""form-control"" name=""Password"" type=""password"" />
        </div>
        <div class=""col-12"">
            <button class=""btn btn-dark"" type=""submit"">가입하기</button>
        </div>");
        WriteLiteral("\r\n    </form>\r\n</section>\r\n");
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
        public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<PelteDor.Web.Pages.Portal.RegisterModel> Html { get; private set; } = default!;
        #nullable disable
        #nullable restore
        public global::Microsoft.AspNetCore.Mvc.ViewFeatures.ViewDataDictionary<PelteDor.Web.Pages.Portal.RegisterModel> ViewData => (global::Microsoft.AspNetCore.Mvc.ViewFeatures.ViewDataDictionary<PelteDor.Web.Pages.Portal.RegisterModel>)PageContext?.ViewData;
        #nullable disable
        #nullable restore
        public PelteDor.Web.Pages.Portal.RegisterModel Model => ViewData.Model;
        #nullable disable
    }
}
#pragma warning restore 1591
