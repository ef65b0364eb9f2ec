/*
 * Declares an empty ScriptableObject type that can be created as an asset.
 */
using UnityEngine;

[CreateAssetMenu]
public class AssetData: ScriptableObject
{
}
