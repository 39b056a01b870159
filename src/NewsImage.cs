/*
 * Downloads an image from a URL into a UI Image and, when a link is given, turns the image into a
 * colour-tinted button that opens that link. When the download coroutine finishes, it builds a
 * sprite from the texture and sets the layout element's preferred height so the image fits the
 * width of its own RectTransform.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class NewsImage : MonoBehaviour
{
	public Image img;
	public LayoutElement layoutElement;

	public void SetImage(string imageUrl, float width = -1, float height = -1, string linkUrl = null)
	{
		StartCoroutine(download(imageUrl));

		if (!string.IsNullOrEmpty(linkUrl))
		{
			Button button = gameObject.AddComponent<Button>();
			button.colors = scene.ui.UiController.DEFAULT_COLORS;
			button.transition = Selectable.Transition.ColorTint;
			button.targetGraphic = img;
			button.onClick.AddListener(() => Application.OpenURL(linkUrl));
		}
	}

	private void CalcPreferredHeight()
	{
		RectTransform parentTransform = transform as RectTransform;
		float parentWidth = parentTransform.sizeDelta.x;

		Texture2D texture = img.sprite.texture;
		int width = texture.width;
		int height = texture.height;

		if (width <= parentWidth)
		{
			layoutElement.preferredHeight = height;
		}
		else
		{
			// A texture wider than this transform is scaled down in proportion. For example, an
			// 800×400 texture in a 400-wide transform gets 400 * (400 / 800) = 200. A narrower
			// texture keeps its native height.
			layoutElement.preferredHeight = height * (parentWidth / width);
		}
	}

	IEnumerator download(string url)
	{
		WWW www = new WWW(url);
		yield return www;

		Texture2D texture = new Texture2D(1, 1);
		www.LoadImageIntoTexture(texture);
		img.sprite = Sprite.Create(texture, new Rect(0.0f , 0.0f , texture.width, texture.height), new Vector2(0.5f,0.5f));

		CalcPreferredHeight();
	}
}
