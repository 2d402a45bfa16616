/*
 * Converts colors to and from RRGGBBAA hex text. It also rewrites the alpha of a color, or of the
 * Image and Text components on UI objects. ColorToHex output can be passed to HexToColor to get
 * the same color back.
 */
using UnityEngine;
using System.Globalization;
using UnityEngine.UI;
public static class ColorUtils
{
	public static string ColorToHex(Color32 color)
	{
		// Each channel becomes two uppercase hex digits, so opaque orange (255,128,0,255) becomes
		// FF8000FF.
		return color.r.ToString("X2") + color.g.ToString("X2") + color.b.ToString("X2")+color.a.ToString("X2");
	}
	
	public static Color HexToColor(string hex)
	{
		byte r = byte.Parse(hex.Substring(0,2), System.Globalization.NumberStyles.HexNumber);
		byte g = byte.Parse(hex.Substring(2,2), System.Globalization.NumberStyles.HexNumber);
		byte b = byte.Parse(hex.Substring(4,2), System.Globalization.NumberStyles.HexNumber);
		// Alpha defaults to 255 for six-character input; a fourth pair is read only when the
		// length is exactly eight.
		byte alpha = byte.Parse("FF", System.Globalization.NumberStyles.HexNumber);
		if(hex.Length == 8){
			alpha = byte.Parse(hex.Substring(6,2), System.Globalization.NumberStyles.HexNumber);
		}
		// For example, "FF800040" gives 255,128,0,64, and the Color32 converts to a Color with
		// channels in 0..1.
		return new Color32(r, g, b, alpha);
	}

	public static Color SetAlpha(Color color, float alpha)
	{
		return new Color (color.r,
		                  color.g, 
		                  color.b, 
		                  alpha);
	}

	public static void SetAlpha(float alpha, GameObject[] goList)
	{
		for(int i = 0; i < goList.Length; i++){
			GameObject go = goList[i];
			// Only components on each object itself are changed, not on its children.
			Image img = go.GetComponent<Image>();
			if(img != null){
				img.color = new Color	(img.color.r,
				                 img.color.g, 
				                 img.color.b, 
				                 alpha);
			}
			Text txt = go.GetComponent<Text>();
			if(txt != null){
				txt.color = new Color	(txt.color.r,
				                 txt.color.g, 
				                 txt.color.b, 
				                 alpha);
			}
		}
	}
}
