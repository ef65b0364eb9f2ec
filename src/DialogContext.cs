/// <summary>
/// Data handed to BaseDialog.Show; no dialog needs any yet.
/// </summary>
public class DialogContext
{
}
