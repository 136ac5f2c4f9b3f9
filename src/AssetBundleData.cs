/*
 * Holds an asset bundle name together with its Unity Hash128 value.
 */
using UnityEngine;

public class AssetBundleData
{
	public string _assetbundleName;
	public Hash128 _hash;
}
