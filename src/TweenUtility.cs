/*
 * Adds an extension that counts a Text's number up by increment over time; for example, 10 with
 * increment 5 shows 10 to 15.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public static class TweenUtility {
    public static void TweenNumberText(this Text text, int originalValue, int increment, float time = 0.6f) {
        int value = originalValue;
        DOTween.To(() => {
            return value;
        }, x => value = x, originalValue + increment, time)
            .OnUpdate(() => {
                text.text = "" + value;
            });
    }
}
