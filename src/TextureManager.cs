using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Loads each texture once, by the name of the object that shows it.
/// </summary>
public class TextureManager
{
	public static readonly TextureManager Instance = new TextureManager();

	private Dictionary<string, Object> textures = new Dictionary<string, Object>();

	/// <summary>
	/// Loads "Textures/" + the object's name; missing art gets a blank placeholder.
	/// </summary>
	public Object LoadTextureForGameObject(GameObject go)
	{
		if (!textures.ContainsKey(go.name))
			textures[go.name] = Resources.Load("Textures/" + go.name) ?? new Texture2D(1, 1);
		return textures[go.name];
	}
}
