/*
 * Lazily creates and returns one shared BundleManager; the instance field is public and can also
 * be assigned directly.
 */
using UnityEngine;

public class BundleManager
{
    public static BundleManager mInstance = null;

	public static BundleManager GetInstance()
	{
		if (BundleManager.mInstance == null)
		{
			BundleManager.mInstance = new BundleManager();
		}
		return BundleManager.mInstance;
	}
}
