namespace PelteDor.Domain.Entities;

/// <summary>
/// One dropdown value; CodeGroup and CodeValue together are its key.
/// </summary>
public class CommonCode
{
    public string CodeGroup { get; set; } = null!;
    public string CodeValue { get; set; } = null!;
    public string CodeName { get; set; } = null!;
    public int SortOrder { get; set; }
    public bool IsActive { get; set; } = true;
}
