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
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("Identifier", "/Pages/Privacy.cshtml")]
    [global::System.Runtime.CompilerServices.CreateNewOnMetadataUpdateAttribute]
    internal sealed class Pages_Privacy : global::Microsoft.AspNetCore.Mvc.RazorPages.Page
    {
        #pragma warning disable 1998
    public async override global::System.Threading.Tasks.Task ExecuteAsync()
    {
        ViewData["Title"] = "개인정보처리방침 | 김서연 세무회계";
        ViewData["Description"] = "김서연 세무회계의 개인정보 수집·이용·보관에 관한 방침을 안내합니다.";
        WriteLiteral(@"
<div class=""container py-5"" style=""max-width:800px"">
    <h1 class=""h3 fw-bold mb-4"">개인정보처리방침</h1>
    <p class=""text-muted mb-4"">최종 수정일: 2026년 6월 27일</p>

    <p>김서연 세무회계(이하 ""사무소"")는 「개인정보 보호법」에 따라 고객의 개인정보를 보호하고, 관련 불만을 신속하게 처리하기 위해 아래와 같이 개인정보처리방침을 수립·공개합니다.</p>

    <hr class=""my-4"" />

    <h2 class=""h5 fw-bold mt-4 mb-2"">1. 수집하는 개인정보 항목</h2>
    <ul>
        <li><strong>필수:</strong> 성명, 연락처(전화번호)</li>
        <li><strong>선택:</strong> 이메일 주소, 문의 내용</li>
        <li><strong>자동 수집:</strong> 접속 IP 주소, 접속 일시</li>
    </ul>

    <h2 class=""h5 fw-bold mt-4 mb-2"">2. 개인정보의 수집·이용 목적</h2>
    <ul>
        <li>세무·부동산·가족자산 상담 신청 접수 및 답변</li>
        <li>서비스 이용 문의에 대한 회신</li>
        <li>서비스 품질 향상을 위한 통계 분석 (비식별화 처리)</li>
    </ul>

    <h2 class=""h5 fw-bold mt-4 mb-2"">3. 개인정보의 보유 및 이용 기간</h2>
    <p>상담 완료 후 <strong>3년</strong>간 보관 후 파기합니다. 단, 관계 법령에 따라 보관이 필요한 경우 해당 기간 동안 보관합니다.</p>
    <ul>
        <li>전자상거래 기록: 5년 (전자상거래 등에서의 소비자 보호에 관한 법률)</li>
        <li>세금계산서 관련 자료: 5년 (부가가치세법)</li>");
        WriteLiteral("\r\n    </ul>\r\n\r\n    <h2 class=\"h5 fw-bold mt-4 mb-2\">4. 개인정보의 제3자 제공</h2>\r\n    <p>사무소는 원칙적으로 고객의 개인정보를 외부에 제공하지 않습니다. 다만, 다음의 경우에는 예외로 합니다.</p>\r\n    <ul>\r\n        <li>고객이 동의한 경우</li>\r\n        <li>법령의 규정에 의거하거나, 수사 목적으로 법령에 정해진 절차와 방법에 따라 수사기관이 요구하는 경우</li>\r\n    </ul>\r\n\r\n    <h2 class=\"h5 fw-bold mt-4 mb-2\">5. 개인정보의 파기</h2>\r\n    <p>보유 기간이 경과하거나 처리 목적이 달성된 경우 지체 없이 파기합니다.</p>\r\n    <ul>\r\n        <li><strong>전자 파일 형태:</strong> 복구 불가능한 방법으로 영구 삭제</li>\r\n        <li><strong>종이 문서:</strong> 분쇄기 파기 또는 소각</li>\r\n    </ul>\r\n\r\n    <h2 class=\"h5 fw-bold mt-4 mb-2\">6. 정보주체의 권리·의무</h2>\r\n    <p>고객은 언제든지 다음 권리를 행사할 수 있습니다.</p>\r\n    <ul>\r\n        <li>개인정보 열람 요구</li>\r\n        <li>오류 등이 있을 경우 정정 요구</li>\r\n        <li>삭제 요구</li>\r\n        <li>처리 정지 요구</li>\r\n    </ul>\r\n    <p>권리 행사는 아래 연락처로 서면, 전화, 이메일로 요청하시면 지체 없이 조치하겠습니다.</p>\r\n\r\n    <h2 class=\"h5 fw-bold mt-4 mb-2\">7. 개인정보 보호책임자</h2>\r\n    <table class=\"table table-bordered mt-2\" style=\"max-width:400px\">\r\n        <tbody>\r\n            <tr><th>성명</th><td>김서연</td></tr>\r\n            <tr><");
        WriteLiteral(@"th>직책</th><td>세무사</td></tr>
            <tr><th>연락처</th><td>010-1234-5678</td></tr>
            <tr><th>이메일</th><td>contact@taxoffice.example</td></tr>
        </tbody>
    </table>

    <h2 class=""h5 fw-bold mt-4 mb-2"">8. 개인정보 처리방침 변경</h2>
    <p>이 개인정보처리방침은 2026년 6월 27일부터 적용되며, 변경 시 홈페이지 공지를 통해 안내합니다.</p>

    <div class=""mt-5"">
        <a href=""/peltedor"" class=""btn btn-outline-primary"">홈으로 돌아가기</a>
    </div>
</div>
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
        public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<PelteDor.Web.Pages.PrivacyModel> Html { get; private set; } = default!;
        #nullable disable
        #nullable restore
        public global::Microsoft.AspNetCore.Mvc.ViewFeatures.ViewDataDictionary<PelteDor.Web.Pages.PrivacyModel> ViewData => (global::Microsoft.AspNetCore.Mvc.ViewFeatures.ViewDataDictionary<PelteDor.Web.Pages.PrivacyModel>)PageContext?.ViewData;
        #nullable disable
        #nullable restore
        public PelteDor.Web.Pages.PrivacyModel Model => ViewData.Model;
        #nullable disable
    }
}
#pragma warning restore 1591
