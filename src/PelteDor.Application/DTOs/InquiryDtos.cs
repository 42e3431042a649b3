/*
 * Request shapes for inquiries: SubmitInquiryDto carries a new inquiry, and UpdateInquiryDto
 * carries the fields an edit sets, adding Status and AdminMemo.
 */
namespace PelteDor.Application.DTOs;

/// <summary>
/// An inquiry as the contact form and the admin's create screen send it.
/// </summary>
public class SubmitInquiryDto
{
    public string Name { get; set; } = string.Empty;
    public string Phone { get; set; } = string.Empty;
    public string? Email { get; set; }
    /// <summary>
    /// Falls back to a fixed default label when the sender omits it, whereas the update shape
    /// leaves ServiceType nullable.
    /// </summary>
    public string ServiceType { get; set; } = "기타";
    public string Message { get; set; } = string.Empty;
    public bool SuppressNotification { get; set; }
}

public class UpdateInquiryDto
{
    public string Name { get; set; } = string.Empty;
    public string Phone { get; set; } = string.Empty;
    public string? Email { get; set; }
    public string? ServiceType { get; set; }
    public string Message { get; set; } = string.Empty;
    /// <summary>
    /// An update body that leaves out Status still carries "new", its default.
    /// </summary>
    public string Status { get; set; } = "new";
    public string? AdminMemo { get; set; }
}
