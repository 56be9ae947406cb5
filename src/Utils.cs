/*
 * ReloadLevel makes the LoadingScreen texture fully opaque, when that object is found, then loads
 * the first scene in the build.
 */
using UnityEngine;

public class Utils
{
	public Utils ()
	{
	}

    public static void ReloadLevel()
    {
		GameObject loadingScreen = GameObject.Find("LoadingScreen");
		if (loadingScreen != null)
		{
			loadingScreen.GetComponent<UITexture>().alpha = 1;
		}
        Application.LoadLevel(0);
    }
}
