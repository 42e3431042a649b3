/*
 * Builds a create-or-edit page for a client record in C# with RenderTreeBuilder calls instead of
 * Razor markup. With an Id, OnInitializedAsync loads the client into a CreateClientDto; without
 * one, the page starts from a blank dto. Until loading finishes, AdminEditorPanel shows a skeleton
 * and the form fragment renders nothing. Each field fragment reads a dto property and writes back
 * through a setter lambda, so dto holds the form state. SaveAsync validates through the captured
 * MudForm, calls create or update, and returns to the list only on success.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using PelteDor.Web.Components.Admin.Services;
using PelteDor.Web.Components.Admin.Shared;
using PelteDor.Application.DTOs;

namespace PelteDor.Web.Components.Admin.Pages.Clients;

/// <summary>
/// The create route leaves Id null, while the edit route only matches integer ids, so Id.HasValue
/// alone decides between create and update everywhere below.
/// </summary>
[Authorize]
[Route("/admin/clients/create")]
[Route("/admin/clients/{Id:int}/edit")]
[ClientEdit.WebAssemblyWithoutPrerender]
public class ClientEdit : ComponentBase
{
    [Parameter] public int? Id { get; set; }

    private MudForm form = default!;
    /// <summary>
    /// New clients start with Status "active", so the required status select already has a value;
    /// in edit mode OnInitializedAsync replaces this whole object.
    /// </summary>
    private CreateClientDto dto = new() { Status = "active" };
    /// <summary>
    /// isLoading starts true so the first render shows the skeleton instead of a form bound to an
    /// empty dto; isValid is written only by the form's IsValidChanged callback.
    /// </summary>
    private bool isValid, isLoading = true, isSaving = false;
    [Inject] private ISnackbar Snackbar { get; set; } = default!;
    [Inject] private NavigationManager Navigation { get; set; } = default!;
    [Inject] private IClientBrowserClient ClientClient { get; set; } = default!;

    /// <summary>
    /// Placeholder grid of 6 rows by 3 columns shown by AdminEditorPanel while isLoading is true.
    /// </summary>
    private RenderFragment ClientEditSkeleton => builder =>
    {
        builder.OpenComponent<AdminSkeletonRows>(0);
        builder.AddAttribute(1, nameof(AdminSkeletonRows.Rows), 6);
        builder.AddAttribute(2, nameof(AdminSkeletonRows.Columns), 3);
        builder.CloseComponent();
    };

    /// <summary>
    /// Sequence numbers are fixed literals per call site because Blazor's diff matches frames by
    /// them; reusing or reordering them within one builder breaks updates.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        var title = Id.HasValue ? "고객 수정" : "고객 등록";

        builder.OpenComponent<PageTitle>(0);
        builder.AddAttribute(1, nameof(PageTitle.ChildContent), (RenderFragment)(b => b.AddContent(0, title)));
        builder.CloseComponent();

        builder.OpenElement(2, "section");
        builder.AddAttribute(3, "class", "admin-page-hero");
        builder.OpenElement(4, "div");
        builder.OpenComponent<MudText>(5);
        builder.AddAttribute(6, nameof(MudText.Typo), Typo.button);
        builder.AddAttribute(7, nameof(MudText.Class), "admin-eyebrow");
        builder.AddAttribute(8, nameof(MudText.ChildContent), (RenderFragment)(b => b.AddContent(0, "CRM")));
        builder.CloseComponent();
        builder.OpenComponent<MudText>(9);
        builder.AddAttribute(10, nameof(MudText.Typo), Typo.h4);
        builder.AddAttribute(11, nameof(MudText.Class), "admin-page-title");
        builder.AddAttribute(12, nameof(MudText.ChildContent), (RenderFragment)(b => b.AddContent(0, title)));
        builder.CloseComponent();
        builder.CloseElement();
        builder.OpenComponent<MudButton>(13);
        builder.AddAttribute(14, nameof(MudButton.Variant), Variant.Outlined);
        // The list path carries the /peltedor prefix, matching the navigation targets used after
        // loading and saving.
        builder.AddAttribute(15, nameof(MudButton.Href), "/peltedor/admin/clients");
        builder.AddAttribute(16, nameof(MudButton.StartIcon), Icons.Material.Filled.ArrowBack);
        builder.AddAttribute(17, nameof(MudButton.ChildContent), (RenderFragment)(b => b.AddContent(0, "목록으로")));
        builder.CloseComponent();
        builder.CloseElement();

        // The panel gets both the skeleton and the form and picks between them using Loading.
        builder.OpenComponent<AdminEditorPanel>(18);
        builder.AddAttribute(19, nameof(AdminEditorPanel.Loading), isLoading);
        builder.AddAttribute(20, nameof(AdminEditorPanel.SkeletonContent), ClientEditSkeleton);
        builder.AddAttribute(21, nameof(AdminEditorPanel.ChildContent), ClientEditForm);
        builder.CloseComponent();
    }

    private RenderFragment ClientEditForm => builder =>
    {
        // Guard against the panel still invoking the fragment while loading; it also means the
        // MudForm, and so the form reference, exists only after loading ends.
        if (isLoading) return;

        builder.OpenComponent<MudForm>(0);
        // IsValid and IsValidChanged together form a manual two-way binding, keeping isValid in
        // step with the form's validation state.
        builder.AddAttribute(1, nameof(MudForm.IsValid), isValid);
        builder.AddAttribute(2, nameof(MudForm.IsValidChanged), EventCallback.Factory.Create<bool>(this, value => isValid = value));
        builder.AddAttribute(3, nameof(MudForm.ChildContent), (RenderFragment)(b =>
        {
            b.OpenComponent<MudGrid>(0);
            b.AddAttribute(1, nameof(MudGrid.Spacing), 3);
            b.AddAttribute(2, nameof(MudGrid.ChildContent), ClientEditFields);
            b.CloseComponent();
        }));
        // Reference capture must follow the attributes and come before CloseComponent; the
        // captured form is what SaveAsync validates.
        builder.AddComponentReferenceCapture(4, value => form = (MudForm)value);
        builder.CloseComponent();
    };

    private RenderFragment ClientEditFields => builder =>
    {
        AddItem(builder, 0, null, null, SectionHeader("기본 정보"));
        // Each item is full width on small screens (xs 12), and md 6 places two fields side by
        // side on medium and larger screens.
        AddItem(builder, 1, 6, null, TextField("고객명 *", dto.Name, value => dto.Name = value, b =>
        {
            b.AddAttribute(2, nameof(MudTextField<string>.Required), true);
            b.AddAttribute(3, nameof(MudTextField<string>.RequiredError), "고객명을 입력하세요.");
        }));
        AddItem(builder, 2, 6, null, TextField("회사명 (선택)", dto.CompanyName, value => dto.CompanyName = value));
        AddItem(builder, 3, 6, null, TextField("연락처", dto.Phone, value => dto.Phone = value, b =>
            b.AddAttribute(2, nameof(MudTextField<string>.Placeholder), "010-0000-0000")));
        AddItem(builder, 4, 6, null, TextField("이메일", dto.Email, value => dto.Email = value, b =>
            b.AddAttribute(2, nameof(MudTextField<string>.InputType), InputType.Email)));

        AddItem(builder, 5, null, "mt-2", SectionHeader("세무 정보"));
        AddItem(builder, 6, 6, null, CodeSelect("CLIENT_SERVICE_TYPE", "서비스 유형", false, dto.ServiceType, value => dto.ServiceType = value));
        AddItem(builder, 7, 6, null, CodeSelect("CLIENT_TAX_TYPE", "세금 유형", false, dto.TaxType, value => dto.TaxType = value));

        AddItem(builder, 8, null, "mt-2", SectionHeader("관리 정보"));
        AddItem(builder, 9, 6, null, CodeSelect("CLIENT_STATUS", "상태 *", true, dto.Status, value => dto.Status = value));
        AddItem(builder, 10, 6, null, CodeSelect("CLIENT_SOURCE", "유입 경로", false, dto.Source, value => dto.Source = value));
        AddItem(builder, 11, null, null, TextField("메모", dto.Memo, value => dto.Memo = value, b =>
        {
            b.AddAttribute(2, nameof(MudTextField<string>.Lines), 4);
            // Passed by attribute name as the string "true" rather than through nameof and a bool.
            b.AddAttribute(3, "Multiline", "true");
            b.AddAttribute(4, nameof(MudTextField<string>.Placeholder), "상담 배경, 특이사항, 중요 날짜 등 자유롭게 기록하세요");
        }));

        // The buttons share the grid with the fields, in a flex row with a gap.
        AddItem(builder, 12, null, "d-flex gap-2 mt-2", FormButtons);
    };

    private RenderFragment FormButtons => builder =>
    {
        builder.OpenComponent<MudButton>(0);
        builder.AddAttribute(1, nameof(MudButton.Variant), Variant.Filled);
        builder.AddAttribute(2, nameof(MudButton.Color), Color.Primary);
        builder.AddAttribute(3, nameof(MudButton.StartIcon), Icons.Material.Filled.Save);
        builder.AddAttribute(4, nameof(MudButton.OnClick), EventCallback.Factory.Create<MouseEventArgs>(this, SaveAsync));
        // Disabling while isSaving blocks a second click during a pending save, and the label
        // switches to a saving text.
        builder.AddAttribute(5, nameof(MudButton.Disabled), isSaving);
        builder.AddAttribute(6, nameof(MudButton.ChildContent), (RenderFragment)(b => b.AddContent(0, isSaving ? "저장 중..." : "저장")));
        builder.CloseComponent();

        builder.OpenComponent<MudButton>(7);
        builder.AddAttribute(8, nameof(MudButton.Variant), Variant.Outlined);
        builder.AddAttribute(9, nameof(MudButton.Href), "/peltedor/admin/clients");
        builder.AddAttribute(10, nameof(MudButton.ChildContent), (RenderFragment)(b => b.AddContent(0, "취소")));
        builder.CloseComponent();
    };

    /// <summary>
    /// OpenRegion gives each item its own sequence scope, so every item can reuse inner numbers 0
    /// to 4 while the outer sequence tells items apart. Optional md and class are added only when
    /// given; their fixed numbers 2 and 3 stay reserved even when skipped.
    /// </summary>
    private static void AddItem(RenderTreeBuilder builder, int sequence, int? md, string? itemClass, RenderFragment content)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<MudItem>(0);
        builder.AddAttribute(1, nameof(MudItem.xs), 12);
        if (md.HasValue) builder.AddAttribute(2, nameof(MudItem.md), md.Value);
        if (itemClass != null) builder.AddAttribute(3, nameof(MudItem.Class), itemClass);
        builder.AddAttribute(4, nameof(MudItem.ChildContent), content);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    private static RenderFragment SectionHeader(string title) => builder =>
    {
        builder.OpenComponent<MudText>(0);
        builder.AddAttribute(1, nameof(MudText.Typo), Typo.subtitle1);
        builder.AddAttribute(2, nameof(MudText.Class), "fw-bold mb-1");
        builder.AddAttribute(3, nameof(MudText.ChildContent), (RenderFragment)(b => b.AddContent(0, title)));
        builder.CloseComponent();
        builder.OpenComponent<MudDivider>(4);
        builder.CloseComponent();
    };

    /// <summary>
    /// The extra callback writes its attributes between Label (1) and Value (10), so callers must
    /// keep to sequence numbers 2 to 9, as all calls here do.
    /// </summary>
    private RenderFragment TextField(string label, string? value, Action<string> setValue, Action<RenderTreeBuilder>? extra = null) => builder =>
    {
        builder.OpenComponent<MudTextField<string>>(0);
        builder.AddAttribute(1, nameof(MudTextField<string>.Label), label);
        extra?.Invoke(builder);
        builder.AddAttribute(10, nameof(MudTextField<string>.Value), value);
        builder.AddAttribute(11, nameof(MudTextField<string>.ValueChanged), EventCallback.Factory.Create<string>(this, setValue));
        builder.CloseComponent();
    };

    /// <summary>
    /// A required select gets Required, and an optional one gets Clearable instead; the two use
    /// different sequence numbers, so each stays a distinct frame for the diff.
    /// </summary>
    private RenderFragment CodeSelect(string group, string label, bool required, string? value, Action<string> setValue) => builder =>
    {
        builder.OpenComponent<CommonCodeSelect>(0);
        builder.AddAttribute(1, nameof(CommonCodeSelect.Group), group);
        builder.AddAttribute(2, nameof(CommonCodeSelect.Label), label);
        if (required) builder.AddAttribute(3, nameof(CommonCodeSelect.Required), true);
        else builder.AddAttribute(4, nameof(CommonCodeSelect.Clearable), true);
        // The value is captured when the fragment is built, so the select shows whatever dto held
        // at that render.
        builder.AddAttribute(5, nameof(CommonCodeSelect.Value), value);
        builder.AddAttribute(6, nameof(CommonCodeSelect.ValueChanged), EventCallback.Factory.Create<string>(this, setValue));
        builder.CloseComponent();
    };

    protected override async Task OnInitializedAsync()
    {
        if (Id.HasValue)
        {
            try
            {
                var client = await ClientClient.GetByIdAsync(Id.Value);
                // When no client is found, it shows an error and leaves; it returns before
                // clearing isLoading, so the skeleton stays up until navigation happens.
                if (client == null)
                {
                    Snackbar.Add("고객을 찾을 수 없습니다.", Severity.Error);
                    Navigation.NavigateTo("/peltedor/admin/clients");
                    return;
                }
                // Copies the loaded client into a CreateClientDto, because the same dto object is
                // sent to both CreateAsync and UpdateAsync.
                dto = new CreateClientDto
                {
                    Name = client.Name, CompanyName = client.CompanyName,
                    Phone = client.Phone, Email = client.Email,
                    ServiceType = client.ServiceType, TaxType = client.TaxType,
                    Status = client.Status, Source = client.Source, Memo = client.Memo
                };
            }
            catch (Exception ex)
            {
                // Any failure while loading gets the same treatment as a missing client: show the
                // message and go back to the list.
                Snackbar.Add("오류: " + ex.Message, Severity.Error);
                Navigation.NavigateTo("/peltedor/admin/clients");
                return;
            }
        }
        // Create mode reaches here at once, and edit mode only after a successful load; the next
        // render then shows the form.
        isLoading = false;
    }

    private async Task SaveAsync()
    {
        // Validation runs first, and the check below reads isValid, which the form sets through
        // IsValidChanged; invalid input stops here without a request.
        await form.Validate();
        if (!isValid) return;
        // Set before the request so the save button renders disabled; the finally block resets it
        // on every path out of the try.
        isSaving = true;
        try
        {
            if (Id.HasValue)
            {
                var result = await ClientClient.UpdateAsync(Id.Value, dto);
                // A null result counts as failure: it shows an error and, through the return,
                // skips navigation.
                Snackbar.Add(result != null ? "고객 정보가 수정되었습니다." : "수정에 실패했습니다.", result != null ? Severity.Success : Severity.Error);
                if (result == null) return;
            }
            else
            {
                var result = await ClientClient.CreateAsync(dto);
                Snackbar.Add(result != null ? "고객이 등록되었습니다." : "등록에 실패했습니다.", result != null ? Severity.Success : Severity.Error);
                if (result == null) return;
            }
            // Only a saved client leaves the page; a null result or a thrown exception keeps the
            // user on the form with the entered data.
            Navigation.NavigateTo("/peltedor/admin/clients");
        }
        catch (Exception ex) { Snackbar.Add("저장 실패: " + ex.Message, Severity.Error); }
        finally { isSaving = false; }
    }

    /// <summary>
    /// Forces interactive WebAssembly rendering with prerendering off, so the page never renders on
    /// the server first and OnInitializedAsync runs only in the browser.
    /// </summary>
    private sealed class WebAssemblyWithoutPrerenderAttribute : RenderModeAttribute
    {
        public override IComponentRenderMode Mode => new InteractiveWebAssemblyRenderMode(prerender: false);
    }
}
