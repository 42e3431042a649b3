#pragma warning disable 1591

namespace AspNetCoreGeneratedDocument
{
    #line default
    using System;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.AspNetCore.Mvc.ViewFeatures;
    #line default
    using global::System.Threading.Tasks;
    using global::Microsoft.AspNetCore.Mvc;
    using global::Microsoft.AspNetCore.Mvc.Rendering;
    using global::Microsoft.AspNetCore.Mvc.ViewFeatures;
    using Microsoft.AspNetCore.Razor.Hosting;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Web;
    using global::PelteDor.Web;
    using global::PelteDor.Web.Shared;
    using global::PelteDor.Application.Common;
    using global::PelteDor.Application.Seasonal;
    using global::PelteDor.Domain.Entities;
    using global::PelteDor.Web.Pages;
    using global::PelteDor.Web.Components;

    #line default
    #line hidden
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("Identifier", "/Pages/Index.cshtml")]
    [global::System.Runtime.CompilerServices.CreateNewOnMetadataUpdateAttribute]
    internal sealed class Pages_Index : global::Microsoft.AspNetCore.Mvc.RazorPages.Page
    {
        #pragma warning disable 1998
        public async override global::System.Threading.Tasks.Task ExecuteAsync()
        {
            var currentSeason = Model.CurrentSeason;
            ViewData["Title"] = currentSeason != null
                ? $"정하람 세무회계 | {currentSeason.Name} — 지금 상담하세요"
                : "정하람 세무회계 | 사업자·부동산·증여상속 세무 상담";
            ViewData["Description"] = "사업자 기장, 부동산 양도세·증여상속, 종합소득세 전문 상담. 온라인 맞춤 상담 제공.";

            WriteLiteral("\r\n");


            if (Model.ActiveAnnouncements.Count > 0)
            {
                foreach (var announcement in Model.ActiveAnnouncements)
                {
            WriteLiteral("        <div");
            BeginWriteAttribute("class", " class=\"", 462, "\"", 524, 3);
            WriteAttributeValue("", 470, "announcement-bar", 470, 16, true);
            WriteAttributeValue(" ", 486, "announcement-bar--", 487, 19, true);
            WriteAttributeValue("", 505, announcement.DisplayType, 505, 19, false);
            EndWriteAttribute();
            WriteLiteral(">\r\n            <div class=\"container d-flex align-items-center gap-2 py-2\">\r\n" +
                "                <span class=\"announcement-icon\">\r\n");
                     if (announcement.DisplayType == "urgent")
                    {
                        WriteLiteral("🚨");
                    }
                    else if (announcement.DisplayType == "banner")
                    {
                        WriteLiteral("📢");
                    }
                    else
                    {
                        WriteLiteral("ℹ\uFE0F");
                    }

            WriteLiteral("                </span>\r\n                <span class=\"announcement-text fw-semibold\">");
                                                                Write(announcement.Title);
            WriteLiteral("</span>\r\n");
                     if (!string.IsNullOrEmpty(announcement.Content))
                    {
            WriteLiteral("                    <span class=\"d-none d-md-inline text-muted small ms-2\">— ");
                                                                                            Write(announcement.Content);
            WriteLiteral("</span>\r\n");
                    }
            WriteLiteral("            </div>\r\n        </div>\r\n");
                }
            }

            if (currentSeason != null)
            {
                // ── 시즌 히어로 ──────────────────────────────────
            WriteLiteral("    <section class=\"hero-section hero-section--seasonal text-white pt-5 pb-4\">\r\n        <div class=\"container\">\r\n            <div class=\"row align-items-center py-4\">\r\n                <div class=\"col-lg-7\">\r\n                    <span class=\"badge bg-danger-badge mb-3 fs-6 px-3 py-2\">\r\n                        ");
                   Write(currentSeason.UrgencyBadge);
            WriteLiteral("\r\n                    </span>\r\n                    <h1 class=\"mb-3\" style=\"white-space: pre-line;\">");
                                                               Write(currentSeason.HeroHeadline);
            WriteLiteral("</h1>\r\n                    <p class=\"fs-5 mb-4\" style=\"line-height: 1.8; opacity: 0.95;\">\r\n                        ");
                   Write(currentSeason.HeroSubtext);
            WriteLiteral("\r\n                    </p>\r\n                    <div class=\"d-flex gap-3 flex-wrap\">\r\n                        <a href=\"/peltedor/contact\" class=\"btn btn-warning btn-lg fw-bold\">\r\n                            ⏰ ");
                          Write(currentSeason.CtaText);
            WriteLiteral("\r\n                        </a>\r\n                        <a href=\"javascript:void(0);\" class=\"btn btn-outline-primary btn-lg\"\r\n                           onclick=\"openKakao()\" style=\"border-color: white; color: white;\">\r\n                            💬 카카오채널 문의\n                        </a>\r\n                    </div>\r\n");
                     if (currentSeason.DaysUntilDeadline <= 7)
                    {
            WriteLiteral("                        <p class=\"mt-3 small\" style=\"opacity: 0.8;\">\r\n                            마감까지 <strong>");
                                                  Write(currentSeason.DaysUntilDeadline);
            WriteLiteral("일</strong> 남았습니다.\r\n                            지금 바로 상담 신청하세요.\r\n                        </p>\r\n");
                    }
            WriteLiteral("                </div>\r\n                <div class=\"col-lg-5 d-none d-lg-block text-center\">\r\n                    <div class=\"seasonal-deadline-badge\">\r\n                        <div class=\"deadline-label\">마감</div>\r\n                        <div class=\"deadline-date\">");
                                              Write(currentSeason.Deadline.ToString("M월 d일"));
            WriteLiteral("</div>\r\n                        <div class=\"deadline-days\">D-");
                                               Write(currentSeason.DaysUntilDeadline);
            WriteLiteral("</div>\r\n                    </div>\r\n                </div>\r\n            </div>\r\n        </div>\r\n    </section>\r\n");
}
else
{
    // ── 기본 히어로 ──────────────────────────────────
            WriteLiteral("    <section class=\"hero-section text-white pt-5 pb-4\">\r\n        <div class=\"container\">\r\n            <div class=\"row align-items-center py-4\">\r\n                <div class=\"col-lg-7\">\r\n                    <span class=\"badge bg-primary-badge mb-3\">경험 있는 세무사의 맞춤 전략</span>\r\n                    <h1 class=\"mb-3\">\r\n                        세금과 자산<br/>\r\n                        <span style=\"color: #E8E4D8;\">한 번에 해결하는</span>\r\n                    </h1>\r\n                    <p class=\"fs-5 mb-4\" style=\"line-height: 1.8; opacity: 0.95;\">\r\n                        사업자 세무, 부동산 거래, 가족자산 관리를 위한<br/>\r\n                        통합 솔루션을 제공합니다.\r\n                    </p>\r\n                    <div class=\"d-flex gap-3 flex-wrap\">\r\n                        <a href=\"/peltedor/contact\" class=\"btn btn-primary btn-lg\">무료 상담 신청</a>\r\n                        <a href=\"javascript:void(0);\" class=\"btn btn-outline-primary btn-lg\"\r\n                           onclick=\"openKakao()\" style=\"border-color: white; color: white;\">\r\n                           ");
            WriteLiteral(" 💬 카카오채널 문의\n                        </a>\r\n                    </div>\r\n                </div>\r\n                <div class=\"col-lg-5 d-none d-lg-block text-center\">\r\n                    <div style=\"font-size: 120px; opacity: 0.15;\">📋</div>\r\n                </div>\r\n            </div>\r\n        </div>\r\n    </section>\r\n");
}

            WriteLiteral("\r\n<!-- About 링크 배너 -->\r\n<section class=\"py-3\" style=\"background: rgba(46, 92, 78, 0.05); border-bottom: 1px solid rgba(46, 92, 78, 0.1);\">\r\n    <div class=\"container\">\r\n        <div class=\"d-flex justify-content-between align-items-center gap-3 flex-wrap\">\r\n            <div>\r\n                <p class=\"mb-0 small text-muted\">세무사의 경력, 자격, 상담 철학을 알아보세요</p>\r\n            </div>\r\n            <a href=\"/peltedor/about\" class=\"btn btn-sm btn-outline-primary\">정하람 세무사 소개 →</a>\r\n        </div>\r\n    </div>\r\n</section>\r\n\r\n<!-- 서비스 영역 -->\r\n<section class=\"py-5\">\r\n    <div class=\"container\">\r\n        <div class=\"text-center mb-5\">\r\n            <h2 class=\"section-title\">전문 서비스</h2>\r\n            <p class=\"fs-6 text-muted\" style=\"max-width: 600px; margin: 0 auto;\">\r\n                각 분야의 복잡한 세무 이슈를 경험과 노하우로 해결합니다\r\n            </p>\r\n        </div>\r\n\r\n");
        var focusService = currentSeason?.FocusService ?? "";
        var serviceOrder = focusService switch
        {
            "real-estate-tax" => new[] { "real-estate-tax", "business-tax", "family-asset" },
            "family-asset" => new[] { "family-asset", "business-tax", "real-estate-tax" },
            _ => new[] { "business-tax", "real-estate-tax", "family-asset" },
        };

            WriteLiteral("\r\n        <div class=\"row g-4\">\r\n");
             foreach (var svc in serviceOrder)
            {
                var isFeatured = svc == focusService;
                if (svc == "business-tax")
                {
                    WriteLiteral("                    <div class=\"col-lg-4 col-md-6\">\r\n                        <div");
                    BeginWriteAttribute("class", " class=\"", 6226, "\"", 6303, 4);
                    WriteAttributeValue("", 6234, "card", 6234, 4, true);
                    WriteAttributeValue(" ", 6238, "service-card", 6239, 13, true);
                    WriteAttributeValue(" ", 6251, "h-100", 6252, 6, true);
WriteAttributeValue(" ", 6257, isFeatured ? "service-card--featured" : "", 6258, 45, false);
                    EndWriteAttribute();
                    WriteLiteral(">\r\n");
                             if (isFeatured)
                            {
                                WriteLiteral(" <div class=\"service-card-badge\">현재 시즌</div> ");
                            }

                    WriteLiteral("                            <div class=\"service-icon\">📊</div>\r\n                            <div class=\"card-body pt-0\">\r\n                                <h3 class=\"card-title\">사업자 세무</h3>\r\n                                <p class=\"text-muted small\">월 기장부터 종합소득세, 신규 사업자 세무까지 — 사업 초기부터 체계적인 세무 관리.</p>\r\n                                <a href=\"/peltedor/services#business-tax\" class=\"btn btn-sm btn-outline-primary mt-3\">자세히 보기</a>\r\n                            </div>\r\n                        </div>\r\n                    </div>\r\n");
                }
                else if (svc == "real-estate-tax")
                {
                    WriteLiteral("                    <div class=\"col-lg-4 col-md-6\">\r\n                        <div");
                    BeginWriteAttribute("class", " class=\"", 7104, "\"", 7181, 4);
                    WriteAttributeValue("", 7112, "card", 7112, 4, true);
                    WriteAttributeValue(" ", 7116, "service-card", 7117, 13, true);
                    WriteAttributeValue(" ", 7129, "h-100", 7130, 6, true);
WriteAttributeValue(" ", 7135, isFeatured ? "service-card--featured" : "", 7136, 45, false);
                    EndWriteAttribute();
                    WriteLiteral(">\r\n");
                             if (isFeatured)
                            {
                                WriteLiteral(" <div class=\"service-card-badge\">현재 시즌</div> ");
                            }

                    WriteLiteral("                            <div class=\"service-icon\">🏠</div>\r\n                            <div class=\"card-body pt-0\">\r\n                                <h3 class=\"card-title\">부동산 세금</h3>\r\n                                <p class=\"text-muted small\">양도세·취득세·임대소득세 — 부동산 거래 시 세금 부담을 줄이는 전략.</p>\r\n                                <a href=\"/peltedor/services#real-estate-tax\" class=\"btn btn-sm btn-outline-primary mt-3\">자세히 보기</a>\r\n                            </div>\r\n                        </div>\r\n                    </div>\r\n");
                }
                else
                {
                    WriteLiteral("                    <div class=\"col-lg-4 col-md-6\">\r\n                        <div");
                    BeginWriteAttribute("class", " class=\"", 7943, "\"", 8020, 4);
                    WriteAttributeValue("", 7951, "card", 7951, 4, true);
                    WriteAttributeValue(" ", 7955, "service-card", 7956, 13, true);
                    WriteAttributeValue(" ", 7968, "h-100", 7969, 6, true);
WriteAttributeValue(" ", 7974, isFeatured ? "service-card--featured" : "", 7975, 45, false);
                    EndWriteAttribute();
                    WriteLiteral(">\r\n");
                             if (isFeatured)
                            {
                                WriteLiteral(" <div class=\"service-card-badge\">현재 시즌</div> ");
                            }

                    WriteLiteral("                            <div class=\"service-icon\">👨\u200D👩\u200D👧\u200D👦</div>\r\n                            <div class=\"card-body pt-0\">\r\n                                <h3 class=\"card-title\">가족자산 관리</h3>\r\n                                <p class=\"text-muted small\">증여상속 사전 계획부터 대표자 리스크 관리까지 - 가족 자산을 지키는 전략.</p>\n                                <a href=\"/peltedor/services#family-asset\" class=\"btn btn-sm btn-outline-primary mt-3\">자세히 보기</a>\r\n                            </div>\r\n                        </div>\r\n                    </div>\r\n");
                }
            }

            WriteLiteral("        </div>\r\n    </div>\r\n</section>\r\n\r\n<!-- 블로그 & 시즌 포스트 (상단으로 올림) -->\r\n<section class=\"py-5\">\r\n    <div class=\"container\">\r\n        <div class=\"text-center mb-5\">\r\n");
             if (currentSeason != null)
            {
            WriteLiteral("                <div class=\"seasonal-blog-header mb-2\">\r\n                    <span class=\"seasonal-blog-tag\">📅 ");
                                                 Write(currentSeason.Name);
            WriteLiteral(" 시즌</span>\r\n                </div>\r\n                <h2 class=\"section-title\">이번 시즌 세무 정보</h2>\r\n                <p class=\"text-muted\">");
                                 Write(currentSeason.Name);
            WriteLiteral(" 관련 절세 팁과 신고 가이드를 확인하세요</p>\r\n");
            }
            else
            {
            WriteLiteral("                <h2 class=\"section-title\">세무 정보 & 절세 팁</h2>\r\n                <p class=\"text-muted\">최신 세법 변화와 실무 팁을 공유합니다</p>\r\n");
            }
            WriteLiteral("        </div>\r\n\r\n");
        bool hasSeasonalPosts = Model.SeasonalPosts?.Count > 0;
        bool hasGeneralPosts = Model.RecentPosts?.Count > 0;

            WriteLiteral("\r\n");
             if (hasSeasonalPosts || hasGeneralPosts)
            {
            WriteLiteral("            <div class=\"row g-4\">\n");
                 if (hasSeasonalPosts)
                {
                    foreach (var post in Model.SeasonalPosts)
                    {
            WriteLiteral("                        <div class=\"col-lg-4 col-md-6\">\r\n                            <div class=\"card blog-card h-100 blog-card--seasonal\">\r\n                                <div class=\"blog-seasonal-ribbon\">이번 시즌 추천</div>\r\n                                <div class=\"blog-placeholder\">🗓\uFE0F</div>\r\n                                <div class=\"card-body\">\r\n                                    <small class=\"badge bg-season-badge\">");
                                                                    Write(post.CategoryName);
            WriteLiteral("</small>\r\n                                    <h4 class=\"card-title mt-3\">");
                                                           Write(post.Title);
            WriteLiteral("</h4>\r\n                                    <p class=\"text-muted small\">");
                                                          Write((post.PublishedAt ?? post.CreatedAt).ToString("yyyy년 MM월 dd일"));
            WriteLiteral("</p>\r\n                                    <a");
            BeginWriteAttribute("href", " href=\"", 10552, "\"", 10583, 2);
            WriteAttributeValue("", 10559, "/peltedor/blog/", 10559, 14, true);
WriteAttributeValue("", 10573, post.Slug, 10573, 10, false);
            EndWriteAttribute();
            WriteLiteral(" class=\"btn btn-sm btn-seasonal\">읽기</a>\r\n                                </div>\r\n                            </div>\r\n                        </div>\r\n");
                    }
                }

                 if (hasGeneralPosts)
                {
                    foreach (var post in Model.RecentPosts)
                    {
            WriteLiteral("                        <div class=\"col-lg-4 col-md-6\">\r\n                            <div class=\"card blog-card h-100\">\r\n                                <div class=\"blog-placeholder\">📝</div>\r\n                                <div class=\"card-body\">\r\n                                    <small class=\"badge bg-primary-badge\">");
                                                                    Write(post.CategoryName);
            WriteLiteral("</small>\r\n                                    <h4 class=\"card-title mt-3\">");
                                                           Write(post.Title);
            WriteLiteral("</h4>\r\n                                    <p class=\"text-muted small\">");
                                                          Write((post.PublishedAt ?? post.CreatedAt).ToString("yyyy년 MM월 dd일"));
            WriteLiteral("</p>\r\n                                    <a");
            BeginWriteAttribute("href", " href=\"", 11563, "\"", 11594, 2);
            WriteAttributeValue("", 11570, "/peltedor/blog/", 11570, 14, true);
WriteAttributeValue("", 11584, post.Slug, 11584, 10, false);
            EndWriteAttribute();
            WriteLiteral(" class=\"btn btn-sm btn-primary\">읽기</a>\r\n                                </div>\r\n                            </div>\r\n                        </div>\r\n");
                    }
                }

            WriteLiteral("            </div>\r\n");
            WriteLiteral("            <div class=\"text-center mt-5 d-flex justify-content-center gap-3 flex-wrap\">\n");
                 if (currentSeason != null && !string.IsNullOrEmpty(currentSeason.RelatedCategorySlug))
                {
            WriteLiteral("                    <a");
            BeginWriteAttribute("href", " href=\"", 12027, "\"", 12084, 2);
            WriteAttributeValue("", 12034, "/peltedor/blog?category=", 12034, 23, true);
WriteAttributeValue("", 12057, currentSeason.RelatedCategorySlug, 12057, 27, false);
            EndWriteAttribute();
            WriteLiteral(" class=\"btn btn-outline-secondary btn-lg\">\r\n                        📅 ");
                      Write(currentSeason.Name);
            WriteLiteral(" 전체 글 보기\r\n                    </a>\r\n");
                }
            WriteLiteral("                <a href=\"/peltedor/blog\" class=\"btn btn-outline-primary btn-lg\">전체 블로그 보기</a>\n            </div>\n");
            }
            else
            {
            WriteLiteral("            <div class=\"text-center py-5\">\n                <div class=\"mb-3\" style=\"font-size: 3rem;\">📝</div>\n                <h3 class=\"h5 mb-2\">현재 표시할 블로그 글이 없습니다.</h3>\n                <p class=\"text-muted mb-4\">최신 세무 정보는 블로그에서 확인할 수 있습니다.</p>\n                <a href=\"/peltedor/blog\" class=\"btn btn-outline-primary btn-lg\">블로그 바로가기</a>\n            </div>\n");
            }

            WriteLiteral("    </div>\n</section>\n\r\n<!-- 상담 프로세스 -->\r\n<section class=\"py-5\" style=\"background: #F9F7F3;\">\r\n    <div class=\"container\">\r\n        <div class=\"text-center mb-5\">\r\n            <h2 class=\"section-title\">상담 과정</h2>\r\n        </div>\r\n\r\n        <div class=\"row align-items-center\">\r\n            <div class=\"col-md-3 text-center mb-4 mb-md-0\">\r\n                <div style=\"width: 80px; height: 80px; margin: 0 auto 1rem; background: linear-gradient(135deg, #C89D6E 0%, #A67C52 100%); border-radius: 50%; display: flex; align-items: center; justify-content: center; color: white; font-size: 32px;\">\r\n                    📞\r\n                </div>\r\n                <h4>1단계: 무료 상담</h4>\r\n                <p class=\"text-muted small\">상황 파악 및<br/>현재 문제점 확인</p>\r\n            </div>\r\n            <div class=\"col-md-3 text-center mb-4 mb-md-0\">\r\n                <div style=\"width: 80px; height: 80px; margin: 0 auto 1rem; background: linear-gradient(135deg, #C89D6E 0%, #A67C52 100%); border-radius: 50%; display: flex; align-items: center;");
            WriteLiteral(" justify-content: center; color: white; font-size: 32px;\">\r\n                    📋\r\n                </div>\r\n                <h4>2단계: 세무진단</h4>\r\n                <p class=\"text-muted small\">자료 분석 및<br/>최적 방안 도출</p>\r\n            </div>\r\n            <div class=\"col-md-3 text-center mb-4 mb-md-0\">\r\n                <div style=\"width: 80px; height: 80px; margin: 0 auto 1rem; background: linear-gradient(135deg, #C89D6E 0%, #A67C52 100%); border-radius: 50%; display: flex; align-items: center; justify-content: center; color: white; font-size: 32px;\">\r\n                    💡\r\n                </div>\r\n                <h4>3단계: 맞춤제안</h4>\r\n                <p class=\"text-muted small\">절세 전략 및<br/>실행 계획 제시</p>\r\n            </div>\r\n            <div class=\"col-md-3 text-center\">\r\n                <div style=\"width: 80px; height: 80px; margin: 0 auto 1rem; background: linear-gradient(135deg, #C89D6E 0%, #A67C52 100%); border-radius: 50%; display: flex; align-items: center; justify-content: center; color: white; font-size: 32px;\">\r");
            WriteLiteral("\n                    ✅\r\n                </div>\r\n                <h4>4단계: 실행지원</h4>\r\n                <p class=\"text-muted small\">지속적 관리 및<br/>추가 상담 제공</p>\r\n            </div>\r\n        </div>\r\n\r\n        <div class=\"text-center mt-5\">\r\n            <p class=\"text-muted mb-3\">상담은 온라인 또는 오프라인으로 진행되며, 완전히 비밀이 보장됩니다.</p>\r\n            <a href=\"/peltedor/contact\" class=\"btn btn-primary btn-lg\">상담 신청하기</a>\r\n        </div>\r\n    </div>\r\n</section>\r\n\r\n<!-- 자주 묻는 질문 (DB 연동) -->\r\n");
if (Model.ActiveFaqs.Count > 0)
{
            WriteLiteral("<section class=\"py-5\" style=\"background: #F9F7F3;\">\r\n    <div class=\"container\">\r\n        <div class=\"text-center mb-5\">\r\n            <h2 class=\"section-title\">자주 묻는 질문</h2>\r\n            <p class=\"text-muted\">상담 전 궁금하신 사항을 먼저 확인해 보세요</p>\r\n        </div>\r\n\r\n        <div class=\"faq-accordion\">\n");
                foreach (var faq in Model.ActiveFaqs)
                {
            WriteLiteral("                <details class=\"faq-item\">\n                    <summary class=\"faq-question\">");
                                                             Write(faq.Question);
            WriteLiteral("</summary>\n                    <div class=\"faq-answer\">\n                        ");
                   Write(faq.Answer);
            WriteLiteral("\n                    </div>\n                </details>\n");
                }
            WriteLiteral("        </div>\n\r\n        <div class=\"text-center mt-5\">\r\n            <p class=\"text-muted mb-3\">더 궁금한 점이 있으시면 바로 문의해 주세요</p>\r\n            <a href=\"/peltedor/contact\" class=\"btn btn-primary btn-lg\">상담 문의하기</a>\r\n        </div>\r\n    </div>\r\n</section>\r\n");
}

            WriteLiteral("\r\n<!-- 최종 CTA -->\r\n<section class=\"py-5\" style=\"background: linear-gradient(135deg, #2E5C4E 0%, #1F3A30 100%); color: white;\">\r\n    <div class=\"container text-center\">\r\n");
         if (currentSeason != null)
        {
            WriteLiteral("            <h2 class=\"mb-3 fw-bold\" style=\"font-size: 2.5rem;\">");
                                                     Write(currentSeason.Name);
            WriteLiteral(" 마감이 다가옵니다!</h2>\r\n            <p class=\"fs-5 mb-5\" style=\"opacity: 0.95; max-width: 500px; margin-left: auto; margin-right: auto;\">\r\n                마감 <strong>D-");
                                 Write(currentSeason.DaysUntilDeadline);
            WriteLiteral("일</strong> — 지금 바로 상담을 신청하세요.<br/>\r\n                빠른 검토로 불이익 없이 신고를 완료합니다.\r\n            </p>\r\n            <div class=\"d-flex gap-3 justify-content-center flex-wrap\">\r\n                <a href=\"/peltedor/contact\" class=\"btn btn-warning btn-lg\">⏰ ");
                                                                       Write(currentSeason.CtaText);
            WriteLiteral("</a>\r\n                <a href=\"https://pf.kakao.com/_examplechannel\" target=\"_blank\" rel=\"noopener noreferrer\" class=\"btn btn-light btn-lg\">카카오채널로 문의</a>\n            </div>\r\n");
        }
        else
        {
            WriteLiteral("            <h2 class=\"mb-3 fw-bold\" style=\"font-size: 2.5rem;\">세금 고민은 이제 끝!</h2>\r\n            <p class=\"fs-5 mb-5\" style=\"opacity: 0.95; max-width: 500px; margin-left: auto; margin-right: auto;\">\r\n                무료 상담으로 현재 상황을 진단하고<br/>\r\n                맞춤형 절세 전략을 받아보세요.\r\n            </p>\r\n            <div class=\"d-flex gap-3 justify-content-center flex-wrap\">\r\n                <a href=\"/peltedor/contact\" class=\"btn btn-warning btn-lg\">상담 신청하기</a>\r\n                <a href=\"https://pf.kakao.com/_examplechannel\" target=\"_blank\" rel=\"noopener noreferrer\" class=\"btn btn-light btn-lg\">카카오채널로 문의</a>\n            </div>\r\n");
        }

            WriteLiteral("    </div>\r\n</section>\r\n");
        }
        #pragma warning restore 1998

        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.ViewFeatures.IModelExpressionProvider ModelExpressionProvider { get; private set; } = default!;
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IUrlHelper Url { get; private set; } = default!;
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IViewComponentHelper Component { get; private set; } = default!;
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IJsonHelper Json { get; private set; } = default!;
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<global::PelteDor.Web.Pages.IndexModel> Html { get; private set; } = default!;
        public global::Microsoft.AspNetCore.Mvc.ViewFeatures.ViewDataDictionary<global::PelteDor.Web.Pages.IndexModel> ViewData => (global::Microsoft.AspNetCore.Mvc.ViewFeatures.ViewDataDictionary<global::PelteDor.Web.Pages.IndexModel>)PageContext?.ViewData!;
        public global::PelteDor.Web.Pages.IndexModel Model => ViewData.Model;
    }
}
#pragma warning restore 1591
