/*
 * Scene-wide store of ring and dot sprites and match colours, reached through the MonoSingleton
 * Instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class AssetManager : MonoSingleton<AssetManager>
{
	public Transform RingGeneratorTransform;
	public Sprite[] LargeRings;
	public Sprite[] MediumRings;
	public Sprite[] Dots;
	public Color[] MatchEffectColors;
	public Color[] MatchLineColors;

	public Dictionary<RingType, Sprite[]> RingSprites;

	void Start()
	{
		// Built in Start, so RingSprites is still null if read during another object's Awake.
		RingSprites = new Dictionary<RingType, Sprite[]>
			{
				{ RingType.Dot, Dots },
				{ RingType.Medium, MediumRings },
				{ RingType.Large, LargeRings }
			};
	}

}
