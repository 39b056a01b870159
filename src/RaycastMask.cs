/*
 * Lets a UI image accept raycast hits only where its sprite pixel is not fully transparent. The
 * hit point is turned into rect-local coordinates and mapped to a texel of the sprite's texture
 * region, and that texel's alpha is tested. A texture that cannot be read logs an error and
 * removes the filter.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
[RequireComponent(typeof(Image))]
public class RaycastMask : MonoBehaviour, ICanvasRaycastFilter
{
	Image _image;
	Sprite _sprite;
	
	void Start ()
	{
		_image = GetComponent<Image>();
	}
 
	public bool IsRaycastLocationValid (Vector2 sp, Camera eventCamera)
	{
		// Read on every test, so a sprite swapped at runtime takes effect at once.
		_sprite = _image.sprite;

		var _rt = (RectTransform)transform;
		float xPivotToCenter = _rt.pivot.x * _rt.rect.width;
		float yPivotToCenter = _rt.pivot.y * _rt.rect.height;
		Vector2 local;
		RectTransformUtility.ScreenPointToLocalPointInRectangle(transform as RectTransform, sp, eventCamera, out local);
		// Moves the origin from the pivot to the rect's lower-left corner: with pivot 0.5 and
		// width 200, local x -100 becomes 0.
		Vector2 localMousePosition = new Vector2(local.x+xPivotToCenter, local.y+yPivotToCenter);
		
		Rect spriteRect = _sprite.textureRect;
		Rect rect = _rt.rect;
		int x = 0;
		int y = 0;
		switch(_image.type){
		case Image.Type.Sliced:
			Vector4 border = _sprite.border;
			if(localMousePosition.x<border.x){
				x = Mathf.FloorToInt(spriteRect.x + localMousePosition.x);
			}else if(localMousePosition.x>rect.width-border.z){
				x = Mathf.FloorToInt(spriteRect.x + spriteRect.width - (rect.width - localMousePosition.x));
			}else{
				// In the middle of a sliced image the borders map one to one and the stretched
				// centre maps proportionally. With rect width 200, borders of 10 and 10 and sprite
				// width 40, x 100 lands on spriteRect.x + 10 + 90/180*20 = spriteRect.x + 20.
				x = Mathf.FloorToInt(spriteRect.x + border.x + (localMousePosition.x-border.x)/(rect.width - border.x - border.z) * (spriteRect.width - border.x - border.z));
			}
			if(localMousePosition.y<border.y){
				y = Mathf.FloorToInt(spriteRect.y + localMousePosition.y);
			}else if(localMousePosition.y>rect.height-border.w){
				y = Mathf.FloorToInt(spriteRect.y + spriteRect.height - (rect.height - localMousePosition.y));
			}else{
				y = Mathf.FloorToInt(spriteRect.y + border.y + (localMousePosition.y-border.y)/(rect.height - border.y - border.w) * (spriteRect.height - border.y - border.w));
			}
			break;
		default:
			// Other image types scale linearly: a 64-pixel sprite in a 128-wide rect maps x 64 to
			// spriteRect.x + 32.
			x = Mathf.FloorToInt(spriteRect.x + spriteRect.width * localMousePosition.x / rect.width);
			y = Mathf.FloorToInt(spriteRect.y + spriteRect.height * localMousePosition.y / rect.height);
			break;
		}
		
		try {
			Color color = _sprite.texture.GetPixel(x,y);
			return color.a > 0;
		} catch (UnityException e) {
			Debug.LogError("Mask texture not readable, set your sprite to Texture Type 'Advanced' and check 'Read/Write Enabled' (" + e.Message + ")", _sprite);
			// Once the component is destroyed, later raycasts on this image are no longer
			// pixel-tested.
			Destroy(this);
			return false;
		}
	}
}
