#pragma warning disable 1591

namespace AspNetCoreGeneratedDocument
{
    #line default
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.AspNetCore.Mvc.ViewFeatures;
    using Microsoft.AspNetCore.Mvc.RazorPages;
    #line default
    #line hidden

    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("Identifier", "/Pages/Terms.cshtml")]
    [global::System.Runtime.CompilerServices.CreateNewOnMetadataUpdateAttribute]
    #nullable restore
    internal sealed class Pages_Terms : global::Microsoft.AspNetCore.Mvc.RazorPages.Page
    #nullable disable
    {
        #pragma warning disable 1998
        public async override global::System.Threading.Tasks.Task ExecuteAsync()
        {
#nullable restore
#line (1,2)-(3,1) "D:\Projects\PelteDor\PelteDor.Web\Pages\Terms.cshtml"

ViewData["Title"] = "이용약관 | 홍길동 세무회계";
ViewData["Description"] = "홍길동 세무회계 홈페이지 이용약관을 안내합니다.";

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n<div class=\"container py-5\" style=\"max-width:800px\">\r\n    <h1 class=\"h3 fw-bold mb-4\">이용약관</h1>\r\n    <p class=\"text-muted mb-4\">최종 수정일: 2026년 6월 27일 / 시행일: 2026년 6월 27일</p>\r\n\r\n    <h2 class=\"h5 fw-bold mt-4 mb-2\">제1조 (목적)</h2>\r\n    <p>이 약관은 홍길동 세무회계(이하 \"사무소\")가 운영하는 홈페이지(taxoffice.example, 이하 \"사이트\")에서 제공하는 온라인 상담 신청 및 정보 서비스 이용과 관련하여 사무소와 이용자의 권리·의무 및 책임사항을 규정함을 목적으로 합니다.</p>\r\n\r\n    <h2 class=\"h5 fw-bold mt-4 mb-2\">제2조 (정의)</h2>\r\n    <ul>\r\n        <li>\"서비스\"란 사이트에서 제공하는 세무 정보 제공, 상담 신청, 블로그 콘텐츠 열람 등 일체의 서비스를 말합니다.</li>\r\n        <li>\"이용자\"란 사이트에 접속하여 서비스를 이용하는 자를 말합니다.</li>\r\n    </ul>\r\n\r\n    <h2 class=\"h5 fw-bold mt-4 mb-2\">제3조 (약관의 효력 및 변경)</h2>\r\n    <p>이 약관은 사이트 내 게시함으로써 효력이 발생합니다. 사무소는 필요한 경우 약관을 변경할 수 있으며, 변경된 약관은 사이트 공지 후 7일이 경과한 날로부터 효력이 발생합니다.</p>\r" +
                         "\n\r\n    <h2 class=\"h5 fw-bold mt-4 mb-2\">제4조 (서비스 제공)</h2>\r\n    <p>사무소는 다음 서비스를 제공합니다.</p>\r\n    <ul>\r\n        <li>세무·부동산·가족자산 관련 정보 콘텐츠 제공</li>\r\n        <li>온라인 상담 신청 접수</li>\r\n        <li>시즌별 세무 정보 안내</li>\r\n    </ul>\r\n\r\n    <h2 class=\"h5 fw-bold mt-4 mb-2\">제5조 (서비스 이용 시 주의사항)</h2>\r\n    <ul>\r\n        <li>사이트에서 제공하는 세무 정보는 일반적인 안내 목적으로, 개별 사안에 대한 법적 효력을 갖지 않습니다.</li>\r\n        <li>구체적인 세무 처리는 반드시 전문가 상담을 통해 진행하시기 바랍니다.</li>\r\n        <li>이용자는 상담 신청 시 허위 정보를 제공해서는 안 됩니다.</li>\r\n    </ul>\r\n\r\n    <h2 class=\"h5 fw-bold mt-4 mb-2\">제6조 (면책 조항)</h2>\r\n    <p>사무소는 다음 사항에 대해 책임을 지지 않습니다.</p>\r\n    <ul>\r\n        <li>천재지변 또는 이에 준하는 불가항력으로 서비스를 제공할 수 없는 경우</li>\r\n        <li>이용자의 귀책 사유로 인한 서비스 이용 장애</li>\r\n        <li>사이트에서 제공하는 일반 정보를 개별 사안에 적용함으로써 발생하는 손해</li>\r\n    </ul>\r\n\r\n    <h2 class=\"" +
                         "h5 fw-bold mt-4 mb-2\">제7조 (저작권)</h2>\r\n    <p>사이트에 게시된 모든 콘텐츠(글, 이미지, 디자인 등)의 저작권은 사무소 또는 원저작자에게 있으며, 무단 복제·배포를 금합니다.</p>\r\n\r\n    <h2 class=\"h5 fw-bold mt-4 mb-2\">제8조 (준거법 및 재판관할)</h2>\r\n    <p>이 약관에 관한 분쟁은 대한민국 법령을 적용하며, 관할 법원은 민사소송법에 따른 관할 법원으로 합니다.</p>\r\n\r\n    <div class=\"mt-5\">\r\n        <a href=\"/peltedor\" class=\"btn btn-outline-primary\">홈으로 돌아가기</a>\r\n    </div>\r\n</div>\r\n");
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
        public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<PelteDor.Web.Pages.TermsModel> Html { get; private set; } = default!;
        public global::Microsoft.AspNetCore.Mvc.ViewFeatures.ViewDataDictionary<PelteDor.Web.Pages.TermsModel> ViewData => (global::Microsoft.AspNetCore.Mvc.ViewFeatures.ViewDataDictionary<PelteDor.Web.Pages.TermsModel>)PageContext?.ViewData!;
        public PelteDor.Web.Pages.TermsModel Model => ViewData.Model;
    }
}
#pragma warning restore 1591
