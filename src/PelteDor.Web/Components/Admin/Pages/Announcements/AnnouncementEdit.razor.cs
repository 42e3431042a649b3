/*
 * Admin page that creates a new announcement or edits an existing one, depending on whether Id is
 * set. On start it loads the existing record and copies its fields and local-time dates into the
 * form state; if the record is missing or loading fails, it returns to the list. SaveAsync
 * validates the form, turns the picked dates into UTC whole-day bounds, then updates or creates
 * through the browser client and reports the result in a snackbar.
 */
using Microsoft.AspNetCore.Components;
using MudBlazor;
using PelteDor.Application.DTOs;
using PelteDor.Web.Components.Admin.Services;

namespace PelteDor.Web.Components.Admin.Pages.Announcements;

public partial class AnnouncementEdit : ComponentBase
{
    [Parameter] public int? Id { get; set; }

    [Inject] private ISnackbar Snackbar { get; set; } = default!;
    [Inject] private NavigationManager Navigation { get; set; } = default!;
    [Inject] private IAnnouncementBrowserClient AnnouncementClient { get; set; } = default!;

    /// <summary>
    /// Starts as an empty DTO, so create mode binds to blank fields; edit mode replaces it once
    /// loading succeeds.
    /// </summary>
    private AnnouncementDto model = new();
    private MudForm form = null!;
    private bool isSaving;

    /// <summary>
    /// Kept apart from the model because the pickers work in local time, while the model holds UTC.
    /// </summary>
    private DateTime? startsAtDate;
    private DateTime? endsAtDate;

    protected override async Task OnInitializedAsync()
    {
        if (Id.HasValue)
        {
            try
            {
                var entity = await AnnouncementClient.GetByIdAsync(Id.Value);
                if (entity == null)
                {
                    Navigation.NavigateTo("/peltedor/admin/announcements");
                    return;
                }

                model = new AnnouncementDto
                {
                    Id          = entity.Id,
                    Title       = entity.Title,
                    Content     = entity.Content,
                    DisplayType = entity.DisplayType,
                    IsActive    = entity.IsActive,
                    SortOrder   = entity.SortOrder
                };
                // Stored times are shown in local time; a null bound stays null.
                startsAtDate = entity.StartsAt?.ToLocalTime();
                endsAtDate   = entity.EndsAt?.ToLocalTime();
            }
            catch
            {
                // Any load error sends the user back to the list instead of showing an empty edit
                // form.
                Navigation.NavigateTo("/peltedor/admin/announcements");
            }
        }
    }

    private async Task SaveAsync()
    {
        if (form == null)
            return;

        await form.Validate();

        if (!form.IsValid)
            return;

        // The finally block resets this flag, whether the save returns early or throws.
        isSaving = true;
        try
        {
            // The start is truncated to local midnight of the picked day, so a picked 14:30
            // becomes 00:00 local before the UTC conversion.
            model.StartsAt = startsAtDate.HasValue
                ? DateTime.SpecifyKind(startsAtDate.Value.Date, DateTimeKind.Local).ToUniversalTime()
                : null;
            // The end moves to 23:59:59 local on the picked day, so the whole last day counts.
            model.EndsAt = endsAtDate.HasValue
                ? DateTime.SpecifyKind(endsAtDate.Value.Date.AddDays(1).AddSeconds(-1), DateTimeKind.Local).ToUniversalTime()
                : null;

            if (Id.HasValue)
            {
                var entity = await AnnouncementClient.UpdateAsync(Id.Value, model);
                if (entity != null)
                    Snackbar.Add("공지사항이 저장되었습니다.", Severity.Success);
                else
                {
                    Snackbar.Add("저장 실패", Severity.Error);
                    return;
                }
            }
            else
            {
                var entity = await AnnouncementClient.CreateAsync(model);
                if (entity != null)
                    Snackbar.Add("공지사항이 저장되었습니다.", Severity.Success);
                else
                {
                    Snackbar.Add("저장 실패", Severity.Error);
                    return;
                }
            }

            // Only a saved announcement leaves the page; on a null result the user stays on the
            // form to retry.
            Navigation.NavigateTo("/peltedor/admin/announcements");
        }
        catch (Exception ex)
        {
            // Client exceptions show their message, and the user stays on the form.
            Snackbar.Add($"저장 실패: {ex.Message}", Severity.Error);
        }
        finally
        {
            isSaving = false;
        }
    }
}
