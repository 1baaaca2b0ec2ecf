/*
 * Contract for checking and fetching atlas sprites by name.
 */
namespace UnityUI
{
	using UnityEngine;

	public interface IAtlas
	{
		bool Contains(string spriteName);
		Sprite GetSprite(string spriteName);
	}
}
