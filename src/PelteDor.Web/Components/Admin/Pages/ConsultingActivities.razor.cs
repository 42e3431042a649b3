/*
 * Renders the admin screen for consulting activities by building the render tree by hand, without
 * markup. Once the cascaded authentication state shows a signed-in user, it loads every activity
 * plus up to 1000 clients. It then shows a grid, or an info alert when the list is empty. One
 * dialog serves both create and edit: editingActivity selects the mode, and activityForm holds the
 * values the inputs bind to. CloseDialog resets both. Every successful save or delete reloads all
 * data from the browser clients, so the grid always reflects the server after a change.
 */
#pragma warning disable ASP0006
#pragma warning disable CS8669
#pragma warning disable CS9216
#pragma warning disable CS8019
#pragma warning disable CS1587
#pragma warning disable CS0436
using System.Linq.Expressions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using PelteDor.Domain.Entities;
using PelteDor.Web.Components.Admin.Services;
using PelteDor.Web.Components.Admin.Services.AdminClients;
using PelteDor.Web.Components.Admin.Shared;

namespace PelteDor.Web.Components.Admin.Pages;

/// <summary>
/// ConsultingActivities component.
/// </summary>
[Authorize]
[Route("/admin/consulting-activities")]
[ConsultingActivities.WebAssemblyRenderMode]
public class ConsultingActivities : ComponentBase
{
    /// <summary>
    /// Null means not loaded yet. While it is null the data panel shows the skeleton, and once it
    /// is set an empty list produces the info alert instead of the grid.
    /// </summary>
    private List<ConsultingActivity>? activities;
    /// <summary>
    /// Filled by the reference capture inside the dialog content, so it stays null until the dialog
    /// has rendered at least once. SaveActivity only validates when it is set.
    /// </summary>
    private MudForm? form;
    private bool isDialogOpen;
    /// <summary>
    /// Null means the dialog is in create mode. This single field picks both the dialog title and
    /// which branch of SaveActivity runs.
    /// </summary>
    private ConsultingActivity? editingActivity;
    private List<Client> clients = new List<Client>();
    /// <summary>
    /// Maps a client id to the display name from GetClientDisplayName and is rebuilt on every
    /// LoadData. The client column renders an empty cell for any id missing here.
    /// </summary>
    private Dictionary<int, string> clientMap = new Dictionary<int, string>();
    /// <summary>
    /// The dialog edits this detached copy, never the grid's entity, so typing changes nothing in
    /// the grid until a save reloads the data. It is replaced rather than cleared on every open and
    /// close.
    /// </summary>
    private ConsultingActivityForm activityForm = new ConsultingActivityForm();

    [Inject]
    private IDialogService DialogService { get; set; } = default!;

    [Inject]
    private ISnackbar Snackbar { get; set; } = default!;

    [Inject]
    private IClientBrowserClient ClientClient { get; set; } = default!;

    [Inject]
    private IConsultingActivityBrowserClient ActivityClient { get; set; } = default!;

    /// <summary>
    /// When this cascading value is absent, OnInitializedAsync treats the user as signed out and
    /// shows an empty list without calling the API.
    /// </summary>
    [CascadingParameter]
    private Task<AuthenticationState>? AuthStateTask { get; set; }

    /// <summary>
    /// Placeholder of 5 rows by 4 columns that AdminDataPanel shows while activities is null.
    /// </summary>
    private RenderFragment ActivitySkeleton
    {
        get
        {
            return builder =>
        {
            builder.OpenComponent<AdminSkeletonRows>(0);
            builder.AddAttribute(1, "Rows", 5);
            builder.AddAttribute(2, "Columns", 4);
            builder.CloseComponent();
        };
        }
    }

    /// <summary>
    /// Sequence numbers are fixed per source position so Blazor's diff can match frames between
    /// renders. This method and its two helpers use separate ranges: the page and panel take 0–53,
    /// the grid columns 54–108, the dialog 110–181, and the form fields inside it 122–169.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageTitle>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddContent(2, "상담 활동 관리")));
        builder.CloseComponent();

        builder.OpenElement(4, "section");
        builder.AddAttribute(5, "class", "admin-page-hero");

        builder.OpenElement(6, "div");
        builder.OpenComponent<MudText>(7);
        builder.AddComponentParameter(8, "Typo", Typo.caption);
        builder.AddComponentParameter(9, "Class", "admin-eyebrow");
        builder.AddAttribute(10, "ChildContent", (RenderFragment)(text => text.AddContent(11, "CRM & 세무관리")));
        builder.CloseComponent();

        builder.OpenComponent<MudText>(13);
        builder.AddComponentParameter(14, "Typo", Typo.h4);
        builder.AddComponentParameter(15, "Class", "admin-page-title");
        builder.AddAttribute(16, "ChildContent", (RenderFragment)(text => text.AddContent(17, "상담 활동 관리")));
        builder.CloseComponent();

        builder.OpenComponent<MudText>(19);
        builder.AddComponentParameter(20, "Typo", Typo.body2);
        builder.AddComponentParameter(21, "Class", "admin-page-subtitle");
        builder.AddAttribute(22, "ChildContent", (RenderFragment)(text => text.AddContent(23, "고객별 상담 이력과 팔로업을 추적합니다.")));
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenComponent<MudButton>(25);
        builder.AddComponentParameter(26, "Variant", Variant.Filled);
        builder.AddComponentParameter(27, "Color", Color.Primary);
        builder.AddComponentParameter(28, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OpenCreateDialog));
        builder.AddComponentParameter(29, "StartIcon", Icons.Material.Filled.Add);
        builder.AddAttribute(30, "ChildContent", (RenderFragment)(text => text.AddContent(31, "새 활동 기록")));
        builder.CloseComponent();
        builder.CloseElement();

        // Loading is derived directly from activities being null, so no separate loading flag has
        // to be kept in sync.
        builder.OpenComponent<AdminDataPanel>(33);
        builder.AddComponentParameter(34, "Loading", activities == null);
        builder.AddComponentParameter(35, "SkeletonContent", ActivitySkeleton);
        builder.AddAttribute(36, "ChildContent", (RenderFragment)(panel =>
        {
            if (activities == null)
                return;

            // An empty list ends here with the alert and never creates the grid.
            if (activities.Count == 0)
            {
                panel.OpenComponent<MudAlert>(37);
                panel.AddComponentParameter(38, "Severity", Severity.Info);
                panel.AddComponentParameter(39, "Class", "mt-4");
                panel.AddAttribute(40, "ChildContent", (RenderFragment)(alert =>
                {
                    alert.OpenComponent<MudIcon>(41);
                    alert.AddComponentParameter(42, "Icon", Icons.Material.Filled.Timeline);
                    alert.AddComponentParameter(43, "Class", "me-2");
                    alert.CloseComponent();
                    alert.AddContent(44, "상담 활동이 없습니다.");
                }));
                panel.CloseComponent();
                return;
            }

            panel.OpenComponent<MudDataGrid<ConsultingActivity>>(45);
            panel.AddComponentParameter(46, "Items", (IEnumerable<ConsultingActivity>)activities);
            panel.AddComponentParameter(47, "Dense", true);
            panel.AddComponentParameter(48, "Hover", true);
            panel.AddComponentParameter(49, "Striped", true);
            // Rows are virtualized and paged 30 at a time on the client side. The whole list was
            // already fetched by GetAllAsync.
            panel.AddComponentParameter(50, "Virtualize", true);
            panel.AddComponentParameter(51, "RowsPerPage", 30);
            panel.AddComponentParameter(52, "Class", "admin-grid");
            panel.AddAttribute(53, "Columns", (RenderFragment)RenderColumns);
            panel.CloseComponent();
        }));
        builder.CloseComponent();

        // Visibility is driven by isDialogOpen. VisibleChanged writes back when MudBlazor closes
        // the dialog itself, but that path skips CloseDialog, so editingActivity and activityForm
        // stay as they were until the next open replaces them.
        builder.OpenComponent<MudDialog>(110);
        builder.AddComponentParameter(111, "Options", new DialogOptions { MaxWidth = MaxWidth.Small, FullWidth = true });
        builder.AddComponentParameter(112, "Visible", isDialogOpen);
        builder.AddComponentParameter(113, "VisibleChanged", EventCallback.Factory.Create<bool>(this, (bool value) => isDialogOpen = value));
        builder.AddAttribute(114, "TitleContent", (RenderFragment)(title =>
        {
            title.OpenComponent<MudText>(115);
            title.AddComponentParameter(116, "Typo", Typo.h6);
            title.AddAttribute(117, "ChildContent", (RenderFragment)(text =>
                text.AddContent(118, editingActivity == null ? "새 활동 기록" : "활동 기록 수정")));
            title.CloseComponent();
        }));
        builder.AddAttribute(119, "DialogContent", (RenderFragment)(content =>
        {
            content.OpenComponent<MudForm>(120);
            content.AddAttribute(121, "ChildContent", (RenderFragment)RenderFormFields);
            // Runs after the form component is created and stores it in form for validation in
            // SaveActivity.
            content.AddComponentReferenceCapture(170, value => form = (MudForm)value);
            content.CloseComponent();
        }));
        builder.AddAttribute(171, "DialogActions", (RenderFragment)(actions =>
        {
            actions.OpenComponent<MudButton>(172);
            actions.AddComponentParameter(173, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseDialog));
            actions.AddAttribute(174, "ChildContent", (RenderFragment)(text => text.AddContent(175, "취소")));
            actions.CloseComponent();

            actions.OpenComponent<MudButton>(177);
            actions.AddComponentParameter(178, "Color", Color.Primary);
            // Cancel only resets state through CloseDialog. Save runs validation and then the API
            // call.
            actions.AddComponentParameter(179, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SaveActivity));
            actions.AddAttribute(180, "ChildContent", (RenderFragment)(text => text.AddContent(181, "저장")));
            actions.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Builds the grid's column definitions. ID is explicitly sortable and the action column
    /// explicitly is not; the other columns leave Sortable unset.
    /// </summary>
    private void RenderColumns(RenderTreeBuilder columns)
    {
        columns.OpenComponent<PropertyColumn<ConsultingActivity, int>>(54);
        columns.AddComponentParameter(55, "Property", (Expression<Func<ConsultingActivity, int>>)(x => x.Id));
        columns.AddComponentParameter(56, "Title", "ID");
        columns.AddComponentParameter(57, "Sortable", (bool?)true);
        columns.CloseComponent();

        columns.OpenComponent<TemplateColumn<ConsultingActivity>>(59);
        columns.AddComponentParameter(60, "Title", "고객");
        columns.AddComponentParameter(61, "CellTemplate", (RenderFragment<CellContext<ConsultingActivity>>)(context => cell =>
        {
            // An activity whose client is not in clientMap gets an empty cell, for example a
            // client beyond the first 1000 loaded.
            if (!clientMap.TryGetValue(context.Item.ClientId, out var clientName))
                return;

            cell.OpenComponent<MudLink>(62);
            // The link goes to the client's admin page under the /peltedor base path.
            cell.AddComponentParameter(63, "Href", $"/peltedor/admin/clients/{context.Item.ClientId}");
            cell.AddComponentParameter(64, "Color", Color.Primary);
            cell.AddAttribute(65, "ChildContent", (RenderFragment)(link => link.AddContent(66, clientName)));
            cell.CloseComponent();
        }));
        columns.CloseComponent();

        columns.OpenComponent<PropertyColumn<ConsultingActivity, string>>(68);
        columns.AddComponentParameter(69, "Property", (Expression<Func<ConsultingActivity, string>>)(x => x.ActivityType));
        columns.AddComponentParameter(70, "Title", "활동 유형");
        columns.CloseComponent();

        columns.OpenComponent<PropertyColumn<ConsultingActivity, DateTime>>(72);
        columns.AddComponentParameter(73, "Property", (Expression<Func<ConsultingActivity, DateTime>>)(x => x.ActivityDate));
        columns.AddComponentParameter(74, "Title", "활동일시");
        columns.AddComponentParameter(75, "Format", "g");
        columns.CloseComponent();

        columns.OpenComponent<TemplateColumn<ConsultingActivity>>(77);
        columns.AddComponentParameter(78, "Title", "설명");
        columns.AddComponentParameter(79, "CellTemplate", (RenderFragment<CellContext<ConsultingActivity>>)(context => cell =>
        {
            // Null becomes an empty string. A 45-character description shows its first 30
            // characters plus "..." (33 in total), while one of exactly 30 characters is shown
            // unchanged.
            var description = context.Item.Description ?? "";
            if (description.Length > 30)
                description = description.Substring(0, 30) + "...";

            cell.OpenElement(80, "span");
            cell.AddContent(81, description);
            cell.CloseElement();
        }));
        columns.CloseComponent();

        columns.OpenComponent<TemplateColumn<ConsultingActivity>>(83);
        columns.AddComponentParameter(84, "Title", "다음 팔로업");
        columns.AddComponentParameter(85, "CellTemplate", (RenderFragment<CellContext<ConsultingActivity>>)(context => cell =>
        {
            if (!context.Item.NextFollowupDate.HasValue)
                return;

            // Only calendar dates are compared, so the time of day is ignored. With today the
            // 10th, a follow-up on the 9th gives -1 (Error), the 10th gives 0 and the 13th gives 3
            // (both Warning), and the 14th gives 4 (Success).
            var daysLeft = (context.Item.NextFollowupDate.Value.Date - DateTime.Today).Days;
            var chipColor = daysLeft < 0 ? Color.Error : daysLeft <= 3 ? Color.Warning : Color.Success;

            cell.OpenComponent<MudChip<string>>(86);
            cell.AddComponentParameter(87, "Size", Size.Small);
            cell.AddComponentParameter(88, "Color", chipColor);
            cell.AddComponentParameter(89, "Variant", Variant.Filled);
            cell.AddAttribute(90, "ChildContent", (RenderFragment)(chip =>
                chip.AddContent(91, context.Item.NextFollowupDate.Value.ToString("yyyy-MM-dd"))));
            cell.CloseComponent();
        }));
        columns.CloseComponent();

        columns.OpenComponent<TemplateColumn<ConsultingActivity>>(93);
        columns.AddComponentParameter(94, "Title", "작업");
        columns.AddComponentParameter(95, "Sortable", (bool?)false);
        columns.AddComponentParameter(96, "CellTemplate", (RenderFragment<CellContext<ConsultingActivity>>)(context => cell =>
        {
            cell.OpenComponent<MudButtonGroup>(97);
            cell.AddComponentParameter(98, "Size", Size.Small);
            cell.AddComponentParameter(99, "Variant", Variant.Outlined);
            cell.AddAttribute(100, "ChildContent", (RenderFragment)(group =>
            {
                group.OpenComponent<MudIconButton>(101);
                group.AddComponentParameter(102, "Icon", Icons.Material.Filled.Edit);
                // Each button's lambda captures its own row item, so edit and delete act on the
                // row that was clicked.
                group.AddComponentParameter(103, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OpenEditDialog(context.Item)));
                group.CloseComponent();

                group.OpenComponent<MudIconButton>(105);
                group.AddComponentParameter(106, "Icon", Icons.Material.Filled.Delete);
                group.AddComponentParameter(107, "Color", Color.Error);
                group.AddComponentParameter(108, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DeleteActivity(context.Item.Id)));
                group.CloseComponent();
            }));
            cell.CloseComponent();
        }));
        columns.CloseComponent();
    }

    /// <summary>
    /// Each input is two-way bound by passing the current activityForm value as Value and a
    /// callback that writes back into activityForm.
    /// </summary>
    private void RenderFormFields(RenderTreeBuilder fields)
    {
        fields.OpenComponent<MudSelect<int>>(122);
        fields.AddComponentParameter(123, "Label", "고객");
        fields.AddComponentParameter(124, "Required", true);
        fields.AddComponentParameter(125, "Variant", Variant.Outlined);
        fields.AddComponentParameter(126, "FullWidth", true);
        fields.AddComponentParameter(127, "Class", "mb-4");
        // ClientId is 0 when no clients were loaded, and then no option matches the value.
        fields.AddComponentParameter(128, "Value", activityForm.ClientId);
        fields.AddComponentParameter(129, "ValueChanged", EventCallback.Factory.Create<int>(this, (int value) => activityForm.ClientId = value));
        fields.AddAttribute(130, "ChildContent", (RenderFragment)(items =>
        {
            // Options come from the clients list loaded by LoadData, labelled the same way as the
            // grid's client column.
            foreach (var client in clients)
            {
                items.OpenComponent<MudSelectItem<int>>(131);
                items.AddComponentParameter(132, "Value", client.Id);
                items.AddAttribute(133, "ChildContent", (RenderFragment)(item => item.AddContent(134, GetClientDisplayName(client))));
                items.CloseComponent();
            }
        }));
        fields.CloseComponent();

        fields.OpenComponent<CommonCodeSelect>(136);
        // Activity types come from the common-code group with this key rather than from a fixed
        // list.
        fields.AddComponentParameter(137, "Group", "CONSULTING_ACTIVITY_TYPE");
        fields.AddComponentParameter(138, "Label", "활동 유형");
        fields.AddComponentParameter(139, "Class", "mb-4");
        fields.AddComponentParameter(140, "Required", true);
        fields.AddComponentParameter(141, "Value", activityForm.ActivityType);
        fields.AddComponentParameter(142, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => activityForm.ActivityType = value));
        fields.CloseComponent();

        fields.OpenComponent<MudDatePicker>(144);
        fields.AddComponentParameter(145, "Label", "활동일");
        fields.AddComponentParameter(146, "Variant", Variant.Outlined);
        fields.AddComponentParameter(147, "FullWidth", true);
        fields.AddComponentParameter(148, "Class", "mb-4");
        fields.AddComponentParameter(149, "Required", true);
        fields.AddComponentParameter(150, "Date", activityForm.ActivityDate);
        fields.AddComponentParameter(151, "DateChanged", EventCallback.Factory.Create<DateTime?>(this, (DateTime? value) => activityForm.ActivityDate = value));
        fields.CloseComponent();

        fields.OpenComponent<MudTextField<string>>(153);
        fields.AddComponentParameter(154, "Label", "설명");
        fields.AddComponentParameter(155, "Variant", Variant.Outlined);
        fields.AddComponentParameter(156, "FullWidth", true);
        fields.AddComponentParameter(157, "Lines", 3);
        fields.AddComponentParameter(158, "Class", "mb-4");
        fields.AddComponentParameter(159, "Required", true);
        fields.AddComponentParameter(160, "Value", activityForm.Description);
        fields.AddComponentParameter(161, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => activityForm.Description = value));
        fields.CloseComponent();

        fields.OpenComponent<MudDatePicker>(163);
        fields.AddComponentParameter(164, "Label", "다음 팔로업일");
        fields.AddComponentParameter(165, "Variant", Variant.Outlined);
        fields.AddComponentParameter(166, "FullWidth", true);
        fields.AddComponentParameter(167, "Class", "mb-4");
        fields.AddComponentParameter(168, "Date", activityForm.NextFollowupDate);
        fields.AddComponentParameter(169, "DateChanged", EventCallback.Factory.Create<DateTime?>(this, (DateTime? value) => activityForm.NextFollowupDate = value));
        fields.CloseComponent();
    }

    /// <summary>
    /// The page loads data only for an authenticated user. Every other path sets an empty list so
    /// the skeleton does not stay on screen.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        if (AuthStateTask != null)
        {
            var authState = await AuthStateTask;
            if (authState.User.Identity?.IsAuthenticated ?? false)
                await LoadData();
            else
                activities = new List<ConsultingActivity>();
        }
        else
        {
            activities = new List<ConsultingActivity>();
        }
    }

    /// <summary>
    /// Activities are fetched first, then clients, both inside one try. If the client call fails,
    /// activities already hold fresh data while clients and clientMap keep their previous contents.
    /// Any failure is shown in a snackbar instead of being thrown.
    /// </summary>
    private async Task LoadData()
    {
        try
        {
            activities = await ActivityClient.GetAllAsync();

            // Requests page 1 with a page size of 1000, so only that many clients reach the
            // selector and the name map. The second tuple element is discarded.
            var (cliItems, _) = await ClientClient.GetPagedAsync(1, 1000);
            clients = cliItems.ToList();
            // ToDictionary throws on a duplicate Id. The catch below would then report it as a
            // load failure.
            clientMap = clients.ToDictionary(c => c.Id, GetClientDisplayName);
        }
        catch (Exception ex)
        {
            Snackbar.Add($"데이터 로드 실패: {ex.Message}", Severity.Error);
        }
    }

    /// <summary>
    /// Create mode defaults the date to now and preselects the first loaded client, or 0 when there
    /// are none.
    /// </summary>
    private void OpenCreateDialog()
    {
        editingActivity = null;
        activityForm = new ConsultingActivityForm
        {
            ActivityDate = DateTime.Now,
            ClientId = clients.FirstOrDefault()?.Id ?? 0
        };
        isDialogOpen = true;
    }

    /// <summary>
    /// Copies the entity's values into a fresh form, while editingActivity keeps the entity itself
    /// for its Id and Outcome.
    /// </summary>
    private async Task OpenEditDialog(ConsultingActivity activity)
    {
        editingActivity = activity;
        activityForm = new ConsultingActivityForm
        {
            ClientId = activity.ClientId,
            ActivityType = activity.ActivityType,
            ActivityDate = activity.ActivityDate,
            Description = activity.Description,
            NextFollowupDate = activity.NextFollowupDate
        };
        isDialogOpen = true;
    }

    private async Task SaveActivity()
    {
        // Validation runs only once the form reference exists. An invalid form shows a warning and
        // keeps the dialog open.
        if (form != null)
        {
            await form.Validate();
            if (!form.IsValid)
            {
                Snackbar.Add("필수 항목을 입력해주세요.", Severity.Warning);
                return;
            }
        }

        try
        {
            // No activity is being edited, so this is a create.
            if (editingActivity == null)
            {
                var result = await ActivityClient.CreateAsync(
                    clientId: activityForm.ClientId,
                    activityType: activityForm.ActivityType,
                    activityDate: activityForm.ActivityDate ?? DateTime.Now,
                    description: activityForm.Description,
                    nextFollowupDate: activityForm.NextFollowupDate);
                // Only a positive result counts as success. Any other value leaves the dialog open
                // with no message.
                if (result > 0)
                {
                    Snackbar.Add("활동이 기록되었습니다.", Severity.Success);
                    CloseDialog();
                    await LoadData();
                }
            }
            else
            {
                // Only the id, the entity's existing Outcome and the form's follow-up date are
                // sent. The client, type, date and description edited in the dialog are not part
                // of this call.
                await ActivityClient.UpdateAsync(
                    id: editingActivity.Id,
                    outcome: editingActivity.Outcome,
                    nextFollowupDate: activityForm.NextFollowupDate);
                Snackbar.Add("활동이 업데이트되었습니다.", Severity.Success);
                CloseDialog();
                // The list is reloaded after the dialog closes, so the grid shows the server's
                // copy of the updated row.
                await LoadData();
            }
        }
        catch (Exception ex)
        {
            Snackbar.Add($"저장 실패: {ex.Message}", Severity.Error);
        }
    }

    private async Task DeleteActivity(int id)
    {
        var parameters = new DialogParameters
        {
            { "Title", "삭제 확인" },
            { "Message", "이 활동을 삭제하시겠습니까?" }
        };
        // ConfirmDialog receives its heading through the Title parameter, so the dialog title
        // argument is an empty string.
        var dialog = await DialogService.ShowAsync<ConfirmDialog>("", parameters);
        var result = await dialog.Result;

        // Deletion goes ahead only for a result that exists and is not canceled. A null result
        // also returns here.
        if (result?.Canceled != false) return;

        try
        {
            // The item is removed on the server first and the grid changes only through the reload
            // that follows. A failure leaves the grid as it was.
            await ActivityClient.DeleteAsync(id);
            Snackbar.Add("활동이 삭제되었습니다.", Severity.Success);
            await LoadData();
        }
        catch (Exception ex)
        {
            Snackbar.Add($"삭제 실패: {ex.Message}", Severity.Error);
        }
    }

    /// <summary>
    /// Returns the dialog to its create-mode starting state so the next open never shows stale
    /// values.
    /// </summary>
    private void CloseDialog()
    {
        isDialogOpen = false;
        editingActivity = null;
        activityForm = new ConsultingActivityForm();
    }

    /// <summary>
    /// Company name wins over the person's name. A client with both blank or whitespace-only, say
    /// with Id 7, shows "Client #7".
    /// </summary>
    private static string GetClientDisplayName(Client client)
    {
        if (string.IsNullOrWhiteSpace(client.CompanyName))
            return string.IsNullOrWhiteSpace(client.Name) ? $"Client #{client.Id}" : client.Name;

        return client.CompanyName;
    }

    /// <summary>
    /// Form model bound by the dialog inputs. The dates are nullable because the date pickers
    /// report null when cleared.
    /// </summary>
    private class ConsultingActivityForm
    {
        public int ClientId { get; set; }
        public DateTime? NextFollowupDate { get; set; }
        public string ActivityType { get; set; } = "";
        /// <summary>
        /// Defaults to the moment the form object is created. OpenCreateDialog sets it again, and
        /// CloseDialog's fresh form gets a new default.
        /// </summary>
        public DateTime? ActivityDate { get; set; } = DateTime.Now;
        public string Description { get; set; } = "";
    }

    /// <summary>
    /// Makes the page interactive in WebAssembly with prerendering turned off, so initialization
    /// and the API calls run only in the browser.
    /// </summary>
    private sealed class WebAssemblyRenderModeAttribute : RenderModeAttribute
    {
        public override IComponentRenderMode Mode => new InteractiveWebAssemblyRenderMode(prerender: false);
    }
}
#pragma warning restore ASP0006
#pragma warning restore CS8669
#pragma warning restore CS9216
#pragma warning restore CS8019
#pragma warning restore CS1587
#pragma warning restore CS0436
