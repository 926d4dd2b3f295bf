/*
 * Returns image sizes unchanged on screens wider than 1600 pixels, else scales by a width-based
 * factor; width 100 at 1280 gives 15.625.
 */
using UnityEngine;

public class CorrectImageScale {
	
public const float referanceScale = 1920;
	
	public static float GetScaleWidth(float imageWidth)
	{
		return imageWidth * (Screen.width > 1600 ? 1 : imageWidth / referanceScale / (1 - Screen.width / referanceScale));
	}

	public static float GetScaleHeight(float imageHeight)
	{
		return imageHeight * (Screen.width > 1600 ? 1 : imageHeight / referanceScale / (1 - Screen.width / referanceScale));
	}
}
