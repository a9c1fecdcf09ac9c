/*
 * Shows the current chapter's background texture, hidden on blind maps, scaled to the window
 * width.
 */
using UnityEngine;
using System.Collections.Generic;

public class BackgroundManager : MonoBehaviour {
	private UITexture texture;

	public List<Texture> textures;

	// Use this for initialization
	void Start () {
		texture = gameObject.GetComponent<UITexture> ();
		if (texture == null) {
			CGLog.Error("ATTACH UITexture");
		}

		if (GameManager.mapData.getIsBlind()) {
			texture.alpha = 0;
		}

		int chapter = GameManager.mapData.getChapter ();
		int textureCount = textures.Count;
		// Chapters past the list reuse the last texture, e.g. chapter 5 with 3 textures shows
		// textures[2]; chapter 0 or below keeps the current one.
		if (chapter > textureCount) {
			chapter = textureCount; 
		}
		if (chapter > 0) {
			texture.mainTexture = textures [chapter - 1];
		}

		Vector2 windowSize = Utility.WindowSize;
		texture.MakePixelPerfect ();
		Vector3 fitSize = texture.localSize;
		// Scales the native size so its width matches the window, keeping the aspect ratio.
		float wFactor = windowSize.x/fitSize.x;
		fitSize *= wFactor;

		texture.width = (int)fitSize.x;
		texture.height = (int)fitSize.y;
	}
}
