/*
 * Asset type for one collectable or potion: name, icon, effect slots (four by default) and the
 * Duration sent with a potion's effect.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Item", menuName = "Item", order = 1)]
public class Item : ScriptableObject
{
	public string Name;
	public bool isPotion;

	public Sprite Icon;

    public float Duration = 5f;

	public Effect[] Effects = new Effect[4];
}
