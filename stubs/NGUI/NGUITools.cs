// Stands in for NGUI's NGUITools: adding children and widgets, sounds, files in persistentDataPath, parent lookup, destroy.
using System.IO;
using UnityEngine;

public static class NGUITools
{
	// an instance of prefab under parent, at the parent's origin
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab);
		Attach(parent, go);
		return go;
	}

	// a new child holding a widget of type T, drawn above the widgets already under go
	public static T AddWidget<T>(GameObject go) where T : UIWidget
	{
		int depth = -1;
		foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>()) depth = Mathf.Max(depth, w.depth);
		GameObject child = new GameObject(typeof(T).Name.Substring(2));
		Attach(go, child);
		T widget = child.AddComponent<T>();
		widget.depth = depth + 1;
		return widget;
	}

	public static UISprite AddSprite(GameObject go, UIAtlas atlas, string spriteName)
	{
		UISprite sprite = AddWidget<UISprite>(go);
		sprite.atlas = atlas;
		sprite.spriteName = spriteName;
		return sprite;
	}

	static void Attach(GameObject parent, GameObject go)
	{
		Transform t = go.transform;
		t.parent = parent.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
	}

	public static T FindInParents<T>(GameObject go) where T : Component
	{
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			T comp = t.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}

	// detaches a GameObject at once, destroys it at the end of the frame
	public static void Destroy(Object obj)
	{
		if (obj is GameObject) ((GameObject)obj).transform.parent = null;
		Object.Destroy(obj);
	}

	// plays clip on a new AudioSource (kept while it loops, else removed after the clip)
	public static AudioSource PlaySound(AudioClip clip, float volume, float pitch, bool loop)
	{
		if (clip == null) return null;
		if (mSoundObject == null)
		{
			mSoundObject = new GameObject("NGUI Sound");
			Object.DontDestroyOnLoad(mSoundObject);
		}
		AudioSource source = mSoundObject.AddComponent<AudioSource>();
		source.clip = clip;
		source.volume = volume;
		source.pitch = pitch;
		source.loop = loop;
		source.Play();
		if (!loop) Object.Destroy(source, clip.length);
		return source;
	}
	static GameObject mSoundObject;

	public static byte[] Load(string fileName)
	{
		string path = Path.Combine(Application.persistentDataPath, fileName);
		return File.Exists(path) ? File.ReadAllBytes(path) : null;
	}

	// saving null deletes the file
	public static bool Save(string fileName, byte[] bytes)
	{
		string path = Path.Combine(Application.persistentDataPath, fileName);
		if (bytes == null) File.Delete(path);
		else File.WriteAllBytes(path, bytes);
		return true;
	}
}
