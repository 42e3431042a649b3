/*
 * Shows one inquiry to a signed-in admin and lets them change its status, save an internal memo
 * and turn it into a client card. The render tree is written by hand: BuildRenderTree lays out the
 * header and a two-column grid, and RenderInquiryColumn and RenderStatusColumn fill those columns
 * through the shared AddSection, AddItem, AddField and AddText helpers. OnInitializedAsync fetches
 * the data once into the inquiry field. The three action handlers call IInquiryBrowserClient and,
 * on success, patch that same object, so the next render shows the change without a reload. Each
 * outcome is reported through a Snackbar message.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using PelteDor.Application.Services;
using PelteDor.Domain.Entities;
using PelteDor.Web.Components.Admin.Services;
using PelteDor.Web.Components.Admin.Shared;

namespace PelteDor.Web.Components.Admin.Pages.Inquiries
{
    [Authorize]
    [Route("/admin/inquiries/{InquiryId:int}")]
    [InquiryDetail.NoPrerenderWebAssemblyRenderMode]
    public class InquiryDetail : ComponentBase
    {
        private const string BackIcon =
            Icons.Material.Filled.ArrowBack;

        /// <summary>
        /// Null both while loading and when the lookup finds nothing; isLoading tells these two
        /// cases apart in BuildRenderTree. The column renderers run only when it is non-null, which
        /// is why they use the ! operator.
        /// </summary>
        private Inquiry? inquiry;
        /// <summary>
        /// Working copy of the memo bound to the text field. It differs from inquiry.AdminMemo
        /// until SaveMemo succeeds, so a failed save keeps the typed text on screen.
        /// </summary>
        private string adminMemo = "";
        private bool isLoading = true;

        [Parameter] public int InquiryId { get; set; }

        [Inject] private ISnackbar Snackbar { get; set; } = null!;
        [Inject] private NavigationManager Navigation { get; set; } = null!;
        [Inject] private IInquiryBrowserClient InquiryClient { get; set; } = null!;

        protected override async Task OnInitializedAsync()
        {
            // A null result leaves adminMemo empty. Because isLoading is then cleared, the next
            // render shows the not-found text instead of the bare header.
            inquiry = await InquiryClient.GetByIdAsync(InquiryId);
            adminMemo = inquiry?.AdminMemo ?? "";
            isLoading = false;
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageTitle>(0);
            builder.AddComponentParameter(1, "ChildContent", (RenderFragment)(title => title.AddContent(2, "문의 상세")));
            builder.CloseComponent();

            builder.OpenElement(3, "section");
            builder.AddAttribute(4, "class", "admin-page-hero");
            builder.OpenElement(5, "div");
            AddText(builder, 6, "Inquiry Details", Typo.button, cssClass: "admin-eyebrow");
            AddText(builder, 7, "문의 상세", Typo.h4, cssClass: "admin-page-title");
            AddText(builder, 8, "문의 정보를 확인하고 처리 상태를 관리합니다.", Typo.body2, cssClass: "admin-page-subtitle");
            builder.CloseElement();
            builder.CloseElement();

            if (inquiry == null)
            {
                // Uses sequence 30 so this branch never shares a number with the back button (10)
                // or the grid (20). The diff then treats them as different frames when the inquiry
                // appears or disappears. While the lookup is still running, only the header shows.
                if (!isLoading) AddText(builder, 30, "문의를 찾을 수 없습니다.");
                return;
            }

            // The back button and grid are emitted only after a successful lookup. Their sequence
            // numbers are fixed literals, so the diff can match them from one render to the next.
            builder.OpenComponent<MudButton>(10);
            builder.AddComponentParameter(11, "Variant", Variant.Outlined);
            builder.AddComponentParameter(12, "Color", Color.Primary);
            builder.AddComponentParameter(13, "StartIcon", BackIcon);
            builder.AddComponentParameter(14, "onclick",
                EventCallback.Factory.Create<MouseEventArgs>(this, () => Navigation.NavigateTo("/peltedor/admin/inquiries")));
            builder.AddComponentParameter(15, "ChildContent", (RenderFragment)(content => content.AddContent(16, "문의 목록으로")));
            builder.CloseComponent();

            builder.OpenComponent<MudGrid>(20);
            builder.AddComponentParameter(21, "Class", "mt-4");
            builder.AddComponentParameter(22, "ChildContent", (RenderFragment)(grid =>
            {
                // Both columns use xs 12, so they stack on narrow screens; from md up they split
                // into 8 and 4.
                AddItem(grid, 0, 12, null, 8, RenderInquiryColumn);
                AddItem(grid, 1, 12, null, 4, RenderStatusColumn);
            }));
            builder.CloseComponent();
        }

        private void RenderInquiryColumn(RenderTreeBuilder builder)
        {
            AddSection(builder, 0, "문의 정보", null, section =>
            {
                section.OpenComponent<MudGrid>(0);
                section.AddComponentParameter(1, "ChildContent", (RenderFragment)(fields =>
                {
                    // Each short field is xs 12 and sm 6, so they show one per row on narrow
                    // screens and two per row from sm up. The message and received-time items span
                    // the whole row.
                    AddItem(fields, 0, 12, 6, null, item => AddField(item, "이름", inquiry!.Name));
                    AddItem(fields, 1, 12, 6, null, item => AddField(item, "연락처", inquiry!.Phone));
                    AddItem(fields, 2, 12, 6, null, item => AddField(item, "이메일", inquiry!.Email ?? "-"));
                    AddItem(fields, 3, 12, 6, null, item => AddField(item, "분야", inquiry!.ServiceType));
                    AddItem(fields, 4, 12, null, null, item =>
                    {
                        AddFieldLabel(item, 0, "문의 내용");
                        item.OpenComponent<MudPaper>(1);
                        item.AddComponentParameter(2, "Class", "pa-3 mt-1");
                        item.AddComponentParameter(3, "Outlined", true);
                        item.AddComponentParameter(4, "ChildContent", (RenderFragment)(paper =>
                            AddText(paper, 0, inquiry!.Message, style: "white-space: pre-wrap;")));
                        item.CloseComponent();
                    });
                    AddItem(fields, 5, 12, null, null, item =>
                        AddField(item, "접수일시", inquiry!.CreatedAt.ToLocalTime().ToString("yyyy-MM-dd HH:mm")));
                }));
                section.CloseComponent();
            });

            AddSection(builder, 1, "담당자 메모", "pa-4 mt-4", section =>
            {
                section.OpenComponent<MudTextField<string>>(0);
                section.AddComponentParameter(1, "Label", "내부 메모 (고객에게 미노출)");
                section.AddComponentParameter(2, "Lines", 4);
                section.AddComponentParameter(3, "Variant", Variant.Outlined);
                // Value and ValueChanged form a two-way binding. Each edit writes into adminMemo
                // and, because the callback targets this component, triggers a re-render. Nothing
                // is sent until the save button runs SaveMemo.
                section.AddComponentParameter(4, "Value", adminMemo);
                section.AddComponentParameter(5, "ValueChanged",
                    EventCallback.Factory.Create<string>(this, (string value) => { adminMemo = value; }));
                section.CloseComponent();

                section.OpenComponent<MudButton>(6);
                section.AddComponentParameter(7, "Class", "mt-2");
                section.AddComponentParameter(8, "Variant", Variant.Filled);
                section.AddComponentParameter(9, "Color", Color.Primary);
                section.AddComponentParameter(10, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SaveMemo));
                section.AddComponentParameter(11, "ChildContent", (RenderFragment)(content => content.AddContent(12, "메모 저장")));
                section.CloseComponent();
            });
        }

        private void RenderStatusColumn(RenderTreeBuilder builder)
        {
            AddSection(builder, 0, "처리 상태", null, section =>
            {
                section.OpenComponent<MudStack>(0);
                section.AddComponentParameter(1, "Spacing", 2);
                section.AddComponentParameter(2, "ChildContent", (RenderFragment)(stack =>
                {
                    // Emits one button per entry in InquiryStatusMapper.Labels; the entry whose
                    // key equals the current status is filled and the rest are outlined. Every
                    // button reuses the same sequence numbers, so the diff matches them by
                    // position.
                    foreach (var (key, label) in InquiryStatusMapper.Labels)
                    {
                        stack.OpenComponent<MudButton>(0);
                        stack.AddComponentParameter(1, "Variant", inquiry!.Status == key ? Variant.Filled : Variant.Outlined);
                        stack.AddComponentParameter(2, "Color", StatusColor(key));
                        stack.AddComponentParameter(3, "FullWidth", true);
                        stack.AddComponentParameter(4, "OnClick",
                            EventCallback.Factory.Create<MouseEventArgs>(this, () => OnStatusChanged(key)));
                        stack.AddComponentParameter(5, "ChildContent", (RenderFragment)(content => content.AddContent(6, label)));
                        stack.CloseComponent();
                    }
                }));
                section.CloseComponent();
            });

            // With no linked client, this branch shows the card-creation section and returns. Once
            // ConvertToClient sets ClientId, the next render takes the linked-client branch
            // instead. Sequences 1 and 2 keep the two sections distinct for the diff.
            if (!inquiry!.ClientId.HasValue)
            {
                AddSection(builder, 1, "고객 카드 생성", "pa-4 mt-4", section =>
                {
                    AddText(section, 0, "이 문의를 고객 카드로 등록합니다.", Typo.body2, cssClass: "mb-3");

                    section.OpenComponent<MudButton>(1);
                    section.AddComponentParameter(2, "Variant", Variant.Filled);
                    section.AddComponentParameter(3, "Color", Color.Success);
                    section.AddComponentParameter(4, "FullWidth", true);
                    section.AddComponentParameter(5, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ConvertToClient));
                    section.AddComponentParameter(6, "ChildContent", (RenderFragment)(content => content.AddContent(7, "고객으로 등록")));
                    section.CloseComponent();
                });
                return;
            }

            AddSection(builder, 2, "연결된 고객", "pa-4 mt-4", section =>
            {
                section.OpenComponent<MudButton>(0);
                section.AddComponentParameter(1, "Variant", Variant.Outlined);
                section.AddComponentParameter(2, "Color", Color.Primary);
                section.AddComponentParameter(3, "FullWidth", true);
                section.AddComponentParameter(4, "Href", $"/peltedor/admin/clients/{inquiry!.ClientId}");
                section.AddComponentParameter(5, "ChildContent", (RenderFragment)(content => content.AddContent(6, "고객 카드 보기")));
                section.CloseComponent();
            });
        }

        /// <summary>
        /// A null cssClass skips the CssClass parameter, so the section keeps its own default. The
        /// parameter sequence numbers stay the same whether or not it is passed.
        /// </summary>
        private static void AddSection(RenderTreeBuilder builder, int sequence, string title, string? cssClass, RenderFragment content)
        {
            builder.OpenComponent<AdminDetailSection>(sequence);
            builder.AddComponentParameter(1, "Title", title);
            if (cssClass != null)
            {
                builder.AddComponentParameter(2, "CssClass", cssClass);
            }
            builder.AddComponentParameter(3, "ChildContent", content);
            builder.CloseComponent();
        }

        /// <summary>
        /// xs is always set, while sm and md are added only when given. For example, xs 12, sm 6
        /// and md null gives full width on extra-small screens and half width from sm up.
        /// </summary>
        private static void AddItem(RenderTreeBuilder builder, int sequence, int xs, int? sm, int? md, RenderFragment content)
        {
            builder.OpenComponent<MudItem>(sequence);
            builder.AddComponentParameter(1, "xs", xs);
            if (sm.HasValue)
            {
                builder.AddComponentParameter(2, "sm", sm.Value);
            }
            if (md.HasValue)
            {
                builder.AddComponentParameter(3, "md", md.Value);
            }
            builder.AddComponentParameter(4, "ChildContent", content);
            builder.CloseComponent();
        }

        /// <summary>
        /// Places the label at sequence 0 and the value at 1 inside the caller's item, so one item
        /// holds one label/value pair.
        /// </summary>
        private static void AddField(RenderTreeBuilder builder, string label, string? value)
        {
            AddFieldLabel(builder, 0, label);
            AddText(builder, 1, value);
        }

        private static void AddFieldLabel(RenderTreeBuilder builder, int sequence, string label)
            => AddText(builder, sequence, label, Typo.subtitle2, Color.Secondary);

        /// <summary>
        /// Each styling option is emitted only when supplied. The text goes in as ChildContent, and
        /// a null text yields a MudText with no visible content.
        /// </summary>
        private static void AddText(RenderTreeBuilder builder, int sequence, string? text,
            Typo? typo = null, Color? color = null, string? cssClass = null, string? style = null)
        {
            builder.OpenComponent<MudText>(sequence);
            if (typo.HasValue)
            {
                builder.AddComponentParameter(1, "Typo", typo.Value);
            }
            if (color.HasValue)
            {
                builder.AddComponentParameter(2, "Color", color.Value);
            }
            if (cssClass != null)
            {
                builder.AddComponentParameter(3, "Class", cssClass);
            }
            if (style != null)
            {
                builder.AddComponentParameter(4, "Style", style);
            }
            builder.AddComponentParameter(5, "ChildContent", (RenderFragment)(content => content.AddContent(6, text)));
            builder.CloseComponent();
        }

        /// <summary>
        /// The new status is sent first, and the local copy changes only when the client reports
        /// success. A failed or throwing call leaves the highlight on the old status. Exceptions
        /// become an error snackbar with the exception message and are not rethrown.
        /// </summary>
        private async Task OnStatusChanged(string status)
        {
            if (inquiry == null) return;

            try
            {
                var ok = await InquiryClient.UpdateStatusAsync(inquiry.Id, status);

                if (ok)
                {
                    inquiry.Status = status;
                    Snackbar.Add("상태가 변경되었습니다.", Severity.Success);
                }
                else
                {
                    Snackbar.Add("상태 변경에 실패했습니다.", Severity.Error);
                }
            }
            catch (Exception ex)
            {
                Snackbar.Add("오류: " + ex.Message, Severity.Error);
            }
        }

        /// <summary>
        /// Sends the current adminMemo and copies it into inquiry.AdminMemo only on success.
        /// Failure and exception handling match OnStatusChanged.
        /// </summary>
        private async Task SaveMemo()
        {
            if (inquiry == null) return;

            try
            {
                var ok = await InquiryClient.UpdateAdminMemoAsync(inquiry.Id, adminMemo);

                if (ok)
                {
                    inquiry.AdminMemo = adminMemo;
                    Snackbar.Add("메모가 저장되었습니다.", Severity.Success);
                }
                else
                {
                    Snackbar.Add("메모 저장에 실패했습니다.", Severity.Error);
                }
            }
            catch (Exception ex)
            {
                Snackbar.Add("오류: " + ex.Message, Severity.Error);
            }
        }

        /// <summary>
        /// Sends the inquiry's name, phone and service type along with its id. A returned id above
        /// zero counts as success; zero or below is reported as failure.
        /// </summary>
        private async Task ConvertToClient()
        {
            if (inquiry == null) return;

            try
            {
                var clientId = await InquiryClient.ConvertToClientAsync(
                    inquiry.Id, inquiry.Name, inquiry.Phone, inquiry.ServiceType);

                if (clientId > 0)
                {
                    // Setting ClientId makes RenderStatusColumn swap the creation section for the
                    // linked-client link on the next render.
                    inquiry.ClientId = clientId;
                    // The local status is set so the status column highlights that button at once.
                    // The inquiry is not fetched again to confirm it.
                    inquiry.Status = "consulting";
                    Snackbar.Add("고객 카드가 생성되었습니다.", Severity.Success);
                }
                else
                {
                    Snackbar.Add("고객 카드 생성에 실패했습니다.", Severity.Error);
                }
            }
            catch (Exception ex)
            {
                Snackbar.Add("오류: " + ex.Message, Severity.Error);
            }
        }

        /// <summary>
        /// Any status not listed here, including a key from InquiryStatusMapper.Labels without a
        /// case, falls back to Color.Default, the same color as new.
        /// </summary>
        private Color StatusColor(string status) => status switch
        {
            "new" => Color.Default,
            "consulting" => Color.Info,
            "contracted" => Color.Success,
            "rejected" => Color.Error,
            "closed" => Color.Dark,
            _ => Color.Default
        };

        /// <summary>
        /// Applied to InquiryDetail above. Each read of Mode returns a new WebAssembly interactive
        /// render mode with prerender set to false.
        /// </summary>
        private sealed class NoPrerenderWebAssemblyRenderModeAttribute : RenderModeAttribute
        {
            public override IComponentRenderMode Mode => new InteractiveWebAssemblyRenderMode(prerender: false);
        }
    }
}
