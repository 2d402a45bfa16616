/*
 * Derives folders outside the app's own storage by trimming segments off Unity's
 * persistentDataPath, split on '/'. The root path climbs two levels, and the product path swaps
 * the last segment for another product name. The shared folder appends a fixed per-platform
 * subpath to the root. Only Android, iPhone and Windows editor/player are handled: the first two
 * methods throw elsewhere, and the third falls back to persistentDataPath.
 */
using System;

public static class FileUtils
{
	public static string GetExternalRootPath()
	{
		if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android ||
			UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer)
		{
			// "/Android/data/air.com.evlanor.eredanbattle/files"
			string[] folders = UnityEngine.Application.persistentDataPath.Split('/');
			// Each Substring drops one trailing segment plus its '/'. For "/r/p/q.s/files", the
			// first cut removes "/files" (1+5 chars) giving "/r/p/q.s", and the second removes
			// "/q.s" giving "/r/p".
			string path = UnityEngine.Application.persistentDataPath;
			path = path.Substring(0, path.Length - (1 + folders[folders.Length-1].Length));
			path = path.Substring(0, path.Length - (1 + folders[folders.Length - 2].Length));
			return path;
		}
		else if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.WindowsEditor ||
            UnityEngine.Application.platform == UnityEngine.RuntimePlatform.WindowsPlayer)
		{
			// on Windows
			// C:\Users\<user_name>\AppData\LocalLow\<company_name>\<product_name>
			string[] folders = UnityEngine.Application.persistentDataPath.Split('/');
			string path = UnityEngine.Application.persistentDataPath;
			// This is the same two-level trim as on mobile: "/x/y/A/B" becomes "/x/y".
			path = path.Substring(0, path.Length - (1 + folders[folders.Length - 1].Length));
			path = path.Substring(0, path.Length - (1 + folders[folders.Length - 2].Length));
			return path;
		}

		throw new Exception("platform not implemented");
	}

	public static string GetExternalProductPath(string productName)
	{
		if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android ||
			UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer)
		{
			// "/Android/data/air.com.evlanor.eredanbattle/files"
			string[] folders = UnityEngine.Application.persistentDataPath.Split('/');
			// The package folder (before "files") is split on '.' and only its final part is replaced.
			string[] subFolders = folders[folders.Length - 2].Split('.');
			// Only the part after the last '.' is replaced, so "/r/p/q.s/files" with productName
			// "t" gives "/r/p/q." and then "/r/p/q.t". A folder name without dots is replaced
			// whole.
			string subFolder = subFolders[subFolders.Length-1];

			string path = UnityEngine.Application.persistentDataPath;
			path = path.Substring(0, path.Length - (1 + folders[folders.Length-1].Length));
			path = path.Substring(0, path.Length - subFolder.Length);
			path += productName;
			return path;
		}
		else if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.WindowsEditor ||
            UnityEngine.Application.platform == UnityEngine.RuntimePlatform.WindowsPlayer)
		{
			// on Windows
			// C:\Users\<user_name>\AppData\LocalLow\<company_name>\<product_name>
			string[] folders = UnityEngine.Application.persistentDataPath.Split('/');
			string path = UnityEngine.Application.persistentDataPath;
			// Only the last segment is cut and its '/' is kept, so "/x/A/B" with "C" gives
			// "/x/A/C", a sibling folder under the same parent.
			path = path.Substring(0, path.Length - folders[folders.Length - 1].Length);
			path += productName;
			return path;
		}
		
		throw new Exception("platform not implemented");
	}

	public static string GetExternalSharedFolderPath()
	{
		// Android and iPhone get different fixed subpaths under the root. These branches only call
		// GetExternalRootPath on platforms it supports, so they do not reach its throw.
		if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android)
		{
			// "/Android/data/air.com.evlanor.eredanbattle/files"
			return GetExternalRootPath() + "/air.com.evlanor.eredanbattle/files";
		}
		else if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer)
		{
			return GetExternalRootPath() + "/group.air.com.evlanor.eredanbattle";
		}
		else if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.WindowsEditor ||
                 UnityEngine.Application.platform == UnityEngine.RuntimePlatform.WindowsPlayer)
		{
			// on Windows
			return GetExternalRootPath() + "/Evlanor/EredanBattle";
		}
		
		// Other platforms fall back to the app's own persistent folder instead of throwing.
		return UnityEngine.Application.persistentDataPath;
	}
}
