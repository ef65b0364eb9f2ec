/*
 * Shows dialogs by DialogType. The first request for a type loads its prefab from Resources, using
 * a path built from the enum name, then instantiates it and caches it. Later requests reuse that
 * same instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class DialogManager : MonoSingleton<DialogManager>
{
    Dictionary<DialogType, BaseDialog> _dialogs;

    // Use this for initialization
    void Start()
    {
        _dialogs = new Dictionary<DialogType, BaseDialog>();
    }

    public void ShowDialog(DialogType dialogType, DialogContext context = null)
    {
        BaseDialog dialog;
        bool hasDialog = _dialogs.TryGetValue(dialogType, out dialog);
        if (hasDialog)
        {
            _dialogs[dialogType].Show(context);
            return;
        }
        else
        {
            CreateDialogInstance(dialogType);
            _dialogs[dialogType].Show(context);
        }

        return;
    }

    private void CreateDialogInstance(DialogType dialogType)
    {
        BaseDialog instancePrefab = Resources.Load<BaseDialog>("Prefabs/UI/Dialogs/" + dialogType.ToString());
        if (instancePrefab != null)
        {
            BaseDialog instance = Instantiate(instancePrefab);
            _dialogs.Add(dialogType, instance);
            // Passing false keeps the prefab's local transform values under the manager.
            instance.transform.SetParent(this.transform, false);
        }
    }
}
