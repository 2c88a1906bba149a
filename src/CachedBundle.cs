using UnityEngine;

// Used for storing an asset bundle along with it's validity
public class CachedBundle 
{
	public CachedBundle( AssetBundle _assetBundle, bool _dataIsValid )
	{
		assetBundle = _assetBundle;
		dataIsValid = _dataIsValid;
	}
	
	public AssetBundle assetBundle;
	public bool dataIsValid;
}
