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
    #line (1,2)-(1,34) "D:\DEV\tax-demo\src\PelteDor.Web\Pages\Portal\Index.cshtml"
using PelteDor.Web.Pages.Portal

    #line default
    #line hidden
    ;
    #line (2,2)-(2,29) "D:\DEV\tax-demo\src\PelteDor.Web\Pages\Portal\Index.cshtml"
using PelteDor.Domain.Entities

    #line default
    #line hidden
    ;
    #line (4,2)-(4,29) "D:\DEV\tax-demo\src\PelteDor.Web\Pages\Portal\Index.cshtml"
using Microsoft.AspNetCore.Mvc.RazorPages

    #line default
    #line hidden
    ;
    #nullable disable
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("RouteTemplate", "/portal")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("Identifier", "/Pages/Portal/Index.cshtml")]
    [global::System.Runtime.CompilerServices.CreateNewOnMetadataUpdateAttribute]
    internal sealed class Pages_Portal_Index : global::Microsoft.AspNetCore.Mvc.RazorPages.Page
    {
        #pragma warning disable 1998
    public async override global::System.Threading.Tasks.Task ExecuteAsync()
    {
        ViewData["Title"] = "마이 포털 - 세무사 김서연";
        ViewData["Description"] = "고객님의 세무 신고 일정과 상담 이력을 실시간으로 확인하실 수 있는 마이페이지입니다.";
        WriteLiteral("\r\n<div class=\"bg-light py-5\">\r\n    <div class=\"container\">\r\n        <!-- 상단 헤더 & 환영 문구 -->\r\n        <div class=\"d-flex flex-wrap justify-content-between align-items-center mb-5 pb-4 border-bottom\">\r\n            <div>\r\n                <p class=\"text-primary fw-bold mb-1\">PelteDor My Portal</p>\r\n                <h1 class=\"display-6 fw-bold text-dark\">안녕하세요, ");
        Write(
#nullable restore
#line 16 "D:\DEV\tax-demo\src\PelteDor.Web\Pages\Portal\Index.cshtml"
                                 this.User.Identity?.Name

#line default
#line hidden
#nullable disable
        );
        WriteLiteral("님!</h1>\r\n");
#nullable restore
#line 17 "D:\DEV\tax-demo\src\PelteDor.Web\Pages\Portal\Index.cshtml"
                if (Model.ClientInfo != null)
                {

#line default
#line hidden
#nullable disable
        WriteLiteral(@"                    <p class=""text-muted mb-0"">
                        <i class=""bi bi-building""></i> ");
        Write(
#nullable restore
#line 19 "D:\DEV\tax-demo\src\PelteDor.Web\Pages\Portal\Index.cshtml"
                                                 string.IsNullOrEmpty(Model.ClientInfo.CompanyName) ? "개인 고객" : Model.ClientInfo.CompanyName

#line default
#line hidden
#nullable disable
        );
        WriteLiteral(@" 
                        | <i class=""bi bi-telephone""></i> ");
        Write(
#nullable restore
#line 20 "D:\DEV\tax-demo\src\PelteDor.Web\Pages\Portal\Index.cshtml"
                                                      Model.ClientInfo.Phone

#line default
#line hidden
#nullable disable
        );
        WriteLiteral("\r\n                    </p>\r\n");
#nullable restore
#line 22 "D:\DEV\tax-demo\src\PelteDor.Web\Pages\Portal\Index.cshtml"
                }

#line default
#line hidden
#nullable disable
        WriteLiteral("            </div>\r\n            <div class=\"mt-3 mt-sm-0\">\r\n                <form method=\"post\" action=\"/peltedor/portal/logout\" class=\"d-inline\">\r\n                    ");
        Write(
#nullable restore
#line 26 "D:\DEV\tax-demo\src\PelteDor.Web\Pages\Portal\Index.cshtml"
               Html.AntiForgeryToken()

#line default
#line hidden
#nullable disable
        );
        WriteLiteral(@"
                    <button type=""submit"" class=""btn btn-outline-danger btn-sm"">
                        <i class=""bi bi-box-arrow-right""></i> 로그아웃
                    </button>
                </form>
            </div>
        </div>

");
#nullable restore
#line 33 "D:\DEV\tax-demo\src\PelteDor.Web\Pages\Portal\Index.cshtml"
            if (Model.ClientInfo == null)
            {

#line default
#line hidden
#nullable disable
        WriteLiteral(@"            <!-- 연동 대기 경고 -->
            <div class=""card border-warning shadow-sm mb-5"">
                <div class=""card-body p-5 text-center"">
                    <div class=""mb-4"">
                        <span class=""display-1 text-warning""><i class=""bi bi-exclamation-triangle-fill""></i></span>
                    </div>
                    <h3 class=""fw-bold text-dark mb-3"">고객 정보 연동 대기 중</h3>
                    <p class=""text-muted max-width-md mx-auto mb-4"">
                        가입하신 계정 정보(이메일/연락처)와 일치하는 세무 대리 고객 레코드를 찾지 못했습니다.<br />
                        세무사 측에서 고객 등록을 완료하거나 관리자 백오피스에서 이메일/전화번호가 일치하도록 지정하면 자동으로 포털 데이터가 활성화됩니다.
                    </p>
                    <a href=""/peltedor/contact"" class=""btn btn-primary px-4 py-2"">
                        <i class=""bi bi-chat-dots""></i> 세무사에게 문의하기
                    </a>
                </div>
            </div>
");
#nullable restore
#line 52 "D:\DEV\tax-demo\src\PelteDor.Web\Pages\Portal\Index.cshtml"
            }
            else
            {

#line default
#line hidden
#nullable disable
        WriteLiteral(@"            <div class=""row g-4"">
                <!-- 왼쪽: 세무 신고 현황 (Tax Filings) -->
                <div class=""col-lg-8"">
                    <div class=""card glass-card mb-4"">
                        <div class=""card-body p-4"">
                            <div class=""d-flex justify-content-between align-items-center mb-4"">
                                <h3 class=""h5 fw-bold text-dark mb-0"">
                                    <i class=""bi bi-calendar-check text-primary me-2""></i> 나의 세무 신고 현황
                                </h3>
                                <span class=""badge bg-secondary"">총 ");
        Write(
#nullable restore
#line 65 "D:\DEV\tax-demo\src\PelteDor.Web\Pages\Portal\Index.cshtml"
                                                            Model.Filings.Count

#line default
#line hidden
#nullable disable
        );
        WriteLiteral("건</span>\r\n                            </div>\r\n\r\n");
#nullable restore
#line 68 "D:\DEV\tax-demo\src\PelteDor.Web\Pages\Portal\Index.cshtml"
                             if (!Model.Filings.Any())
                            {

#line default
#line hidden
#nullable disable
        WriteLiteral(@"                                <div class=""text-center py-5 text-muted"">
                                    <i class=""bi bi-folder-x display-4 d-block mb-3 text-secondary""></i>
                                    등록된 세무 신고 일정이 없습니다.
                                </div>
");
#nullable restore
#line 73 "D:\DEV\tax-demo\src\PelteDor.Web\Pages\Portal\Index.cshtml"
                            }
                            else
                            {

#line default
#line hidden
#nullable disable
        WriteLiteral(@"                                <div class=""table-responsive"">
                                    <table class=""table table-hover align-middle"">
                                        <thead class=""table-light"">
                                            <tr>
                                                <th scope=""col"">신고 종류</th>
                                                <th scope=""col"">신고 기한</th>
                                                <th scope=""col"">진행 상태</th>
                                                <th scope=""col"">메모</th>
                                            </tr>
                                        </thead>
                                        <tbody>
");
#nullable restore
#line 95 "D:\DEV\tax-demo\src\PelteDor.Web\Pages\Portal\Index.cshtml"
                                             foreach (var filing in Model.Filings)
                                            {
                                                var daysLeft = (filing.DueDate - DateTime.Today).Days;
                                                var statusBadgeClass = filing.Status switch
                                                {
                                                    "filed" => "bg-success-subtle text-success",
                                                    "overdue" => "bg-danger-subtle text-danger",
                                                    _ when daysLeft < 0 => "bg-danger-subtle text-danger",
                                                    _ => "bg-warning-subtle text-warning-emphasis",
                                                };
                                                var displayStatus = filing.Status switch
                                                {
                                                    "filed" => "신고 완료",
                                                    "overdue" => "기한 초과",
                                                    _ when daysLeft < 0 => "기한 초과",
                                                    _ => $"D-{daysLeft}"
                                                };

#line default
#line hidden
#nullable disable
        WriteLiteral("                                                <tr>\r\n                                                    <td>\r\n                                                        <span class=\"fw-bold text-dark\">");
        Write(
#nullable restore
#line 114 "D:\DEV\tax-demo\src\PelteDor.Web\Pages\Portal\Index.cshtml"
                                                                                 filing.FilingType

#line default
#line hidden
#nullable disable
        );
        WriteLiteral("</span>\r\n                                                    </td>\r\n                                                    <td>\r\n                                                        <span>");
        Write(
#nullable restore
#line 117 "D:\DEV\tax-demo\src\PelteDor.Web\Pages\Portal\Index.cshtml"
                                                               filing.DueDate.ToString("yyyy-MM-dd")

#line default
#line hidden
#nullable disable
        );
        WriteLiteral("</span>\r\n                                                    </td>\r\n                                                    <td>\r\n                                                        <span");
        BeginWriteAttribute("class", " class=\"", 6035, "\"", 6080, 5);
        WriteAttributeValue("", 6043, "badge", 6043, 5, true);
        WriteAttributeValue(" ", 6048, 
#nullable restore
#line 119 "D:\DEV\tax-demo\src\PelteDor.Web\Pages\Portal\Index.cshtml"
                          statusBadgeClass

#line default
#line hidden
#nullable disable
        , 6049, 12, false);
        WriteAttributeValue(" ", 6061, "px-2.5", 6062, 7, true);
        WriteAttributeValue(" ", 6068, "py-1.5", 6069, 7, true);
        WriteAttributeValue(" ", 6075, "fs-7", 6076, 5, true);
        EndWriteAttribute();
        WriteLiteral(">");
        Write(
#nullable restore
#line 119 "D:\DEV\tax-demo\src\PelteDor.Web\Pages\Portal\Index.cshtml"
                                                                                                                 displayStatus

#line default
#line hidden
#nullable disable
        );
        WriteLiteral("</span>\r\n                                                    </td>\r\n                                                    <td class=\"text-muted small\">\r\n                                                        ");
        Write(
#nullable restore
#line 121 "D:\DEV\tax-demo\src\PelteDor.Web\Pages\Portal\Index.cshtml"
                                                         string.IsNullOrEmpty(filing.Memo) ? "-" : filing.Memo

#line default
#line hidden
#nullable disable
        );
        WriteLiteral("\r\n                                                    </td>\r\n                                                </tr>\r\n");
#nullable restore
#line 124 "D:\DEV\tax-demo\src\PelteDor.Web\Pages\Portal\Index.cshtml"
                                            }

#line default
#line hidden
#nullable disable
        WriteLiteral("                                        </tbody>\r\n                                    </table>\r\n                                </div>\r\n");
#nullable restore
#line 128 "D:\DEV\tax-demo\src\PelteDor.Web\Pages\Portal\Index.cshtml"
                            }

#line default
#line hidden
#nullable disable
        WriteLiteral("                        </div>\r\n                    </div>\r\n                </div>\r\n\r\n                <!-- 오른쪽: 상담 이력 요약 (Consulting Activities) -->\r\n                <div class=\"col-lg-4\">\r\n                    <div class=\"card glass-card\">\r\n                        <div class=\"card-body p-4\">\r\n                            <h3 class=\"h5 fw-bold text-dark mb-4\">\r\n                                <i class=\"bi bi-chat-text text-primary me-2\"></i> 최근 상담 및 지원 이력\r\n                            </h3>\r\n\r\n");
#nullable restore
#line 139 "D:\DEV\tax-demo\src\PelteDor.Web\Pages\Portal\Index.cshtml"
                             if (!Model.Consultations.Any())
                            {

#line default
#line hidden
#nullable disable
        WriteLiteral(@"                                <div class=""text-center py-5 text-muted"">
                                    <i class=""bi bi-chat-square-dots display-4 d-block mb-3 text-secondary""></i>
                                    최근 상담 이력이 없습니다.
                                </div>
");
#nullable restore
#line 144 "D:\DEV\tax-demo\src\PelteDor.Web\Pages\Portal\Index.cshtml"
                            }
                            else
                            {

#line default
#line hidden
#nullable disable
        WriteLiteral("                                <div class=\"timeline ps-2\">\r\n");
#nullable restore
#line 148 "D:\DEV\tax-demo\src\PelteDor.Web\Pages\Portal\Index.cshtml"
                                     foreach (var activity in Model.Consultations)
                                    {

#line default
#line hidden
#nullable disable
        WriteLiteral("                                        <div class=\"timeline-item-modern\">\r\n                                            <div class=\"d-flex justify-content-between align-items-center mb-1\">\r\n                                                <span class=\"badge bg-primary-subtle text-primary small\">");
        Write(
#nullable restore
#line 151 "D:\DEV\tax-demo\src\PelteDor.Web\Pages\Portal\Index.cshtml"
                                                                                                   activity.ActivityType

#line default
#line hidden
#nullable disable
        );
        WriteLiteral("</span>\r\n                                                <small class=\"text-muted\">");
        Write(
#nullable restore
#line 152 "D:\DEV\tax-demo\src\PelteDor.Web\Pages\Portal\Index.cshtml"
                                                                     activity.ActivityDate.ToString("yyyy-MM-dd")

#line default
#line hidden
#nullable disable
        );
        WriteLiteral("</small>\r\n                                            </div>\r\n                                            <p class=\"text-dark small mb-1 fw-semibold\">");
        Write(
#nullable restore
#line 154 "D:\DEV\tax-demo\src\PelteDor.Web\Pages\Portal\Index.cshtml"
                                                                                  activity.Description

#line default
#line hidden
#nullable disable
        );
        WriteLiteral("</p>\r\n");
#nullable restore
#line 155 "D:\DEV\tax-demo\src\PelteDor.Web\Pages\Portal\Index.cshtml"
                                             if (!string.IsNullOrEmpty(activity.Outcome))
                                            {

#line default
#line hidden
#nullable disable
        WriteLiteral("                                                <div class=\"bg-light p-2 rounded small text-muted mt-1\">\r\n                                                    <strong>결과:</strong> ");
        Write(
#nullable restore
#line 157 "D:\DEV\tax-demo\src\PelteDor.Web\Pages\Portal\Index.cshtml"
                                                                     activity.Outcome

#line default
#line hidden
#nullable disable
        );
        WriteLiteral("\r\n                                                </div>\r\n");
#nullable restore
#line 159 "D:\DEV\tax-demo\src\PelteDor.Web\Pages\Portal\Index.cshtml"
                                            }

#line default
#line hidden
#nullable disable
        WriteLiteral("                                        </div>\r\n");
#nullable restore
#line 161 "D:\DEV\tax-demo\src\PelteDor.Web\Pages\Portal\Index.cshtml"
                                    }

#line default
#line hidden
#nullable disable
        WriteLiteral("                                </div>\r\n");
#nullable restore
#line 163 "D:\DEV\tax-demo\src\PelteDor.Web\Pages\Portal\Index.cshtml"
                            }

#line default
#line hidden
#nullable disable
        WriteLiteral("                        </div>\r\n                    </div>\r\n                </div>\r\n            </div>\r\n");
#nullable restore
#line 168 "D:\DEV\tax-demo\src\PelteDor.Web\Pages\Portal\Index.cshtml"
            }

#line default
#line hidden
#nullable disable
        WriteLiteral("    </div>\r\n</div>\r\n");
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
        public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<PelteDor.Web.Pages.Portal.IndexModel> Html { get; private set; } = default!;
        #nullable disable
        #nullable restore
        public global::Microsoft.AspNetCore.Mvc.ViewFeatures.ViewDataDictionary<PelteDor.Web.Pages.Portal.IndexModel> ViewData => (global::Microsoft.AspNetCore.Mvc.ViewFeatures.ViewDataDictionary<PelteDor.Web.Pages.Portal.IndexModel>)PageContext?.ViewData;
        #nullable disable
        #nullable restore
        public PelteDor.Web.Pages.Portal.IndexModel Model => ViewData.Model;
        #nullable disable
    }
}
#pragma warning restore 1591
