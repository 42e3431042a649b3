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
    #line (1,2)-(1,34) "D:\DEV\tax-demo\src\PelteDor.Web\Pages\Portal\ExternalCallback.cshtml"
using PelteDor.Web.Pages.Portal

    #line default
    #line hidden
    ;
    #line (2,2)-(2,29) "D:\DEV\tax-demo\src\PelteDor.Web\Pages\Portal\ExternalCallback.cshtml"
using PelteDor.Domain.Entities

    #line default
    #line hidden
    ;
    #line (4,2)-(4,29) "D:\DEV\tax-demo\src\PelteDor.Web\Pages\Portal\ExternalCallback.cshtml"
using Microsoft.AspNetCore.Mvc.RazorPages

    #line default
    #line hidden
    ;
    #line (5,2)-(5,36) "D:\DEV\tax-demo\src\PelteDor.Web\Pages\Portal\ExternalCallback.cshtml"
using Microsoft.AspNetCore.Authentication

    #line default
    #line hidden
    ;
    #line (6,2)-(6,31) "D:\DEV\tax-demo\src\PelteDor.Web\Pages\Portal\ExternalCallback.cshtml"
using Microsoft.AspNetCore.Mvc

    #line default
    #line hidden
    ;
    #nullable disable
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("RouteTemplate", "/portal/external-callback")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("Identifier", "/Pages/Portal/ExternalCallback.cshtml")]
    [global::System.Runtime.CompilerServices.CreateNewOnMetadataUpdateAttribute]
    internal sealed class Pages_Portal_ExternalCallback : global::Microsoft.AspNetCore.Mvc.RazorPages.Page
    {
        #pragma warning disable 1998
    public async override global::System.Threading.Tasks.Task ExecuteAsync()
    {
        ViewData["Title"] = "포털 인증 처리";
        WriteLiteral(@"
<section class=""container py-5"">
    <div class=""alert alert-info"">인증을 처리하는 중입니다...</div>
</section>
");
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
        public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<PelteDor.Web.Pages.Portal.ExternalCallbackModel> Html { get; private set; } = default!;
        #nullable disable
        #nullable restore
        public global::Microsoft.AspNetCore.Mvc.ViewFeatures.ViewDataDictionary<PelteDor.Web.Pages.Portal.ExternalCallbackModel> ViewData => (global::Microsoft.AspNetCore.Mvc.ViewFeatures.ViewDataDictionary<PelteDor.Web.Pages.Portal.ExternalCallbackModel>)PageContext?.ViewData;
        #nullable disable
        #nullable restore
        public PelteDor.Web.Pages.Portal.ExternalCallbackModel Model => ViewData.Model;
        #nullable disable
    }
}
#pragma warning restore 1591
