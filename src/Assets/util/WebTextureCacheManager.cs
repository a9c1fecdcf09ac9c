/*
 * Resolves a URL to a Texture2D by checking an in-memory cache, then a PNG file named by the URL's
 * MD5 hex in persistentDataPath, and otherwise downloading it. Concurrent requests for the same
 * URL are merged: only the first starts a coroutine, and all waiting callbacks are called when it
 * finishes. Successful downloads are added to memory and written to disk, so later calls are
 * served locally.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

public class WebTextureCacheManager : SceneSingleton<WebTextureCacheManager> 
{
	private Dictionary<string, Texture2D> dicTextureCache = null;
	/// <summary>
	/// Callbacks waiting on an in-flight load, keyed by URL; presence of a key means a coroutine is
	/// already running.
	/// </summary>
	private Dictionary<string, List<WebTextureCacheCallback>> dicRequestTexture = null;

	// Use this for initialization
	void Awake () 
	{
		// The count includes this object, so more than one means another instance exists and this
		// one removes itself.
		WebTextureCacheManager[] objs = FindObjectsOfType<WebTextureCacheManager>();
		if( objs.Length > 1 )
		{
			Destroy(gameObject);
			return;
		}
		
		gameObject.name = GetType().ToString();
		DontDestroyOnLoad(this);
	}

	void Start () 
	{
		// Both maps are created here, so getTexture must not run before Start.
		dicTextureCache = new Dictionary<string, Texture2D>();
		dicRequestTexture = new Dictionary<string, List<WebTextureCacheCallback>>();
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	public void addTexture( string url, Texture2D texture )
	{
		if( dicTextureCache == null )
		{
			return;
		}

		// Dictionary.Add throws if the URL is already present.
		dicTextureCache.Add(url, texture);
	}

	public void getTexture( string url, WebTextureCacheCallback callback )
	{
		if( dicTextureCache.ContainsKey(url) )
		{
			if( callback != null )
			{
				callback(dicTextureCache[url]);
			}
			return;
		}

		string filename = MD5Sum(url);
		string path = Application.persistentDataPath + "/" + filename;

		if (File.Exists(path))
		{
			loadTextureFromFile(path, url, callback);
		}
		else
		{
			downloadImage(url, callback);
		}
	}

	private void downloadImage( string url, WebTextureCacheCallback callback )
	{
		// The first request for a URL creates the waiting list and starts the download; later ones
		// only append their callback.
		if( ! dicRequestTexture.ContainsKey(url) )
		{
			List<WebTextureCacheCallback> listCallback = new List<WebTextureCacheCallback>();
			listCallback.Add(callback);

			dicRequestTexture.Add(url, listCallback );
		}
		else
		{
			List<WebTextureCacheCallback> listCallback = dicRequestTexture[url];
			listCallback.Add(callback);
			return;
		}

		StartCoroutine( coDownloadImage(url) );
	}

	private IEnumerator coDownloadImage( string url )
	{
		WWW www = new WWW(url);

		yield return www;

		if( dicRequestTexture.ContainsKey(url) )
		{
			List<WebTextureCacheCallback> listCallback = dicRequestTexture[url];
			foreach( var callback in listCallback )
			{
				if( callback != null )
				{
					callback(www.texture);
				}
			}

			listCallback.Clear();
			dicRequestTexture.Remove(url);
		}

		// Only error-free downloads are cached and saved to disk.
		if( www.error == null )
		{
			addTexture(url, www.texture);

			string filename = MD5Sum(url);
			SaveFile( www.texture, filename );
		}
		www.Dispose();
	}

	private void loadTextureFromFile( string path, string key, WebTextureCacheCallback callback )
	{
		if( ! dicRequestTexture.ContainsKey(key) )
		{
			List<WebTextureCacheCallback> listCallback = new List<WebTextureCacheCallback>();
			listCallback.Add(callback);
			
			dicRequestTexture.Add(key, listCallback );
		}
		else
		{
			List<WebTextureCacheCallback> listCallback = dicRequestTexture[key];
			listCallback.Add(callback);
			return;
		}

		StartCoroutine( coLoadTextureFromFile(path, key) );
	}

	private IEnumerator coLoadTextureFromFile( string path, string key )
	{
		WWW www = new WWW("file://" + path);
		
		yield return www;

		if( dicRequestTexture.ContainsKey(key) )
		{
			List<WebTextureCacheCallback> listCallback = dicRequestTexture[key];
			foreach( var callback in listCallback )
			{
				if( callback != null )
				{
					callback(www.texture);
				}
			}
			
			listCallback.Clear();
			dicRequestTexture.Remove(key);
		}
		
		addTexture(key, www.texture);
		www.Dispose();
	}

	private void SaveFile(Texture2D texture, string filename)
	{
		var bytes = texture.EncodeToPNG();
		
		File.WriteAllBytes (Application.persistentDataPath + "/" + filename, bytes );
	}

	
	/// <summary>
	/// Each of the 16 hash bytes becomes two lowercase hex digits, e.g. 10 gives "a", padded to
	/// "0a", for a 32-character name.
	/// </summary>
	private string MD5Sum(string strToEncrypt)
	{
		UTF8Encoding ue = new UTF8Encoding();
		byte[] bytes = ue.GetBytes(strToEncrypt);
		
		MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
		byte[] hashBytes = md5.ComputeHash(bytes);
		
		// Convert the hash bytes to a string (base 16)
		string hashString = "";
		
		for (int i = 0; i < hashBytes.Length; i++)
		{
			hashString += System.Convert.ToString(hashBytes[i], 16).PadLeft(2, '0');
		}
		
		return hashString.PadLeft(32, '0');
	}
}
