/// <summary>
/// The three ring shapes of a cell. Ring objects are named after these members.
/// </summary>
public enum RingType
{
    Dot,
    Medium,
    Large
}
