/*
 * Shows one combo sprite and plays its matching sound, then grows and fades in, holds, shrinks and
 * fades out, and destroys itself. InitCombo must run before Start so the sprite index is set.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ComboWord : MonoBehaviour
{
	[SerializeField]
	private Sprite[] comboImages;

	private int _combo;

	private Image _image;

	public void InitCombo(int combo)
	{
		// Maps combo count to a sprite index capped at 5: combo 3 gives index 2, combo 9 gives 5.
		_combo = ((combo >= 6) ? 5 : (combo - 1));
	}

	private void Start()
	{
		_image = GetComponent<Image>();
		_image.sprite = comboImages[_combo];
		transform.localScale = Vector3.zero;
		_image.color = new Color(1f, 1f, 1f, 0f);
		MonoSingleton<AudioManager>.Instance.PlaySound("Sounds/ComboSounds/combo_" + (_combo + 1), 3.6f);
		DOTween.Sequence().Append(transform.DOScale(Vector3.one, 0.4f)).Join(_image.DOFade(1f, 0.4f))
			.AppendInterval(0.4f)
			.Append(transform.DOScale(Vector3.zero, 0.4f))
			.Join(_image.DOFade(0f, 0.4f))
			.Play()
			.OnComplete(delegate
			{
				Destroy(gameObject);
			});
	}
}
