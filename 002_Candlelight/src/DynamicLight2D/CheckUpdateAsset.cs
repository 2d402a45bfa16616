/*
 * Stores release details for an asset as editable text fields: version, release date, changelog
 * and download links.
 */
using UnityEngine;

namespace DynamicLight2D
{
	public class CheckUpdateAsset : ScriptableObject
	{
		public string version = "1.3.6";
		public string dateReleased = "29/09/2016";
		public string changeLog = "http://lights-vendor.example/2d-dynamic-lights-2ddl-changelog/";
		public string link = "http://u3d.as/asp";
	}
}
