/*
 * A keyed setting value with its last update time.
 */
namespace PelteDor.Domain.Entities;

public class SiteSetting
{
    public string Key { get; set; } = null!;
    public string Value { get; set; } = null!;
    public DateTime UpdatedAt { get; set; }
}
