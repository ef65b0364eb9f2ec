/// <summary>
/// Kinds of event sent through AppEventDispatcher.
/// </summary>
public enum AppEventType
{
}
