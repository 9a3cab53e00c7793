/*
 * Pairs a name with a Sprite.
 */
using UnityEngine;

public class SkinSprite
{
	public string Name;
	public Sprite Sprite;
}
