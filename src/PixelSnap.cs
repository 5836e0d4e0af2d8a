/*
 * Before a camera renders this object, moves it onto that camera's texel grid measured from the
 * camera position, and moves it back after rendering, so the transform keeps its unsnapped value
 * between frames. Snapping happens only when the rendering camera has a PixelPerfectCamera with
 * retroSnap on, and the grid then follows that camera's assetsPixelsPerUnit. The sprite is read
 * once in Start, so its pivot is the one present at startup.
 */
using UnityEngine;

/// <Summary>
/// Pixel snap that works both in Unity editor and game
/// Put this script on Objects that you want to be snapped
/// </Summary>

[ExecuteInEditMode]
public class PixelSnap : MonoBehaviour 
{
	Sprite sprite;
	Vector3 actualPosition;
	bool shouldRestorePosition;
	void Start() 
	{
		var spriteRenderer = GetComponent<SpriteRenderer>();
		if (spriteRenderer != null) {
			sprite = spriteRenderer.sprite;
		}
		else {
			sprite = null;
		}
	}
	void OnWillRenderObject() 
	{
		var cam = Camera.current;
		if (!cam) {
			return;
		}
        
		var pixelCam = cam.GetComponent<PixelPerfectCamera>();
		bool retroSnap = (pixelCam == null) ? false : pixelCam.retroSnap;
        
		if (!retroSnap) {
			return;
		}
        
		shouldRestorePosition = true;
		actualPosition = transform.position;

		// Screen pixels per world unit, e.g. a 720 px tall view with orthographicSize 5 gives 72.
		float textureScale = cam.pixelHeight / (2 * cam.orthographicSize);
		float unitsPerTexel = 1.0f / textureScale;
        
		// This code has to take into account the position of the camera in relation to the object.
		Vector2 cameraDistance = cam.transform.position.xy();
		Vector2 position = actualPosition.xy();
		Vector2 distance = position - cameraDistance;

		Vector2 cameraOffset = new Vector2(0,0);
		// With an odd pixel count the view centre falls mid-pixel, so the grid is shifted half a
		// pixel on that axis.
		cameraOffset.x = (cam.pixelWidth % 2 == 0) ? 0 : .5f;
		cameraOffset.y = (cam.pixelHeight % 2 == 0) ? 0 : .5f;

		Vector2 snappedPivot = new Vector2(0,0);		
		Vector2 subTexelOffset = new Vector2(0,0);


		if (sprite != null) {
			var spritePivot = sprite.pivot;
			// Only the fractional part of the pivot shifts the grid, e.g. pivot (16.5, 8) gives
			// (0.5, 0).
			var pivotFraction = spritePivot - new Vector2(Mathf.Floor(spritePivot.x), Mathf.Floor(spritePivot.y));

			if (retroSnap) {
				subTexelOffset = pivotFraction;
			} else {
				float unitSize = textureScale / sprite.pixelsPerUnit;
				spritePivot = pivotFraction * unitSize;
				subTexelOffset = spritePivot - new Vector2(Mathf.Floor(spritePivot.x), Mathf.Floor(spritePivot.y));
				snappedPivot = spritePivot - subTexelOffset;
			}
		}
		
		if (retroSnap) {
			float unitSize = pixelCam.assetsPixelsPerUnit;
			float assetUnitsPerTexel = 1.0f / unitSize;
			float scale = textureScale / unitSize;
			// The half-pixel offset is in screen pixels, so dividing by screen pixels per asset
			// texel converts it, e.g. 72 / 16 = 4.5 turns 0.5 into about 0.111.
			cameraOffset.x /= scale;
			cameraOffset.y /= scale;

			// The distance is converted to asset texels, rounded after removing the offsets, then
			// shifted back and returned to world units. For example, 16 ppu and 1.03 units is
			// 16.48 texels, which rounds to 16 and gives 1.0 units with zero offsets.
			distance.x =  (Mathf.Round((distance.x / assetUnitsPerTexel) - cameraOffset.x - subTexelOffset.x) + cameraOffset.x + subTexelOffset.x) * assetUnitsPerTexel;
			distance.y =  (Mathf.Round((distance.y / assetUnitsPerTexel) - cameraOffset.y - subTexelOffset.y) + cameraOffset.y + subTexelOffset.y) * assetUnitsPerTexel;
		} else {
			distance.x = (Mathf.Round((distance.x / unitsPerTexel) - cameraOffset.x - subTexelOffset.x) + cameraOffset.x + subTexelOffset.x + snappedPivot.x) * unitsPerTexel;
			distance.y = (Mathf.Round((distance.y / unitsPerTexel) - cameraOffset.y - subTexelOffset.y) + cameraOffset.y + subTexelOffset.y + snappedPivot.y) * unitsPerTexel;
		}
        
		position = distance + cameraDistance;
		transform.position = new Vector3(position.x, position.y, actualPosition.z);
	}
	void OnRenderObject() 
	{
		if (shouldRestorePosition) {
			shouldRestorePosition  = false;
			// Restoring after rendering lets gameplay and physics keep working with the unsnapped
			// position.
			transform.position = actualPosition;
		}
	}
}
