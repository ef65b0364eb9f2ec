/*
 * Holds the Rings placed in one board cell and fades its fill-hint sprite in or out, starting
 * fully transparent.
 */
using UnityEngine;
using DG.Tweening;

public class Grid : MonoBehaviour {
    public Rings Rings;

    [SerializeField] SpriteRenderer _fillHint;

    // Use this for initialization
    void Start () {
        _fillHint.color = new Color(1, 1, 1, 0);
    }

    public void SetFillHintActive(bool isActive)
    {
        _fillHint.DOKill();
        float alpha = isActive ? 1 : 0;
        _fillHint.DOFade(alpha, 0.4f);
    }
}
