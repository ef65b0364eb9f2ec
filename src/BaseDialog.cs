/*
 * Base for pop-up dialogs: Show attaches the Canvas to the main camera, activates the object and
 * pops the content in with a scale tween, while Hide deactivates it at once.
 */
using DG.Tweening;
using UnityEngine;

public class BaseDialog : MonoBehaviour
{
    public bool IsShowing;

    [SerializeField]
    protected RectTransform _content;

    protected virtual void Start()
    {
    }

    /// <summary>
    /// The context argument is not read here; subclasses can override Show to use it.
    /// </summary>
    public virtual void Show(DialogContext context)
    {
        UpdateCamera();
        IsShowing = true;
        gameObject.SetActive(true);

        if (_content != null)
        {
            // Starting from zero scale lets the tween grow the content to full size over half a
            // second, with OutBack overshooting slightly before settling.
            _content.transform.localScale = Vector3.zero;
            var seq = DOTween.Sequence();
            seq.Append(_content.DOScale(1.0f, 0.5f).SetEase(Ease.OutBack));
            seq.Play();
        }
    }

    protected virtual void UpdateCamera()
    {
        // Expects a Canvas on the same GameObject; sorting order 500 on the UI layer draws the
        // dialog above lower-ordered canvases.
        var c = GetComponent<Canvas>();
        
        c.worldCamera = Camera.main;
        c.sortingLayerName = "UI";
        c.sortingOrder = 500;
    }
    
    public virtual void Hide()
    {
        IsShowing = false;
        gameObject.SetActive(false);
    }
}
