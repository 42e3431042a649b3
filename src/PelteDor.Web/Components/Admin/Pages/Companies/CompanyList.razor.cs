/*
 * Shows the admin list of client companies as a paged grid, built by hand with RenderTreeBuilder
 * rather than Razor markup. On first initialization LoadData fetches one page from the API client,
 * rebuilds the companies list and the totals, and reports any failure through the snackbar.
 * BuildRenderTree lays out a header, a summary line, the grid and a pager, all read from the
 * shared fields companies, isLoading, currentPage, totalPages and totalCompanies. The pager
 * buttons move currentPage by one and reload, so these fields are the only link between fetching
 * and rendering.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Authorization;
using MudBlazor;
using PelteDor.Web.Components.Admin.Services;

namespace PelteDor.Web.Components.Admin.Pages.Companies;

/// <summary>
/// Only authenticated users reach the page, and the attribute class declared at the bottom runs it
/// interactively in WebAssembly.
/// </summary>
[Authorize]
[Route("/admin/companies")]
[ClientRenderMode]
public class CompanyList : ComponentBase
{
    [Inject]
    private ISnackbar Snackbar { get; set; } = default!;

    [Inject]
    private IApiClient ApiClient { get; set; } = default!;

    /// <summary>
    /// Holds the rows of the current page only; LoadData replaces it with a new list instead of
    /// appending.
    /// </summary>
    private List<CompanyDto> companies = new();
    /// <summary>
    /// Starts true so the grid shows its loading state before the first fetch completes; while true
    /// it also disables both pager buttons.
    /// </summary>
    private bool isLoading = true;
    private int currentPage = 1;
    /// <summary>
    /// Derived from totalCompanies in LoadData and stays 1 until a response is read.
    /// </summary>
    private int totalPages = 1;
    private int totalCompanies = 0;
    /// <summary>
    /// Sent as pageSize in every request and also used to compute totalPages, so both agree with
    /// the server's paging only if the server honours it.
    /// </summary>
    private const int PageSize = 20;

    /// <summary>
    /// Each section sits in its own region, so the helper methods can number their frames from 0
    /// without clashing with each other's sequence numbers.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageTitle>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddContent(0, "고객사 관리")));
        builder.CloseComponent();

        builder.OpenRegion(2);
        BuildHeader(builder);
        builder.CloseRegion();

        builder.OpenRegion(3);
        BuildSummary(builder);
        builder.CloseRegion();

        builder.OpenRegion(4);
        BuildGrid(builder);
        builder.CloseRegion();

        builder.OpenRegion(5);
        BuildPager(builder);
        builder.CloseRegion();
    }

    /// <summary>
    /// Static because it shows only fixed text and a link and reads none of the paging state.
    /// </summary>
    private static void BuildHeader(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "section");
        builder.AddAttribute(1, "class", "admin-page-hero");
        builder.OpenElement(2, "div");
        AddText(builder, 3, Typo.button, "admin-eyebrow", "Settings");
        AddText(builder, 4, Typo.h4, "admin-page-title", "고객사 관리");
        AddText(builder, 5, Typo.body2, "admin-page-subtitle", "등록된 고객사를 관리하고 새로운 고객사를 추가합니다.");
        builder.CloseElement();
        builder.OpenComponent<MudButton>(6);
        builder.AddComponentParameter(7, "Variant", Variant.Filled);
        builder.AddComponentParameter(8, "Color", Color.Primary);
        builder.AddComponentParameter(9, "StartIcon", Icons.Material.Filled.Add);
        // The link is absolute and carries the /peltedor prefix, unlike this component's own
        // route.
        builder.AddComponentParameter(10, "Href", "/peltedor/admin/companies/create");
        builder.AddAttribute(11, "ChildContent", (RenderFragment)(content => content.AddContent(0, "새 고객사 등록")));
        builder.CloseComponent();
        builder.CloseElement();
    }

    /// <summary>
    /// Reads totalCompanies, currentPage and totalPages on every render, so it reflects the latest
    /// LoadData result.
    /// </summary>
    private void BuildSummary(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudPaper>(0);
        builder.AddComponentParameter(1, "Class", "admin-surface mb-4 mt-4");
        builder.AddComponentParameter(2, "Elevation", 0);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(paper =>
        {
            paper.OpenComponent<MudStack>(0);
            paper.AddComponentParameter(1, "Row", true);
            paper.AddComponentParameter(2, "AlignItems", AlignItems.Center);
            paper.AddComponentParameter(3, "Justify", Justify.SpaceBetween);
            paper.AddAttribute(4, "ChildContent", (RenderFragment)(stack =>
            {
                AddText(stack, 0, Typo.subtitle1, null, $"전체 고객사 {totalCompanies}개");
                AddText(stack, 1, Typo.body2, null, $"페이지 {currentPage} / {totalPages}");
            }));
            paper.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// The grid gets the ready list and no server data callback, so every page change must go
    /// through LoadData.
    /// </summary>
    private void BuildGrid(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudDataGrid<CompanyDto>>(0);
        builder.AddComponentParameter(1, "Items", companies);
        builder.AddComponentParameter(2, "Hover", true);
        builder.AddComponentParameter(3, "Responsive", "true");
        builder.AddComponentParameter(4, "Loading", isLoading);
        builder.AddComponentParameter(5, "Class", "admin-grid");
        builder.AddComponentParameter(6, "Columns", (RenderFragment)BuildColumns);
        builder.CloseComponent();
    }

    /// <summary>
    /// The five string columns share AddTextColumn; IsActive, CreatedAt and the edit link need
    /// their own column types or a template.
    /// </summary>
    private static void BuildColumns(RenderTreeBuilder builder)
    {
        AddTextColumn(builder, 0, x => x.CompanyCode, "회사코드");
        AddTextColumn(builder, 1, x => x.CompanyName, "회사명");
        AddTextColumn(builder, 2, x => x.ContactPerson, "담당자");
        AddTextColumn(builder, 3, x => x.Phone, "전화");
        AddTextColumn(builder, 4, x => x.Email, "이메일");

        builder.OpenComponent<PropertyColumn<CompanyDto, bool>>(5);
        builder.AddComponentParameter(6, "Property", (Expression<Func<CompanyDto, bool>>)(x => x.IsActive));
        builder.AddComponentParameter(7, "Title", "활성");
        // IsActive is shown as a disabled checkbox, so the value can't be toggled from the list.
        builder.AddComponentParameter(8, "CellTemplate", (RenderFragment<CellContext<CompanyDto>>)(cell => content =>
        {
            content.OpenComponent<MudCheckBox<bool>>(0);
            content.AddComponentParameter(1, "Value", cell.Item.IsActive);
            content.AddComponentParameter(2, "Disabled", true);
            content.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<PropertyColumn<CompanyDto, DateTime>>(9);
        builder.AddComponentParameter(10, "Property", (Expression<Func<CompanyDto, DateTime>>)(x => x.CreatedAt));
        builder.AddComponentParameter(11, "Title", "등록일");
        // Only the date part of CreatedAt is displayed; the time of day is dropped.
        builder.AddComponentParameter(12, "Format", "yyyy-MM-dd");
        builder.CloseComponent();

        builder.OpenComponent<TemplateColumn<CompanyDto>>(13);
        builder.AddComponentParameter(14, "CellTemplate", (RenderFragment<CellContext<CompanyDto>>)(cell => content =>
        {
            content.OpenComponent<MudButton>(0);
            content.AddComponentParameter(1, "Variant", Variant.Outlined);
            content.AddComponentParameter(2, "Size", Size.Small);
            content.AddComponentParameter(3, "Color", Color.Primary);
            // Each row's edit link is built from its Id with the same /peltedor prefix as the
            // create link.
            content.AddComponentParameter(4, "Href", $"/peltedor/admin/companies/{cell.Item.Id}/edit");
            content.AddAttribute(5, "ChildContent", (RenderFragment)(label => label.AddContent(0, "수정")));
            content.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void BuildPager(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudStack>(0);
        builder.AddComponentParameter(1, "Row", true);
        builder.AddComponentParameter(2, "Justify", Justify.Center);
        builder.AddComponentParameter(3, "Class", "mt-4");
        builder.AddComponentParameter(4, "Spacing", 2);
        builder.AddAttribute(5, "ChildContent", (RenderFragment)(stack =>
        {
            // Both buttons are disabled while a load runs, so a click can't start another fetch
            // until the current one ends. Previous is off on page 1; Next is off once currentPage
            // reaches totalPages, which also covers totalPages 0 when there are no companies.
            AddPagerButton(stack, 0, "이전", currentPage <= 1 || isLoading, PreviousPage);
            AddPagerButton(stack, 1, "다음", currentPage >= totalPages || isLoading, NextPage);
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Creating the callback with this as receiver makes the component re-render after onClick's
    /// task runs, so the new page and loading flag appear without a call to StateHasChanged.
    /// </summary>
    private void AddPagerButton(RenderTreeBuilder builder, int sequence, string text, bool disabled, Func<Task> onClick)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<MudButton>(0);
        builder.AddComponentParameter(1, "Variant", Variant.Outlined);
        builder.AddComponentParameter(2, "Disabled", disabled);
        builder.AddComponentParameter(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, onClick));
        builder.AddAttribute(4, "ChildContent", (RenderFragment)(label => label.AddContent(0, text)));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// The Class parameter is added only when cssClass is given, so null leaves MudText's default
    /// class in place.
    /// </summary>
    private static void AddText(RenderTreeBuilder builder, int sequence, Typo typo, string? cssClass, string text)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<MudText>(0);
        builder.AddComponentParameter(1, "Typo", typo);
        if (cssClass is not null)
        {
            builder.AddComponentParameter(2, "Class", cssClass);
        }
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(content => content.AddContent(0, text)));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    private static void AddTextColumn(RenderTreeBuilder builder, int sequence, Expression<Func<CompanyDto, string>> property, string title)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<PropertyColumn<CompanyDto, string>>(0);
        builder.AddComponentParameter(1, "Property", property);
        builder.AddComponentParameter(2, "Title", title);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// The await lets the first render go out with the grid in its loading state before the data
    /// arrives.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        await LoadData();
    }

    private async Task LoadData()
    {
        try
        {
            isLoading = true;
            // Requests currentPage with PageSize as query parameters; the result is read as
            // dynamic and used only if it is dictionary-shaped.
            var response = await ApiClient.GetAsync<dynamic>($"company?page={currentPage}&pageSize={PageSize}");

            // Any other shape leaves companies and the totals as they were.
            if (response is IDictionary<string, object> data)
            {
                // Casting through dynamic applies a runtime numeric conversion, so a boxed number
                // of another integer type still becomes an int; a missing key throws and lands in
                // the catch.
                totalCompanies = (int)(dynamic)data["total"];
                // Ceiling division: 45 companies give (45 + 19) / 20 = 3 pages, 40 give 59 / 20 =
                // 2, and 0 give 0.
                totalPages = (totalCompanies + PageSize - 1) / PageSize;

                if (data["data"] is System.Collections.IEnumerable items)
                {
                    // A fresh list per load, so rows from the previous page never carry over.
                    companies = new List<CompanyDto>();
                    foreach (var item in items)
                    {
                        // Items that aren't dictionaries are skipped without any message.
                        if (item is IDictionary<string, object> dict)
                        {
                            // createdAt goes through ToString and DateTime.Parse, so its text is
                            // read using the current culture.
                            companies.Add(new CompanyDto
                            {
                                Id = (int)(dynamic)dict["id"],
                                CompanyCode = (string)dict["companyCode"],
                                CompanyName = (string)dict["companyName"],
                                ContactPerson = (string)dict["contactPerson"],
                                Phone = (string)dict["phone"],
                                Email = (string)dict["email"],
                                IsActive = (bool)(dynamic)dict["isActive"],
                                CreatedAt = DateTime.Parse(dict["createdAt"].ToString()!)
                            });
                        }
                    }
                }
            }
        }
        catch (Exception ex)
        {
            // Any exception from the request, a missing key or a failed cast ends the load and is
            // shown as an error message instead of being rethrown.
            Snackbar.Add($"고객사 로드 실패: {ex.Message}", Severity.Error);
        }
        finally
        {
            // Runs on success and failure alike, so the grid and pager buttons never stay in the
            // loading state.
            isLoading = false;
        }
    }

    private async Task NextPage()
    {
        // Relies on the Next button being disabled at the last page to keep currentPage within
        // totalPages.
        currentPage++;
        await LoadData();
    }

    private async Task PreviousPage()
    {
        // Math.Max keeps currentPage at 1 or above even if this runs on the first page.
        currentPage = Math.Max(1, currentPage - 1);
        await LoadData();
    }

    /// <summary>
    /// Filled only in LoadData, from response dictionaries keyed by the camel-case names read
    /// there.
    /// </summary>
    private class CompanyDto
    {
        public int Id { get; set; }
        public string CompanyCode { get; set; } = "";
        public string CompanyName { get; set; } = "";
        public string ContactPerson { get; set; }
        public string Phone { get; set; }
        public string Email { get; set; }
        public bool IsActive { get; set; }
        public DateTime CreatedAt { get; set; }
    }

    /// <summary>
    /// Supplies the mode behind [ClientRenderMode] on the component: interactive WebAssembly with
    /// prerendering turned off by the false argument.
    /// </summary>
    private sealed class ClientRenderModeAttribute : RenderModeAttribute
    {
        public override IComponentRenderMode Mode => new InteractiveWebAssemblyRenderMode(false);
    }
}
