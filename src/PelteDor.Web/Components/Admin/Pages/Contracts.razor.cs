/*
 * Implements an admin page that lists, creates and deletes contracts, built by hand as a render
 * tree instead of markup and run as interactive WebAssembly with prerendering turned off. On
 * initialization it reads the cascaded authentication state. For an authenticated user it loads
 * contracts, the client list and the monthly recurring revenue, then puts the side editor into
 * create mode. Otherwise it sets an empty contract list so the loading skeleton gives way.
 * Selecting a grid row copies that contract into the editor and switches it to edit mode. The save
 * and delete handlers reset the form and reload all data when they succeed. What each render shows
 * depends on the shared fields contracts, clientMap, mrr, isEditMode, selectedContract and
 * contractForm.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using PelteDor.Domain.Entities;
using PelteDor.Web.Components.Admin.Shared;
using PelteDor.Web.Components.Admin.Pages;
using PelteDor.Web.Components.Admin.Services;
using PelteDor.Web.Components.Admin.Services.AdminClients;

namespace PelteDor.Web.Components.Admin.Pages
{
    /// <summary>
    /// Access to the route requires authorization. The nested attribute below sets the render mode,
    /// so the component is not rendered on the server first.
    /// </summary>
    [Authorize]
    [Route("/admin/contracts")]
    [Contracts.InteractiveWebAssemblyWithoutPrerender]
    public class Contracts : ComponentBase
    {
        /// <summary>
        /// Supplied by an ancestor cascading provider. When it is null, OnInitializedAsync treats
        /// the visitor as not signed in and shows an empty list.
        /// </summary>
        [CascadingParameter]
        private Task<AuthenticationState>? AuthStateTask { get; set; }

        /// <summary>인증 복구 후 데이터 로드가 늦어질 때 표시할 스켈레톤.</summary>
        private RenderFragment ContractSkeleton => builder =>
        {
            // Passes Rows 6 and Columns 4 to AdminSkeletonRows. AdminEditorPanel receives this
            // fragment as SkeletonContent while contracts is still null.
            builder.OpenComponent<AdminSkeletonRows>(0);
            builder.AddAttribute(1, "Rows", 6);
            builder.AddAttribute(2, "Columns", 4);
            builder.CloseComponent();
        };

        /// <summary>
        /// The null-forgiving initializers rely on dependency injection assigning these before any
        /// lifecycle method runs.
        /// </summary>
        [Inject] private IDialogService DialogService { get; set; } = null!;
        [Inject] private ISnackbar Snackbar { get; set; } = null!;
        [Inject] private IClientBrowserClient ClientClient { get; set; } = null!;
        [Inject] private IContractBrowserClient ContractClient { get; set; } = null!;

        // Data
        private List<Contract>? contracts;
        /// <summary>
        /// Feeds the client dropdown and the default client chosen in PrepareCreate. It is replaced
        /// on every successful client fetch in LoadData.
        /// </summary>
        private List<Client> clients = new();
        /// <summary>
        /// Maps a client Id to its display name for the grid's customer column. It is rebuilt
        /// together with clients on each load.
        /// </summary>
        private Dictionary<int, string> clientMap = new();
        /// <summary>
        /// Starts at zero, and the hero shows the revenue chip only while this is above zero.
        /// </summary>
        private decimal mrr = 0;

        // Form
        private ContractForm contractForm = new();
        /// <summary>
        /// Filled by the reference capture in BuildEditor once the MudForm has rendered. While it
        /// is null, SaveContract skips validation.
        /// </summary>
        private MudForm? form;
        /// <summary>
        /// Set true by a row selection and false by PrepareCreate. It switches the editor title,
        /// disables the client select, and shows delete instead of save.
        /// </summary>
        private bool isEditMode = false;
        /// <summary>
        /// Bound to the grid's SelectedItem so the chosen row stays highlighted. DeleteContract
        /// compares its Id to decide whether the editor must be reset.
        /// </summary>
        private Contract? selectedContract = null;

        /// <summary>
        /// Mutable backing values for the editor fields. ClientId, StartDate and MonthlyFee are
        /// nullable so their inputs can show an empty state.
        /// </summary>
        private class ContractForm
        {
            public int? ClientId { get; set; }
            public string ContractNumber { get; set; } = "";
            public string ServiceType { get; set; } = "";
            public DateTime? StartDate { get; set; }
            public decimal? MonthlyFee { get; set; }
        }

        /// <summary>
        /// Selects WebAssembly interactivity with prerender false for the page it decorates.
        /// </summary>
        private sealed class InteractiveWebAssemblyWithoutPrerenderAttribute : RenderModeAttribute
        {
            /// <summary>
            /// A new render mode instance is built on every read of Mode.
            /// </summary>
            public override IComponentRenderMode Mode => new InteractiveWebAssemblyRenderMode(prerender: false);
        }

        /// <summary>
        /// Sequence numbers are hard-coded per source position, and the diffing algorithm needs
        /// them stable. A new element must take an unused number and not reuse an existing one. The
        /// order is: page title, hero, then the editor panel holding the grid and the form.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageTitle>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddContent(2, "계약 관리")));
            builder.CloseComponent();

            BuildHero(builder);

            builder.OpenComponent<AdminEditorPanel>(100);
            // The panel shows its skeleton exactly while contracts is null, which covers the time
            // before OnInitializedAsync assigns it.
            builder.AddComponentParameter(101, "Loading", contracts == null);
            builder.AddComponentParameter(102, "SkeletonContent", ContractSkeleton);
            builder.AddAttribute(103, "ChildContent", (RenderFragment)(panel =>
            {
                // BuildContractList dereferences contracts with the null-forgiving operator, so
                // this guard keeps it from running before data arrives.
                if (contracts == null) return;

                panel.OpenComponent<MudGrid>(104);
                panel.AddComponentParameter(105, "Spacing", 2);
                panel.AddComponentParameter(106, "Class", "mt-2");
                panel.AddAttribute(107, "ChildContent", (RenderFragment)(grid =>
                {
                    grid.OpenComponent<MudItem>(108);
                    // On MudBlazor's 12-column grid each item takes the full width on extra-small
                    // screens. From md upward the list gets 8 columns and the editor 4.
                    grid.AddComponentParameter(109, "xs", 12);
                    grid.AddComponentParameter(110, "md", 8);
                    grid.AddAttribute(111, "ChildContent", (RenderFragment)BuildContractList);
                    grid.CloseComponent();

                    grid.OpenComponent<MudItem>(112);
                    grid.AddComponentParameter(113, "xs", 12);
                    grid.AddComponentParameter(114, "md", 4);
                    grid.AddAttribute(115, "ChildContent", (RenderFragment)BuildEditor);
                    grid.CloseComponent();
                }));
                panel.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Writes the header section: eyebrow, title and subtitle in an inner div, an optional
        /// revenue line, and the add button beside them.
        /// </summary>
        private void BuildHero(RenderTreeBuilder builder)
        {
            builder.OpenElement(10, "section");
            builder.AddAttribute(11, "class", "admin-page-hero");

            builder.OpenElement(12, "div");

            builder.OpenComponent<MudText>(13);
            builder.AddComponentParameter(14, "Typo", Typo.button);
            builder.AddComponentParameter(15, "Class", "admin-eyebrow");
            builder.AddAttribute(16, "ChildContent", (RenderFragment)(text => text.AddContent(17, "CRM & 세무관리")));
            builder.CloseComponent();

            builder.OpenComponent<MudText>(18);
            builder.AddComponentParameter(19, "Typo", Typo.h4);
            builder.AddComponentParameter(20, "Class", "admin-page-title");
            builder.AddAttribute(21, "ChildContent", (RenderFragment)(text => text.AddContent(22, "계약 관리")));
            builder.CloseComponent();

            builder.OpenComponent<MudText>(23);
            builder.AddComponentParameter(24, "Typo", Typo.body2);
            builder.AddComponentParameter(25, "Class", "admin-page-subtitle");
            builder.AddAttribute(26, "ChildContent", (RenderFragment)(text => text.AddContent(27, "고객 계약과 월 정기수익을 함께 관리합니다.")));
            builder.CloseComponent();

            // A zero or negative mrr hides the revenue line entirely. A failed load leaves mrr at
            // its previous value.
            if (mrr > 0)
            {
                builder.OpenComponent<MudText>(28);
                builder.AddComponentParameter(29, "Typo", Typo.body2);
                builder.AddComponentParameter(30, "Class", "mt-2");
                builder.AddAttribute(31, "ChildContent", (RenderFragment)(text =>
                {
                    text.AddContent(32, "월 정기수익: ");
                    text.OpenComponent<MudChip<string>>(33);
                    text.AddComponentParameter(34, "Size", Size.Small);
                    text.AddComponentParameter(35, "Color", Color.Primary);
                    text.AddComponentParameter(36, "Variant", Variant.Filled);
                    // N0 rounds to whole units with culture-specific group separators. For
                    // example, 1234567.8 renders as ₩1,234,568 under an English or Korean culture.
                    text.AddAttribute(37, "ChildContent", (RenderFragment)(chip => chip.AddContent(38, "₩" + mrr.ToString("N0"))));
                    text.CloseComponent();
                }));
                builder.CloseComponent();
            }

            // Closes the inner div so the add button becomes a sibling of the text block inside
            // the section.
            builder.CloseElement();

            builder.OpenComponent<MudButton>(40);
            builder.AddComponentParameter(41, "Variant", Variant.Filled);
            builder.AddComponentParameter(42, "Color", Color.Primary);
            // Reuses PrepareCreate, so clicking the button discards any selection and unsaved
            // edits and returns the editor to create mode.
            builder.AddComponentParameter(43, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, PrepareCreate));
            builder.AddComponentParameter(44, "StartIcon", Icons.Material.Filled.Add);
            builder.AddComponentParameter(45, "id", "btn-add-contract");
            builder.AddAttribute(46, "ChildContent", (RenderFragment)(button => button.AddContent(47, "새 계약 추가")));
            builder.CloseComponent();

            builder.CloseElement();
        }

        /// <summary>
        /// Only called after BuildRenderTree has checked that contracts is not null.
        /// </summary>
        private void BuildContractList(RenderTreeBuilder list)
        {
            // An empty list shows an info alert instead of an empty grid and returns before any
            // grid markup is written.
            if (contracts!.Count == 0)
            {
                list.OpenComponent<MudAlert>(200);
                list.AddComponentParameter(201, "Severity", Severity.Info);
                list.AddAttribute(202, "ChildContent", (RenderFragment)(alert =>
                {
                    alert.OpenComponent<MudIcon>(203);
                    alert.AddComponentParameter(204, "Icon", Icons.Material.Filled.Description);
                    alert.AddComponentParameter(205, "Class", "me-2");
                    alert.CloseComponent();
                    alert.AddContent(206, "계약이 없습니다.");
                }));
                list.CloseComponent();
                return;
            }

            list.OpenComponent<MudDataGrid<Contract>>(210);
            // Cast to the IEnumerable parameter type the grid declares for Items.
            list.AddComponentParameter(211, "Items", (IEnumerable<Contract>)contracts);
            list.AddComponentParameter(212, "Dense", true);
            list.AddComponentParameter(213, "Hover", true);
            list.AddComponentParameter(214, "Striped", true);
            list.AddComponentParameter(215, "Virtualize", true);
            list.AddComponentParameter(216, "RowsPerPage", 30);
            // The selection is controlled one-way: the grid reports changes through OnRowSelected,
            // which updates selectedContract for the next render.
            list.AddComponentParameter(217, "SelectedItem", selectedContract);
            list.AddComponentParameter(218, "SelectedItemChanged", EventCallback.Factory.Create<Contract>(this, OnRowSelected));
            list.AddComponentParameter(219, "Class", "admin-grid");
            list.AddAttribute(220, "Columns", (RenderFragment)BuildContractColumns);
            list.CloseComponent();
        }

        /// <summary>
        /// Defines the grid's columns in display order: ID, customer, contract number, service
        /// type, fee, period, status and an actions column.
        /// </summary>
        private void BuildContractColumns(RenderTreeBuilder columns)
        {
            columns.OpenComponent<PropertyColumn<Contract, int>>(300);
            columns.AddComponentParameter(301, "Property", (Expression<Func<Contract, int>>)(x => x.Id));
            columns.AddComponentParameter(302, "Title", "ID");
            columns.AddComponentParameter(303, "Sortable", true);
            columns.CloseComponent();

            columns.OpenComponent<TemplateColumn<Contract>>(310);
            columns.AddComponentParameter(311, "Title", "고객");
            columns.AddAttribute(312, "CellTemplate", (RenderFragment<CellContext<Contract>>)(context => cell =>
            {
                // A ClientId missing from clientMap leaves the cell blank. That happens, for
                // example, for a client beyond the first 1000 fetched in LoadData.
                if (clientMap.TryGetValue(context.Item.ClientId, out var clientName))
                {
                    cell.AddContent(313, clientName);
                }
            }));
            columns.CloseComponent();

            columns.OpenComponent<PropertyColumn<Contract, string>>(320);
            columns.AddComponentParameter(321, "Property", (Expression<Func<Contract, string>>)(x => x.ContractNumber));
            columns.AddComponentParameter(322, "Title", "계약번호");
            columns.CloseComponent();

            columns.OpenComponent<PropertyColumn<Contract, string>>(330);
            columns.AddComponentParameter(331, "Property", (Expression<Func<Contract, string>>)(x => x.ServiceType));
            columns.AddComponentParameter(332, "Title", "서비스 유형");
            columns.CloseComponent();

            columns.OpenComponent<PropertyColumn<Contract, decimal?>>(340);
            columns.AddComponentParameter(341, "Property", (Expression<Func<Contract, decimal?>>)(x => x.MonthlyFee));
            columns.AddComponentParameter(342, "Title", "월 수수료");
            // Currency format C follows the current culture, while the hero formats its revenue
            // with a fixed ₩ prefix.
            columns.AddComponentParameter(343, "Format", "C");
            columns.CloseComponent();

            columns.OpenComponent<TemplateColumn<Contract>>(350);
            columns.AddComponentParameter(351, "Title", "계약기간");
            columns.AddAttribute(352, "CellTemplate", (RenderFragment<CellContext<Contract>>)(context => cell =>
            {
                // StartDate is always printed. EndDate is appended after a tilde only when it has
                // a value, so open-ended contracts show a single date.
                cell.AddContent(353, context.Item.StartDate.ToString("yyyy-MM-dd"));
                if (context.Item.EndDate.HasValue)
                {
                    cell.OpenElement(354, "span");
                    cell.AddContent(355, "~");
                    cell.AddContent(356, context.Item.EndDate.Value.ToString("yyyy-MM-dd"));
                    cell.CloseElement();
                }
            }));
            columns.CloseComponent();

            columns.OpenComponent<TemplateColumn<Contract>>(360);
            columns.AddComponentParameter(361, "Title", "상태");
            columns.AddAttribute(362, "CellTemplate", (RenderFragment<CellContext<Contract>>)(context => cell =>
            {
                // A contract counts as active with no end date or with an end date on or after
                // today's midnight. An end date of today still shows 활성, and one dated yesterday
                // shows 만료.
                var isActive = !context.Item.EndDate.HasValue || context.Item.EndDate.Value >= DateTime.Today;
                if (isActive)
                {
                    cell.OpenComponent<MudChip<string>>(363);
                    cell.AddComponentParameter(364, "Size", Size.Small);
                    cell.AddComponentParameter(365, "Color", Color.Success);
                    cell.AddComponentParameter(366, "Variant", Variant.Filled);
                    cell.AddAttribute(367, "ChildContent", (RenderFragment)(chip => chip.AddContent(368, "활성")));
                    cell.CloseComponent();
                }
                else
                {
                    cell.OpenComponent<MudChip<string>>(369);
                    cell.AddComponentParameter(370, "Size", Size.Small);
                    cell.AddComponentParameter(371, "Color", Color.Default);
                    cell.AddComponentParameter(372, "Variant", Variant.Outlined);
                    cell.AddAttribute(373, "ChildContent", (RenderFragment)(chip => chip.AddContent(374, "만료")));
                    cell.CloseComponent();
                }
            }));
            columns.CloseComponent();

            columns.OpenComponent<TemplateColumn<Contract>>(380);
            columns.AddComponentParameter(381, "Title", "작업");
            columns.AddComponentParameter(382, "Sortable", false);
            columns.AddAttribute(383, "CellTemplate", (RenderFragment<CellContext<Contract>>)(context => cell =>
            {
                cell.OpenComponent<MudIconButton>(384);
                cell.AddComponentParameter(385, "Icon", Icons.Material.Filled.Delete);
                cell.AddComponentParameter(386, "Color", Color.Error);
                cell.AddComponentParameter(387, "Size", Size.Small);
                // The lambda captures this row's Id. DeleteContract asks for confirmation before
                // calling the API.
                cell.AddComponentParameter(388, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DeleteContract(context.Item.Id)));
                cell.CloseComponent();
            }));
            columns.CloseComponent();
        }

        /// <summary>
        /// Renders the side panel with a title that depends on isEditMode, a reset button in edit
        /// mode, and the form fields inside a MudForm.
        /// </summary>
        private void BuildEditor(RenderTreeBuilder editor)
        {
            editor.OpenComponent<MudPaper>(400);
            editor.AddComponentParameter(401, "Class", "pa-4 admin-surface admin-editor-panel");
            editor.AddComponentParameter(402, "Elevation", 0);
            editor.AddComponentParameter(403, "Style", "border: 1px solid var(--border-color); min-height: 400px;");
            editor.AddAttribute(404, "ChildContent", (RenderFragment)(paper =>
            {
                paper.OpenElement(405, "div");
                paper.AddAttribute(406, "class", "d-flex align-center justify-space-between mb-4");

                paper.OpenComponent<MudText>(407);
                paper.AddComponentParameter(408, "Typo", Typo.h6);
                paper.AddComponentParameter(409, "Class", "font-weight-bold");
                paper.AddAttribute(410, "ChildContent", (RenderFragment)(text => text.AddContent(411, isEditMode ? "계약 상세 정보" : "새 계약 추가")));
                paper.CloseComponent();

                if (isEditMode)
                {
                    paper.OpenComponent<MudButton>(412);
                    paper.AddComponentParameter(413, "Size", Size.Small);
                    paper.AddComponentParameter(414, "Variant", Variant.Outlined);
                    paper.AddComponentParameter(415, "Color", Color.Secondary);
                    // Same handler as the hero's add button: it clears the selection and starts a
                    // fresh form.
                    paper.AddComponentParameter(416, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, PrepareCreate));
                    paper.AddAttribute(417, "ChildContent", (RenderFragment)(button => button.AddContent(418, "새로 작성")));
                    paper.CloseComponent();
                }

                paper.CloseElement();

                paper.OpenComponent<MudForm>(420);
                paper.AddAttribute(421, "ChildContent", (RenderFragment)BuildContractForm);
                // Stores the MudForm instance so SaveContract can call Validate and read IsValid.
                paper.AddComponentReferenceCapture(422, value => form = (MudForm)value);
                paper.CloseComponent();
            }));
            editor.CloseComponent();
        }

        /// <summary>
        /// Each field binds one-way to contractForm and writes back through its ValueChanged
        /// callback. Because the callbacks are created with this as receiver, the page re-renders
        /// after each change.
        /// </summary>
        private void BuildContractForm(RenderTreeBuilder fields)
        {
            fields.OpenComponent<MudSelect<int?>>(500);
            fields.AddComponentParameter(501, "Label", "고객");
            fields.AddComponentParameter(502, "Required", true);
            fields.AddComponentParameter(503, "Variant", Variant.Outlined);
            fields.AddComponentParameter(504, "FullWidth", true);
            fields.AddComponentParameter(505, "Class", "mb-3");
            fields.AddComponentParameter(506, "RequiredError", "고객을 선택하세요.");
            // The client cannot be changed while a contract is selected.
            fields.AddComponentParameter(507, "Disabled", isEditMode);
            fields.AddComponentParameter(508, "Value", contractForm.ClientId);
            fields.AddComponentParameter(509, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => contractForm.ClientId = value));
            fields.AddAttribute(510, "ChildContent", (RenderFragment)(options =>
            {
                foreach (var client in clients)
                {
                    options.OpenComponent<MudSelectItem<int?>>(511);
                    // The cast keeps each option's value type equal to the select's int? type.
                    options.AddComponentParameter(512, "Value", (int?)client.Id);
                    options.AddAttribute(513, "ChildContent", (RenderFragment)(item => item.AddContent(514, GetClientDisplayName(client))));
                    options.CloseComponent();
                }
            }));
            fields.CloseComponent();

            fields.OpenComponent<MudTextField<string>>(520);
            fields.AddComponentParameter(521, "Label", "계약번호");
            fields.AddComponentParameter(522, "Variant", Variant.Outlined);
            fields.AddComponentParameter(523, "FullWidth", true);
            fields.AddComponentParameter(524, "Class", "mb-3");
            fields.AddComponentParameter(525, "Required", true);
            fields.AddComponentParameter(526, "Value", contractForm.ContractNumber);
            fields.AddComponentParameter(527, "ValueChanged", EventCallback.Factory.Create<string>(this, value => contractForm.ContractNumber = value));
            fields.CloseComponent();

            fields.OpenComponent<CommonCodeSelect>(530);
            // The options come from CommonCodeSelect for the group key CONTRACT_SERVICE_TYPE, and
            // the chosen code is stored as a string.
            fields.AddComponentParameter(531, "Group", "CONTRACT_SERVICE_TYPE");
            fields.AddComponentParameter(532, "Label", "서비스 유형");
            fields.AddComponentParameter(533, "Class", "mb-3");
            fields.AddComponentParameter(534, "Required", true);
            fields.AddComponentParameter(535, "Value", contractForm.ServiceType);
            fields.AddComponentParameter(536, "ValueChanged", EventCallback.Factory.Create<string>(this, value => contractForm.ServiceType = value));
            fields.CloseComponent();

            fields.OpenComponent<MudDatePicker>(540);
            fields.AddComponentParameter(541, "Label", "계약 시작일");
            fields.AddComponentParameter(542, "Variant", Variant.Outlined);
            fields.AddComponentParameter(543, "FullWidth", true);
            fields.AddComponentParameter(544, "Class", "mb-3");
            fields.AddComponentParameter(545, "Required", true);
            fields.AddComponentParameter(546, "Date", contractForm.StartDate);
            fields.AddComponentParameter(547, "DateChanged", EventCallback.Factory.Create<DateTime?>(this, value => contractForm.StartDate = value));
            fields.CloseComponent();

            // The monthly fee is not marked Required, so it may be saved as null.
            fields.OpenComponent<MudNumericField<decimal?>>(550);
            fields.AddComponentParameter(551, "Label", "월 수수료");
            fields.AddComponentParameter(552, "Variant", Variant.Outlined);
            fields.AddComponentParameter(553, "FullWidth", true);
            fields.AddComponentParameter(554, "Class", "mb-4");
            fields.AddComponentParameter(555, "Value", contractForm.MonthlyFee);
            fields.AddComponentParameter(556, "ValueChanged", EventCallback.Factory.Create<decimal?>(this, value => contractForm.MonthlyFee = value));
            fields.CloseComponent();

            fields.OpenElement(560, "div");
            fields.AddAttribute(561, "class", "d-flex justify-end gap-2");
            if (isEditMode)
            {
                fields.OpenComponent<MudButton>(562);
                fields.AddComponentParameter(563, "Variant", Variant.Outlined);
                fields.AddComponentParameter(564, "Color", Color.Error);
                // Deletes the selected contract, passing 0 when no selection exists.
                fields.AddComponentParameter(565, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DeleteContract(selectedContract?.Id ?? 0)));
                fields.AddAttribute(566, "ChildContent", (RenderFragment)(button => button.AddContent(567, "삭제")));
                fields.CloseComponent();
            }
            else
            {
                fields.OpenComponent<MudButton>(568);
                fields.AddComponentParameter(569, "Variant", Variant.Filled);
                fields.AddComponentParameter(570, "Color", Color.Primary);
                // Create mode is the only state that offers saving, and SaveContract always calls
                // CreateAsync.
                fields.AddComponentParameter(571, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SaveContract));
                fields.AddComponentParameter(572, "id", "btn-save-contract");
                fields.AddAttribute(573, "ChildContent", (RenderFragment)(button => button.AddContent(574, "저장")));
                fields.CloseComponent();
            }
            fields.CloseElement();
        }

        /// <summary>
        /// Awaits the cascaded authentication state before deciding whether to load data. Every
        /// path assigns contracts, ending the skeleton unless the contract fetch throws.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            if (AuthStateTask != null)
            {
                var authState = await AuthStateTask;
                if (authState.User.Identity?.IsAuthenticated == true)
                {
                    // LoadData runs before PrepareCreate so the default ClientId can be taken from
                    // the freshly loaded clients list.
                    await LoadData();
                    PrepareCreate();
                }
                else
                {
                    // An empty list renders the "no contracts" alert instead of leaving the panel
                    // in its loading state.
                    contracts = new List<Contract>();
                }
            }
            else
            {
                contracts = new List<Contract>();
            }
        }

        /// <summary>
        /// The three calls run one after another, and each result is stored as soon as it returns.
        /// If a call throws, fields set earlier keep their new values, later ones keep their old
        /// values, and the error appears in a snackbar.
        /// </summary>
        private async Task LoadData()
        {
            try
            {
                // Load Contracts
                contracts = await ContractClient.GetAllAsync();

                // Load Clients for dropdown
                var clientResult = await ClientClient.GetPagedAsync(1, 1000);
                // Requests page 1 with a page size of 1000, so at most that many clients reach the
                // dropdown and the name map.
                clients = clientResult.Items.ToList();
                // ToDictionary throws on a duplicate Id. That exception is caught below and shown
                // as a load failure.
                clientMap = clients.ToDictionary(c => c.Id, GetClientDisplayName);

                // MRR
                mrr = await ContractClient.GetMonthlyRecurringRevenueAsync();
            }
            catch (Exception ex)
            {
                Snackbar.Add("데이터 로드 실패: " + ex.Message, Severity.Error);
            }
        }

        /// <summary>
        /// Clears the selection, leaves edit mode, and builds a fresh form with today's date and
        /// the first loaded client's Id. The Id is null when no clients are loaded.
        /// </summary>
        private void PrepareCreate()
        {
            selectedContract = null;
            isEditMode = false;
            contractForm = new ContractForm
            {
                StartDate = DateTime.Today,
                ClientId = clients.FirstOrDefault()?.Id
            };
        }

        /// <summary>
        /// A null selection is ignored, so the editor keeps whatever it showed before.
        /// </summary>
        private void OnRowSelected(Contract? contract)
        {
            if (contract == null) return;

            selectedContract = contract;
            isEditMode = true;

            // Builds a new ContractForm instead of binding the entity itself, so field edits never
            // change the grid's Contract object.
            contractForm = new ContractForm
            {
                ClientId = contract.ClientId,
                ContractNumber = contract.ContractNumber,
                ServiceType = contract.ServiceType,
                StartDate = contract.StartDate,
                MonthlyFee = contract.MonthlyFee
            };
        }

        /// <summary>
        /// Creates a contract from the form. Validation runs only when the MudForm reference
        /// exists, and an invalid form shows a warning and stops.
        /// </summary>
        private async Task SaveContract()
        {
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
                // Returns silently if no client is chosen, so CreateAsync never receives a null
                // ClientId.
                if (contractForm.ClientId == null)
                {
                    return;
                }

                // If StartDate is empty, DateTime.Now is sent, which includes the time of day.
                // PrepareCreate's default is DateTime.Today instead.
                var id = await ContractClient.CreateAsync(
                    contractForm.ClientId.Value,
                    contractForm.ContractNumber,
                    contractForm.ServiceType,
                    contractForm.StartDate ?? DateTime.Now,
                    contractForm.MonthlyFee);

                // Only a positive returned id counts as success. Any other value ends without a
                // message and without reloading.
                if (id > 0)
                {
                    Snackbar.Add("계약이 추가되었습니다.", Severity.Success);
                    // The form is reset before reloading. PrepareCreate therefore picks its
                    // default client from the clients list loaded before this save.
                    PrepareCreate();
                    await LoadData();
                }
            }
            catch (Exception ex)
            {
                Snackbar.Add("저장 실패: " + ex.Message, Severity.Error);
            }
        }

        /// <summary>
        /// Shows a confirmation dialog, then deletes by id, resets the editor if that contract was
        /// selected, and reloads everything.
        /// </summary>
        private async Task DeleteContract(int id)
        {
            var parameters = new DialogParameters
            {
                { "Title", "삭제 확인" },
                { "Message", "이 계약을 삭제하시겠습니까?" }
            };

            // The dialog's own title argument is empty, and the visible title and message go to
            // ConfirmDialog as parameters.
            var dialog = await DialogService.ShowAsync<ConfirmDialog>("", parameters);
            var result = await dialog.Result;

            // Proceeds only when the result exists and Canceled is exactly false. A null result or
            // a cancel both return without deleting.
            if (result?.Canceled != false) return;

            try
            {
                await ContractClient.DeleteAsync(id);
                Snackbar.Add("계약이 삭제되었습니다.", Severity.Success);
                // Resetting comes before LoadData so the editor no longer shows a contract that
                // has just been removed.
                if (selectedContract?.Id == id) PrepareCreate();
                await LoadData();
            }
            catch (Exception ex)
            {
                Snackbar.Add("삭제 실패: " + ex.Message, Severity.Error);
            }
        }

        /// <summary>
        /// Uses CompanyName, then Name, then an Id label, skipping values that are null or
        /// whitespace. For example, CompanyName " " with Name "" and Id 7 gives "Client #7".
        /// </summary>
        private static string GetClientDisplayName(Client client) =>
            string.IsNullOrWhiteSpace(client.CompanyName)
                ? string.IsNullOrWhiteSpace(client.Name) ? $"Client #{client.Id}" : client.Name
                : client.CompanyName;
    }
}
