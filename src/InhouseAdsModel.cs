using System;
using UnityEngine;

/// <summary>
/// Holds in-house ad settings, written and read as JSON by JsonUtility, which saves the public
/// fields.
/// </summary>
[Serializable]
public class InhouseAdsModel {

	public string LastDay;
	public string LinkFullImage;
	public string GameName;
	public string LinkStore;
	public string FullImgName;
	public int NumberShowAds;

	public InhouseAdsModel()
	{
	}

	/// <summary>
	/// Clears the remote values and the show count but keeps LastDay and FullImgName.
	/// </summary>
	public void Reset()
	{
		LinkFullImage = string.Empty;
		GameName = string.Empty;
		LinkStore = string.Empty;
		NumberShowAds = 0;
	}

	public void ShowDescript()
	{
		Debug.Log("Inhouse - LastDay: " + LastDay +
		   " -- LinkFullImage: " + LinkFullImage + 
		   " -- GameName: " + GameName +
		   " -- LinkStore: " + LinkStore + 
		   " -- NumberShowAds: " + NumberShowAds);
	}
}
