/*
 * Declares a void callback type that receives one Unity Texture2D.
 */
using UnityEngine;

public delegate void WebTextureCacheCallback(Texture2D tex);
