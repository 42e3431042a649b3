/*
 * Works out a telemetry context for the current admin page from its URL and sends it to browser
 * script after the first render. GetRoute reduces the navigation URI to a path with one leading
 * slash and no query or fragment. ResolveContext maps known paths exactly to fixed tuples and
 * hands every other path to ResolveDynamicContext, which matches record-page prefixes and pulls an
 * id from the path. Any non-blank parameter overrides the matching resolved field, and any
 * exception along the way is swallowed.
 */
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace PelteDor.Web.Components.Admin.Shared;

/// <summary>
/// Renders nothing, and once after the first render sends the screen, feature, action, step,
/// entity, record id and data key to the browser's peltedorAdminSession.setContext.
/// </summary>
public class AdminTelemetryContext : ComponentBase
{
    [Inject] private NavigationManager Navigation { get; set; } = default!;
    [Inject] private IJSRuntime Js { get; set; } = default!;

    /// <summary>
    /// Each parameter is an override: an empty or whitespace value means the field resolved from
    /// the route is sent instead.
    /// </summary>
    [Parameter] public string Screen { get; set; } = "";
    [Parameter] public string Feature { get; set; } = "";
    [Parameter] public string Action { get; set; } = "";
    [Parameter] public string Step { get; set; } = "";
    [Parameter] public string Entity { get; set; } = "";
    [Parameter] public string EntityId { get; set; } = "";
    [Parameter] public string DataKey { get; set; } = "";

    /// <summary>
    /// The render tree is left empty because the component exists only for its after-render call.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // Context is sent only on the first render, so later parameter changes on the same
        // instance are never pushed.
        if (!firstRender)
            return;

        try
        {
            var route = GetRoute();
            var resolved = ResolveContext(route);

            // The seven arguments go in the fixed order Screen, Feature, Action, Step, Entity,
            // EntityId, DataKey, and each one takes the parameter when it holds text and the
            // resolved value otherwise.
            await Js.InvokeVoidAsync(
                "peltedorAdminSession.setContext",
                string.IsNullOrWhiteSpace(Screen) ? resolved.Screen : Screen,
                string.IsNullOrWhiteSpace(Feature) ? resolved.Feature : Feature,
                string.IsNullOrWhiteSpace(Action) ? resolved.Action : Action,
                string.IsNullOrWhiteSpace(Step) ? resolved.Step : Step,
                string.IsNullOrWhiteSpace(Entity) ? resolved.Entity : Entity,
                string.IsNullOrWhiteSpace(EntityId) ? resolved.EntityId : EntityId,
                string.IsNullOrWhiteSpace(DataKey) ? resolved.DataKey : DataKey);
        }
        catch
        {
            // Telemetry context bootstrap should never break the admin UI.
        }
    }

    private string GetRoute()
    {
        // The query string and fragment are cut off, so "/admin/blog?page=2" still meets the exact
        // match for "/admin/blog".
        var relativePath = Navigation.ToBaseRelativePath(Navigation.Uri).Split('?', '#')[0];
        // An empty relative path (the base URI itself) yields "/", and otherwise exactly one
        // leading slash is ensured, so "admin/faqs" becomes "/admin/faqs".
        if (!string.IsNullOrWhiteSpace(relativePath))
            return "/" + relativePath.TrimStart('/');
        return "/";
    }

    private static (string Screen, string Feature, string Action, string Step, string Entity, string EntityId, string DataKey) ResolveContext(string route)
    {
        // Lowercasing makes the match case-insensitive, but it stays exact, so "/admin/blog/" with
        // a trailing slash misses this table and falls through to the dynamic resolver.
        return route.ToLowerInvariant() switch
        {
            "/" => ("admin/index", "shell", "load", "index", "admin", "", "index"),
            "/admin/login" => ("admin/login", "auth", "render", "login page", "auth", "", "login"),
            "/admin/dashboard" => ("admin/dashboard", "dashboard", "load", "summary", "dashboard", "", "summary"),
            "/admin/common-codes" => ("admin/common-codes", "common-code", "load", "group list", "common_code", "", "group"),
            "/admin/blog" => ("admin/blog", "content", "load", "list", "blog", "", "list"),
            "/admin/blog/create" => ("admin/blog/create", "content", "create", "form", "blog", "", "create"),
            "/admin/blog/0/edit" => ("admin/blog/edit", "content", "edit", "form", "blog", "0", "edit"),
            "/admin/inquiries" => ("admin/inquiries", "customer-request", "load", "list", "inquiry", "", "list"),
            "/admin/inquiries/create" => ("admin/inquiries/create", "customer-request", "create", "form", "inquiry", "", "create"),
            "/admin/settings" => ("admin/settings", "system", "load", "settings", "site_setting", "", "settings"),
            "/admin/announcements" => ("admin/announcements", "content", "load", "list", "announcement", "", "list"),
            "/admin/announcements/create" => ("admin/announcements/create", "content", "create", "form", "announcement", "", "create"),
            "/admin/companies" => ("admin/companies", "company", "load", "list", "company", "", "list"),
            "/admin/faqs" => ("admin/faqs", "faq", "load", "list", "faq", "", "list"),
            "/admin/tax-profiles" => ("admin/tax-profiles", "tax-profile", "load", "list", "tax_profile", "", "list"),
            "/admin/tax-filing-schedules" => ("admin/tax-filing-schedules", "schedule", "load", "list", "tax_filing_schedule", "", "list"),
            "/admin/contracts" => ("admin/contracts", "crm", "load", "list", "contract", "", "list"),
            "/admin/consulting-activities" => ("admin/consulting-activities", "crm", "load", "list", "consulting_activity", "", "list"),
            "/admin/revenue-trackings" => ("admin/revenue-trackings", "crm", "load", "list", "revenue_tracking", "", "list"),
            "/admin/clients" => ("admin/clients", "customer", "load", "list", "client", "", "list"),
            "/admin/tax-filings" => ("admin/tax-filings", "tax-filing", "load", "list", "tax_filing", "", "list"),
            "/admin/season-simulator" => ("admin/season-simulator", "schedule", "load", "simulator", "season", "", "simulator"),
            _ => ResolveDynamicContext(route)
        };
    }

    private static (string Screen, string Feature, string Action, string Step, string Entity, string EntityId, string DataKey) ResolveDynamicContext(string route)
    {
        // A trailing slash is dropped, so "/admin/faqs/7/" becomes "/admin/faqs/7"; a bare list
        // path such as "/admin/faqs/" becomes "/admin/faqs", no longer starts with any rule
        // prefix, and gets the generic result.
        var normalized = route.ToLowerInvariant().TrimEnd('/');
        // Each tuple holds the prefix, screen, feature, action, step, entity and data key, and the
        // id is filled in from the path; rules are tried in order and the first matching prefix
        // wins.
        var rules = new[]
        {
            ("/admin/blog/", "admin/blog/edit", "content", "edit", "form", "blog", "edit"),
            ("/admin/announcements/", "admin/announcements/edit", "content", "edit", "form", "announcement", "edit"),
            ("/admin/inquiries/", "admin/inquiries/edit", "customer-request", "edit", "form", "inquiry", "edit"),
            ("/admin/clients/", "admin/clients/detail", "customer", "view", "detail", "client", "detail"),
            ("/admin/companies/", "admin/companies/edit", "company", "edit", "form", "company", "edit"),
            ("/admin/faqs/", "admin/faqs/edit", "faq", "edit", "form", "faq", "edit"),
            ("/admin/tax-profiles/", "admin/tax-profiles/edit", "tax-profile", "edit", "form", "tax_profile", "edit"),
            ("/admin/tax-filing-schedules/", "admin/tax-filing-schedules/edit", "schedule", "edit", "form", "tax_filing_schedule", "edit")
        };

        foreach (var rule in rules)
        {
            if (normalized.StartsWith(rule.Item1, StringComparison.OrdinalIgnoreCase))
            {
                // Example: "/admin/clients/42/history" leaves the remainder "42/history", and the
                // leading digits give the id "42".
                var remainder = normalized[rule.Item1.Length..].Trim('/');
                var id = ExtractLeadingId(remainder);
                // Without leading digits the first path segment is used, so
                // "/admin/companies/abc/edit" gives the id "abc", and an empty remainder gives "".
                if (string.IsNullOrWhiteSpace(id))
                    id = remainder.Split('/', StringSplitOptions.RemoveEmptyEntries).FirstOrDefault() ?? "";
                return (rule.Item2, rule.Item3, rule.Item4, rule.Item5, rule.Item6, id, rule.Item7);
            }
        }

        // An unmatched route uses its slash-trimmed path, in its original case, as both the screen
        // and the data key, so "/admin/reports" gives "admin/reports" with the generic
        // admin/load/view values.
        return (route.Trim('/'), "admin", "load", "view", "admin", "", route.Trim('/'));
    }

    /// <summary>
    /// Returns the run of digits at the start of the value or an empty string, so "15-draft" gives
    /// "15" and "draft" gives "".
    /// </summary>
    private static string ExtractLeadingId(string value)
    {
        var match = Regex.Match(value, @"^\d+");
        return match.Success ? match.Value : "";
    }
}
