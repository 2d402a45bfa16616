using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

/// <summary>
/// Image version manager.
/// Il sert à dire si une image est stocké sur le disque en donnant une référence Catégory/Filename/Version
/// </summary>
public class ImageVersionManager {

	/// <summary>
	/// Serialized by hand in SerializeVersions; the field order there is the file format.
	/// </summary>
	[Serializable]
	public struct ImageVersion
	{
		public string ID;
		public int version;
		public string format;
	}

	private object fileVersionLock = new object();

	private Dictionary<string, Dictionary<string, ImageVersion>> versions = new Dictionary<string, Dictionary<string, ImageVersion>>();


	public ImageVersionManager()
	{
	}

	public int GetImageVersion(string categoryName, string fileNAme)
	{
		Dictionary<string, ImageVersion> categoryImages;
		ImageVersion imageVersion;
		if (versions.TryGetValue(categoryName, out categoryImages))
		{
			if (categoryImages.TryGetValue(fileNAme, out imageVersion))
			{
				return imageVersion.version;
			}
		}
		// -1 marks an unknown file; server versions default to 1, so unknown files never count as
		// stored.
		return -1;
	}

	public void SetImageVersion(string categoryName, string fileName, int newVersion, string format = "png")
	{
		Dictionary<string, ImageVersion> categoryImages;
		if (!versions.TryGetValue(categoryName, out categoryImages))
		{
			categoryImages = new Dictionary<string, ImageVersion>();
			lock (fileVersionLock) versions[categoryName] = categoryImages;
		}
		ImageVersion imageVersion;
		imageVersion.ID = fileName;
		imageVersion.format = format;
		imageVersion.version = newVersion;
		lock (fileVersionLock) categoryImages[fileName] = imageVersion;

	}

	/// <summary>
	/// A missing or corrupt file gives an empty table, so every image is fetched from the network
	/// again.
	/// </summary>
	public void ReadVersions()
	{
		System.IO.FileStream flux = null;
		try
		{
			flux = new System.IO.FileStream(Application.persistentDataPath + "/versions.bin", System.IO.FileMode.Open, System.IO.FileAccess.Read);
			versions = DeserializeVersions(flux);
		}
		catch
		{
			versions = new Dictionary<string, Dictionary<string, ImageVersion>>();
		}
		finally
		{
			if (flux != null)
			{
				flux.Close();
			}
		}
	}

	public void WriteVersions()
	{
		System.IO.FileStream flux = null;
		//Lançons un thread pour que l'on évite d'avoir le bloquage du à l'attente de l'IO du disque pendant le jeu
		//Ce thread ne contiens pas de coroutine et pas de boucle, il ne s'exécute donc qu'une seconde, Ca ne surchargera donc pas plus que ça le multithreading
		//Par contre on doit bien locker la ressource avant de l'utiliser
		string filePath = Application.persistentDataPath + "/versions.bin";
		// Writes on a background thread; the lock stops two writes from overlapping, and
		// SetImageVersion takes it too, so versions does not change while it is written.
		Thread thread = new Thread(delegate ()
		{
			lock (fileVersionLock)
			{
				try
				{
					flux = new System.IO.FileStream(filePath, System.IO.FileMode.Create, System.IO.FileAccess.Write);
					SerializeVersions(flux, versions);
					flux.Flush();
				}
				catch (Exception /*probablement problème d'IO*/)
				{

				}
				finally
				{
					if (flux != null)
					{
						flux.Close();
					}
				}
			}
		})
		{
			Priority = System.Threading.ThreadPriority.Lowest
		};
		thread.Start();
	}

	/// <summary>
	/// Layout: category count, then per category its name, its image count, and per image key, ID,
	/// version and format. It must match SerializeVersions.
	/// </summary>
	private static Dictionary<string, Dictionary<string, ImageVersion>> DeserializeVersions(System.IO.Stream stream)
	{
		System.IO.BinaryReader reader = new System.IO.BinaryReader(stream);
		Dictionary<string, Dictionary<string, ImageVersion>> result = new Dictionary<string, Dictionary<string, ImageVersion>>();
		int categoryCount = reader.ReadInt32();
		for (int i = 0; i < categoryCount; i++)
		{
			string categoryName = reader.ReadString();
			int imageCount = reader.ReadInt32();
			Dictionary<string, ImageVersion> categoryImages = new Dictionary<string, ImageVersion>();
			for (int j = 0; j < imageCount; j++)
			{
				string fileName = reader.ReadString();
				ImageVersion imageVersion;
				imageVersion.ID = reader.ReadString();
				imageVersion.version = reader.ReadInt32();
				imageVersion.format = reader.ReadString();
				categoryImages[fileName] = imageVersion;
			}
			result[categoryName] = categoryImages;
		}
		return result;
	}

	private static void SerializeVersions(System.IO.Stream stream, Dictionary<string, Dictionary<string, ImageVersion>> data)
	{
		System.IO.BinaryWriter writer = new System.IO.BinaryWriter(stream);
		writer.Write(data.Count);
		foreach (KeyValuePair<string, Dictionary<string, ImageVersion>> category in data)
		{
			writer.Write(category.Key);
			writer.Write(category.Value.Count);
			foreach (KeyValuePair<string, ImageVersion> image in category.Value)
			{
				writer.Write(image.Key);
				// A null string cannot be written by BinaryWriter, so it is stored as empty.
				writer.Write(image.Value.ID ?? string.Empty);
				writer.Write(image.Value.version);
				writer.Write(image.Value.format ?? string.Empty);
			}
		}
		writer.Flush();
	}
}
