using System.Collections.Generic;
using UnityEngine;

namespace Welrinor
{
	/// <summary>
	/// Sprites from the Resources folder, loaded once. Missing art gives a blank placeholder.
	/// </summary>
	public class ResourceLoader : WelrinorSingleton<ResourceLoader>
	{
		private Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

		public Sprite GetSprite(string path)
		{
			if (!sprites.ContainsKey(path))
			{
				Sprite sprite = Resources.Load<Sprite>(path);
				if (sprite == null)
				{
					var blank = new Texture2D(32, 32, TextureFormat.ARGB32, false);
					blank.name = path;
					sprite = WelrinorUILib.SpriteFromTexture2d(blank);
				}
				sprites[path] = sprite;
			}
			return sprites[path];
		}
	}
}
