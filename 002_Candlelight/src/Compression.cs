/*
 * Gzip-compresses the text form of a SimpleJSON node into bytes, and turns such bytes back into a
 * string; either way it returns null if a step throws.
 */
using Ionic.Zlib;
using System.IO;
using System;
using SimpleJSON;


/// <summary>
/// + ZipJSON(JSONNode _jsn)
/// + UnZip(byte[] byteArray)
/// </summary>
public static class Compression
{
	public static byte[] ZipJSON(JSONNode _jsn)
	{
		try
		{
			using (var outputStream = new MemoryStream())
			{
				using (var gzip = new Ionic.Zlib.GZipStream(outputStream, Ionic.Zlib.CompressionMode.Compress))
				using (var writer = new StreamWriter(gzip))
					writer.Write(_jsn.ToString());

				// ToArray runs after the writer and gzip stream are disposed, so all compressed
				// data and the gzip trailer have already been flushed.
				return outputStream.ToArray();
			}
		}
		catch (Exception)
		{
		}
		return null;
	}
	
	public static string UnZip(byte[] byteArray) {

		string data = null;

		try
		{
			using (var inputStream = new MemoryStream(byteArray))
			{
				using (var gzip = new Ionic.Zlib.GZipStream(inputStream, Ionic.Zlib.CompressionMode.Decompress))
				using (var reader = new StreamReader(gzip))
					data = reader.ReadToEnd();
			}
		}
		catch (Exception)
		{
		}

		return data;
	}
}
