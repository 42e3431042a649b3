/*
 * Lists the stages of an inquiry; New is the default value.
 */
namespace PelteDor.Domain.Enums;

public enum InquiryStatus
{
    New,
    Consulting,
    Contracted,
    Rejected,
    Closed
}
