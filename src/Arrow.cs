/*
 * Pairs a sprite object with a target object, both set once at construction.
 */
using UnityEngine;

public class Arrow {
	public GameObject sprite;
	public GameObject tar;
	public Arrow(GameObject sprite, GameObject tar)
	{
		this.sprite = sprite;
		this.tar = tar;
	}

}
