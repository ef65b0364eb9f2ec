/// <summary>
/// One member per dialog prefab; DialogManager loads each from Resources/Prefabs/UI/Dialogs by this name.
/// </summary>
public enum DialogType
{
    WatchToContinueDialog,
    GameOverDialog,
    RateUsDialog
}
