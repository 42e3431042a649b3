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

    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("Identifier", "/Pages/Services.cshtml")]
    [global::System.Runtime.CompilerServices.CreateNewOnMetadataUpdateAttribute]
    #nullable restore
    internal sealed class Pages_Services : global::Microsoft.AspNetCore.Mvc.RazorPages.Page
    #nullable disable
    {
        #pragma warning disable 1998
        public async override global::System.Threading.Tasks.Task ExecuteAsync()
        {
#nullable restore
#line (1,2)-(3,1) "D:\Projects\PelteDor\PelteDor.Web\Pages\Services.cshtml"

ViewData["Title"] = "주요 서비스 | 홍길동 세무회계";
ViewData["Description"] = "사업자 세무, 부동산 세금, 종합소득세 등 전문 상담 서비스";

#line default
#line hidden
#nullable disable
            WriteLiteral("\n<!-- Breadcrumb Navigation -->\n<nav aria-label=\"breadcrumb\" class=\"py-3\" style=\"background: #F9F7F3; border-bottom: 1px solid #D9D3C4;\">\n    <div class=\"container\">\n        <ol class=\"breadcrumb mb-0\">\n            <li class=\"breadcrumb-item\"><a href=\"/peltedor/\" class=\"text-decoration-none\">홈</a></li>\n            <li class=\"breadcrumb-item active\">서비스</li>\n        </ol>\n    </div>\n</nav>\n\n<div class=\"container py-5\">\n    <div class=\"mb-4\">\n        <a href=\"/peltedor/\" class=\"btn btn-sm btn-outline-secondary\">← 홈으로 돌아가기</a>\n    </div>\n    <h1 class=\"fw-bold mb-5 text-center\">주요 서비스</h1>\n\n    <!-- 사업자 세무 -->\n    <section class=\"mb-5 pb-5 border-bottom\">\n        <div class=\"row align-items-center\">\n            <div class=\"col-md-6 mb-4\">\n                <h2 class=\"fw-bold mb-3\">사업자 세무</h2>\n                <p class=\"lead\">사업 운영 중 발생하는 모든 세무 문제를 전문적으로 처리합니다.</p>\n                <ul class=\"list-unstyled\">\n                    <li class=\"mb-2\">✓ 회계 기장 및 장부 관리</li>\n                    <li class=\"mb-2\">✓ 세금계산서 발급 및 관리</li>\n           " +
                         "         <li class=\"mb-2\">✓ 경비 처리 및 절세 전략</li>\n                    <li class=\"mb-2\">✓ 원천징수 관리</li>\n                    <li class=\"mb-2\">✓ 결산 및 세무신고</li>\n                </ul>\n                <p class=\"text-muted mt-4\"><small>상담료: 7만~15만원</small></p>\n            </div>\n            <div class=\"col-md-6\">\n                <div class=\"bg-light p-4 rounded\">\n                    <h5 class=\"fw-bold mb-3\">이런 분들이 찾습니다</h5>\n                    <ul class=\"list-unstyled\">\n                        <li class=\"mb-2\">💼 법인 및 개인사업자</li>\n                        <li class=\"mb-2\">🛍\uFE0F 온라인쇼핑몰 운영자</li>\n                        <li class=\"mb-2\">🏢 자영업자</li>\n                        <li class=\"mb-2\">📊 첫 사업을 시작한 분</li>\n                    </ul>\n                </div>\n            </div>\n        </div>\n    </section>\n\n    <!-- 부동산 세금 -->\n    <section class=\"mb-5 pb-5 border-bottom\">\n        <div class=\"row align-items-center\">\n            <div " +
                         "class=\"col-md-6 order-md-2 mb-4\">\n                <h2 class=\"fw-bold mb-3\">부동산 세금</h2>\n                <p class=\"lead\">부동산 거래 시 발생하는 세금을 절감하고 최적화합니다.</p>\n                <ul class=\"list-unstyled\">\n                    <li class=\"mb-2\">✓ 양도세 계산 및 절감 전략</li>\n                    <li class=\"mb-2\">✓ 취득세 및 등록세 최소화</li>\n                    <li class=\"mb-2\">✓ 임대소득세 신고</li>\n                    <li class=\"mb-2\">✓ 1주택 비과세 판정</li>\n                    <li class=\"mb-2\">✓ 다주택자 세금 최적화</li>\n                </ul>\n                <p class=\"text-muted mt-4\"><small>상담료: 10만~20만원</small></p>\n            </div>\n            <div class=\"col-md-6 order-md-1\">\n                <div class=\"bg-light p-4 rounded\">\n                    <h5 class=\"fw-bold mb-3\">이런 분들이 찾습니다</h5>\n                    <ul class=\"list-unstyled\">\n                        <li class=\"mb-2\">🏠 부동산 양도 예정자</li>\n                        <li class=\"mb-2\">🏘\uFE0F 다주택 소유자</li>\n                 " +
                         "       <li class=\"mb-2\">🏠 전월세 임대인</li>\n                        <li class=\"mb-2\">🔄 상속 부동산 처리</li>\n                    </ul>\n                </div>\n            </div>\n        </div>\n    </section>\n\n    <!-- 종합소득세 -->\n    <section class=\"mb-5 pb-5 border-bottom\">\n        <div class=\"row align-items-center\">\n            <div class=\"col-md-6 mb-4\">\n                <h2 class=\"fw-bold mb-3\">종합소득세</h2>\n                <p class=\"lead\">프리랜서, 보험설계사 등 다양한 소득에 최적화된 신고를 지원합니다.</p>\n                <ul class=\"list-unstyled\">\n                    <li class=\"mb-2\">✓ 기준경비율 적용 최적화</li>\n                    <li class=\"mb-2\">✓ 실제경비 계산 및 증명</li>\n                    <li class=\"mb-2\">✓ 직업별 맞춤 절세 전략</li>\n                    <li class=\"mb-2\">✓ 기납부세액 환급 신청</li>\n                    <li class=\"mb-2\">✓ 근로소득 + 기타소득 통합 신고</li>\n                </ul>\n                <p class=\"text-muted mt-4\"><small>상담료: 7만~15" +
                         "만원</small></p>\n            </div>\n            <div class=\"col-md-6\">\n                <div class=\"bg-light p-4 rounded\">\n                    <h5 class=\"fw-bold mb-3\">이런 분들이 찾습니다</h5>\n                    <ul class=\"list-unstyled\">\n                        <li class=\"mb-2\">💻 프리랜서</li>\n                        <li class=\"mb-2\">🎓 강사 및 컨설턴트</li>\n                        <li class=\"mb-2\">💰 보험설계사</li>\n                        <li class=\"mb-2\">📈 부동산중개사</li>\n                    </ul>\n                </div>\n            </div>\n        </div>\n    </section>\n\n    <!-- 가족자산 & 증여세 -->\n    <section class=\"mb-5\">\n        <div class=\"row align-items-center\">\n            <div class=\"col-md-6 order-md-2 mb-4\">\n                <h2 class=\"fw-bold mb-3\">가족자산 & 증여세</h2>\n                <p class=\"lead\">세대 간 자산 이전 시 최소한의 세금으로 전략적 이전을 지원합니다.</p>\n                <ul class=\"list-unstyled\">\n                    <li class=\"mb-2\">✓ 증여세 기초공제 활용</li>\n                    <li class=\"mb" +
                         "-2\">✓ 배우자 공제 전략</li>\n                    <li class=\"mb-2\">✓ 단계적 증여 계획</li>\n                    <li class=\"mb-2\">✓ 자녀 교육자금 증여</li>\n                    <li class=\"mb-2\">✓ 상속세 절감 전략</li>\n                </ul>\n                <p class=\"text-muted mt-4\"><small>상담료: 15만~25만원</small></p>\n            </div>\n            <div class=\"col-md-6 order-md-1\">\n                <div class=\"bg-light p-4 rounded\">\n                    <h5 class=\"fw-bold mb-3\">이런 분들이 찾습니다</h5>\n                    <ul class=\"list-unstyled\">\n                        <li class=\"mb-2\">👨\u200D👩\u200D👧\u200D👦 자녀에게 증여 예정</li>\n                        <li class=\"mb-2\">🏠 부동산 상속 예정</li>\n                        <li class=\"mb-2\">💼 기업 승계 계획</li>\n                        <li class=\"mb-2\">💰 자산관리 중장기 계획</li>\n                    </ul>\n                </div>\n            </div>\n        </div>\n    </section>\n\n    <!-" +
                         "- CTA -->\n    <section class=\"bg-primary text-white py-5 rounded mt-5 mb-5\">\n        <div class=\"text-center\">\n            <h2 class=\"fw-bold mb-3\">전문 상담받으세요</h2>\n            <p class=\"lead mb-4\">정확한 진단 후 맞춤형 솔루션을 제시합니다</p>\n            <a href=\"/peltedor/contact\" class=\"btn btn-warning btn-lg\">무료 상담 신청</a>\n        </div>\n    </section>\n\n    <!-- 관련 페이지 네비게이션 -->\n    <section class=\"text-center py-5\">\n        <h4 class=\"fw-bold mb-4\">다른 페이지 보기</h4>\n        <div class=\"row g-3 justify-content-center\">\n            <div class=\"col-md-4\">\n                <a href=\"/peltedor/\" class=\"btn btn-outline-primary btn-sm w-100 py-3\">\n                    🏠 홈<br/>\n                    <small class=\"text-muted\">최신 정보 및 블로그</small>\n                </a>\n            </div>\n            <div class=\"col-md-4\">\n                <a href=\"/peltedor/about\" class=\"btn btn-outline-primary btn-sm w-100 py-3\">\n                    👤 세무사 소개<br/>\n                    <small class=\"text-muted" +
                         "\">자격 및 상담 철학</small>\n                </a>\n            </div>\n            <div class=\"col-md-4\">\n                <a href=\"/peltedor/blog\" class=\"btn btn-outline-primary btn-sm w-100 py-3\">\n                    📝 세무 정보<br/>\n                    <small class=\"text-muted\">절세팁 및 신고 가이드</small>\n                </a>\n            </div>\n        </div>\n    </section>\n</div>\n");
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
        public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<Pages_Services> Html { get; private set; } = default!;
        public global::Microsoft.AspNetCore.Mvc.ViewFeatures.ViewDataDictionary<Pages_Services> ViewData => (global::Microsoft.AspNetCore.Mvc.ViewFeatures.ViewDataDictionary<Pages_Services>)PageContext?.ViewData!;
        public Pages_Services Model => ViewData.Model;
    }
}
#pragma warning restore 1591
