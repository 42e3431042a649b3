#pragma warning disable 1591

namespace AspNetCoreGeneratedDocument
{
    #line default
    using System;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.AspNetCore.Mvc.ViewFeatures;
    using Microsoft.AspNetCore.Mvc.RazorPages;
    #line default
    #line hidden

    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("Identifier", "/Pages/Sitemap.cshtml")]
    [global::System.Runtime.CompilerServices.CreateNewOnMetadataUpdateAttribute]
    #nullable restore
    internal sealed class Pages_Sitemap : global::Microsoft.AspNetCore.Mvc.RazorPages.Page
    #nullable disable
    {
        #pragma warning disable 1998
        public async override global::System.Threading.Tasks.Task ExecuteAsync()
        {
#nullable restore
#line (1,2)-(5,33) "D:\Projects\PelteDor\PelteDor.Web\Pages\Sitemap.cshtml"

Layout = null;
Response.ContentType = "application/xml";

#line default
#line hidden
#nullable disable
            WriteLiteral("<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<urlset xmlns=\"http://www.sitemaps.org/schemas/sitemap/0.9\">\n");
#nullable restore
#line 17 "D:\Projects\PelteDor\PelteDor.Web\Pages\Sitemap.cshtml"
     foreach (string url in Model.Urls)
    {

#line default
#line hidden
#nullable disable
            WriteLiteral("        <url>\n            <loc>");
#nullable restore
#line 20 "D:\Projects\PelteDor\PelteDor.Web\Pages\Sitemap.cshtml"
             Write(url);

#line default
#line hidden
#nullable disable
            WriteLiteral("</loc>\n            <lastmod>");
#nullable restore
#line 21 "D:\Projects\PelteDor\PelteDor.Web\Pages\Sitemap.cshtml"
                 Write(DateTime.UtcNow.ToString("yyyy-MM-dd"));

#line default
#line hidden
#nullable disable
            WriteLiteral("</lastmod>\n        </url>\n");
#nullable restore
#line 23 "D:\Projects\PelteDor\PelteDor.Web\Pages\Sitemap.cshtml"
    }

#line default
#line hidden
#nullable disable
            WriteLiteral("</urlset>\n");
        }
        #pragma warning restore 1998
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IModelExpressionProvider ModelExpressionProvider { get; private set; } = default!;
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IUrlHelper Url { get; private set; } = default!;
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IViewComponentHelper Component { get; private set; } = default!;
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IJsonHelper Json { get; private set; } = default!;
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<PelteDor.Web.Pages.SitemapModel> Html { get; private set; } = default!;
        public global::Microsoft.AspNetCore.Mvc.ViewFeatures.ViewDataDictionary<PelteDor.Web.Pages.SitemapModel> ViewData => (global::Microsoft.AspNetCore.Mvc.ViewFeatures.ViewDataDictionary<PelteDor.Web.Pages.SitemapModel>)PageContext?.ViewData!;
        public PelteDor.Web.Pages.SitemapModel Model => ViewData.Model;
    }
}
#pragma warning restore 1591
