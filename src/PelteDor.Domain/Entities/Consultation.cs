/*
 * Holds one consultation record for a client, linked by ClientId, where service type, summary,
 * result and fee may all be null.
 */
namespace PelteDor.Domain.Entities;

public class Consultation
{
    public int Id { get; set; }
    public int ClientId { get; set; }
    public DateTime ConsultationDate { get; set; }
    public string? ServiceType { get; set; }
    public string? Summary { get; set; }
    public string? Result { get; set; }
    public decimal? Fee { get; set; }
    public DateTime CreatedAt { get; set; }
}
