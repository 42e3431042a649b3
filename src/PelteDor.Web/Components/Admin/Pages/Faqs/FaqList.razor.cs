/*
 * Admin page logic for FAQ entries: on start it loads every FAQ only when the cascaded auth state
 * holds an authenticated user, otherwise it shows an empty list. The visible list is filtered by a
 * case-insensitive search over question and answer and sorted by SortOrder. Moving an entry swaps
 * its SortOrder with its neighbour, saves both through FaqClient and reloads. Failures appear as
 * snackbar messages.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using MudBlazor;
using PelteDor.Domain.Entities;

namespace PelteDor.Web.Components.Admin.Pages.Faqs;

public partial class FaqList
{
[CascadingParameter] private Task<AuthenticationState>? AuthStateTask { get; set; }

private List<Faq>? faqs;
private string searchQuery = "";

private RenderFragment FaqListSkeleton => builder =>
{
builder.OpenComponent<Admin.Shared.AdminSkeletonRows>(0);
builder.AddAttribute(1, "Rows", 5);
builder.AddAttribute(2, "Columns", 4);
builder.CloseComponent();
};

/// <summary>
/// An empty query matches every entry, a null Answer never matches, and a null list yields an empty
/// sequence.
/// </summary>
private IEnumerable<Faq> FilteredFaqs =>
faqs?.Where(f =>
string.IsNullOrEmpty(searchQuery) ||
f.Question.Contains(searchQuery, StringComparison.OrdinalIgnoreCase) ||
(f.Answer?.Contains(searchQuery, StringComparison.OrdinalIgnoreCase) ?? false)
).OrderBy(f => f.SortOrder) ?? Enumerable.Empty<Faq>();

protected override async Task OnInitializedAsync()
{
if (AuthStateTask is not null)
{
var state = await AuthStateTask;
if (state.User.Identity?.IsAuthenticated ?? false)
await LoadAsync();
else
faqs = [];
}
else
faqs = [];
}

private async Task LoadAsync()
{
try
{
var list = await FaqClient.GetAllAsync();
faqs = list.OrderBy(f => f.SortOrder).ToList();
}
catch (Exception ex) { Snackbar.Add($"오류: {ex.Message}", Severity.Error); faqs = []; }
}

private async Task MoveUpAsync(Faq item)
{
if (faqs is null) return;
var ordered = faqs.OrderBy(f => f.SortOrder).ToList();
// Index 0 (already first) or -1 (not in the list) ends the move.
var idx = ordered.IndexOf(item);
if (idx <= 0) return;
var prev = ordered[idx - 1];
var tmp = item.SortOrder; item.SortOrder = prev.SortOrder; prev.SortOrder = tmp;
// With equal orders such as 5 and 5 the swap changes nothing, so prev becomes 6 and item sorts
// first.
if (item.SortOrder == prev.SortOrder) prev.SortOrder = item.SortOrder + 1;
try
{
// The two saves are separate, so if the second throws, the first stays stored and no reload
// happens.
await FaqClient.UpdateAsync(item.Id, item);
await FaqClient.UpdateAsync(prev.Id, prev);
Snackbar.Add("순서가 상향되었습니다.", Severity.Success);
await LoadAsync();
}
catch (Exception ex) { Snackbar.Add($"순서 조정 실패: {ex.Message}", Severity.Error); }
}

private async Task MoveDownAsync(Faq item)
{
if (faqs is null) return;
var ordered = faqs.OrderBy(f => f.SortOrder).ToList();
var idx = ordered.IndexOf(item);
if (idx < 0 || idx >= ordered.Count - 1) return;
var next = ordered[idx + 1];
var tmp = item.SortOrder; item.SortOrder = next.SortOrder; next.SortOrder = tmp;
// Ties are broken as when moving up, so that item sorts after next: equal orders 5 and 5 become item 6, next 5.
if (item.SortOrder == next.SortOrder) item.SortOrder = next.SortOrder + 1;
try
{
await FaqClient.UpdateAsync(item.Id, item);
await FaqClient.UpdateAsync(next.Id, next);
Snackbar.Add("순서가 하향되었습니다.", Severity.Success);
await LoadAsync();
}
catch (Exception ex) { Snackbar.Add($"순서 조정 실패: {ex.Message}", Severity.Error); }
}

private async Task DeleteAsync(Faq item)
{
var confirmed = await DialogService.ShowMessageBox("FAQ 삭제", $"'{item.Question}' 항목을 삭제하시겠습니까?", yesText: "삭제", cancelText: "취소");
// Only an explicit true continues.
if (confirmed != true) return;
try
{
if (await FaqClient.DeleteAsync(item.Id)) { Snackbar.Add("FAQ가 삭제되었습니다.", Severity.Success); await LoadAsync(); }
else Snackbar.Add("삭제 실패", Severity.Error);
}
catch (Exception ex) { Snackbar.Add($"오류: {ex.Message}", Severity.Error); }
}
}
