/*
 * Backs an admin page that shows one client and that client's consultations, both fetched by
 * ClientId. The consultations are read as activity records and mapped into Consultation entities.
 * An inline form creates new consultations, and rows can be deleted. Each successful create or
 * delete reloads the client and its list and shows a snackbar, while errors are shown as error
 * snackbars.
 */
using Microsoft.AspNetCore.Components;
using MudBlazor;
using PelteDor.Domain.Entities;
using PelteDor.Web.Components.Admin.Services;
using PelteDor.Web.Components.Admin.Services.AdminClients;

namespace PelteDor.Web.Components.Admin.Pages.Clients;

public partial class ClientDetail
{
    private Client? client;
    private List<Consultation> consultations = new();

    // 인라인 상담 추가 폼
    private bool showAddForm = false;
    private DateTime? newDate = DateTime.Today;
    private string newServiceType = "";
    private string newSummary = "";
    private string newResult = "";
    private decimal? newFee = null;
    private static readonly string[] results = new[] { "", "상담완료", "추가자료 요청", "견적발송", "계약전환", "보류" };

    [Inject] private ISnackbar Snackbar { get; set; } = default!;

    protected override async Task OnInitializedAsync()
    {
        await LoadAll();
    }

    private async Task LoadAll()
    {
        client = await ClientClient.GetByIdAsync(ClientId);
        var activities = await ConsultingClient.GetByClientIdAsync(ClientId);
        // Activity records carry no result or fee, so those fields are always null here. Activity
        // date, type and description map to consultation date, service type and summary.
        consultations = activities.Select(c => new Consultation
        {
            Id = c.Id,
            ClientId = c.ClientId,
            ConsultationDate = c.ActivityDate,
            ServiceType = c.ActivityType,
            Summary = c.Description,
            Result = null,
            Fee = null
        }).ToList();
    }

    /// <summary>
    /// Resets every form field so input from an earlier add does not carry over.
    /// </summary>
    private void OpenAddConsultation()
    {
        showAddForm = true;
        newDate = DateTime.Today;
        newServiceType = "";
        newSummary = "";
        newResult = "";
        newFee = null;
    }

    private async Task AddConsultation()
    {
        try
        {
            // A blank service type falls back to "기타", and a missing date falls back to the
            // current UTC time. The entered result and fee are not sent.
            var consultationId = await ConsultingClient.CreateAsync(
                ClientId,
                string.IsNullOrWhiteSpace(newServiceType) ? "기타" : newServiceType,
                (newDate ?? DateTime.UtcNow).ToUniversalTime(),
                newSummary);

            // A non-positive id counts as failure. The generic catch turns it into an error
            // snackbar and keeps the form open.
            if (consultationId <= 0)
                throw new Exception("상담 생성 실패");

            showAddForm = false;
            // Reloading rather than adding locally keeps the list in line with stored data.
            await LoadAll();
            Snackbar.Add("상담이 추가되었습니다.", Severity.Success);
        }
        catch (PelteDor.Application.Services.ValidationException ex)
        {
            Snackbar.Add(ex.Message, Severity.Error);
        }
        catch (Exception ex)
        {
            Snackbar.Add(ex.Message, Severity.Error);
        }
    }

    private async Task DeleteConsultation(int id)
    {
        try
        {
            await ConsultingClient.DeleteAsync(id);
        }
        catch (Exception ex)
        {
            Snackbar.Add(ex.Message, Severity.Error);
            // Returning here skips the reload and the success message.
            return;
        }
        await LoadAll();
        Snackbar.Add("삭제되었습니다.", Severity.Info);
    }
}
