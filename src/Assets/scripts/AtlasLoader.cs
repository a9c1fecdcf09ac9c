/*
 * Holds atlas and font references. Loader searches the scene on every access and returns null when
 * no instance exists.
 */
using UnityEngine;

public class AtlasLoader : MonoBehaviour {

	public UIAtlas atlas;
	public UIAtlas commonAtlas;
	public UIFont forText;

	public static AtlasLoader Loader {
		get {
			return FindObjectOfType(typeof(AtlasLoader)) as AtlasLoader;
		}
	}

}
