/*
 * Inspector-editable data pairing a ring prefab with its score and weight.
 */
using System;
using UnityEngine;

[Serializable]
public class RingConfig
{
	public int RingScore;

	public int RingWeight;

	public Rings RingPrefab;
}
