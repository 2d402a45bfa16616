/*
 * Shows remote images in UI Image components, with a cache on disk. LoadSprite sets the loading
 * sprite, then compares the version stored in PlayerPrefs under "category/id" with the requested
 * one. A missing or different version downloads the PNG, writes it to
 * persistentDataPath/category/id.png, stores the version and then loads the file; a matching
 * version loads the saved file straight away. LoadAndApply falls back to a download when the file
 * can't be read, so a deleted cache file is fetched again. The static instance from Awake must
 * exist before LoadSprite is called.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;

using System.Threading;
using System.IO;
using UnityEngine.UI;
using System;



public class ImageLoader : MonoBehaviour
{

    [Serializable]
    public class row
    {
        public string category;
        public string id;
        public string version;
        public Image img;
    }


    public static ImageLoader instance;

    /// <summary>
    /// Placeholder shown while loading; it is shared, so LoadAndApply never destroys it.
    /// </summary>
    public Sprite loadingImage;

    void Awake()
    {
        instance = this;
    }

    void Update()
    {

    }

    public static void LoadSprite(string category, string id, string version, Image img)
    {

        instance.Load(category, id, version, img);
    }

    void Load(string category, string id, string version, Image img)
    {
        img.sprite = loadingImage;
        // The key joins category and id, e.g. "boosters" and "12" give "boosters/12"; its value is
        // the cached version.
        if (!PlayerPrefs.HasKey(category + "/" + id))
        {
            instance.StartCoroutine(instance.DownloadAndApply(category, id, version, img));
        }
        else if (!PlayerPrefs.GetString(category + "/" + id).Equals(version))
        {
            instance.StartCoroutine(instance.DownloadAndApply(category, id, version, img));
        }
        else
        {
            instance.StartCoroutine(instance.LoadAndApply(category, id, version, img));
        }

    }

    IEnumerator DownloadAndApply(string category, string id, string version, Image img)
    {

        //download
        WWW www = new WWW(string.Format("http://" + Global.urlrootprod + "images/{0}/{1}.{2}", category, id, "png"));

        yield return www;

        // On a failed download the image keeps the loading sprite and no version is saved, so the
        // next Load tries again.
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.LogError("Failed to download image\n" + www.error);
            yield break;
        }

        // LoadImageIntoTexture resizes the empty texture to the image.
        Texture2D tex = new Texture2D(0, 0);
        www.LoadImageIntoTexture(tex);

        //save
        if (!Directory.Exists(string.Format("{0}/{1}/", Application.persistentDataPath, category)))
        {
            Directory.CreateDirectory(string.Format("{0}/{1}/", Application.persistentDataPath, category));
        }
        // The texture is written as PNG and then destroyed; the sprite shown comes from reading
        // the file back in LoadAndApply.
        File.WriteAllBytes(string.Format("{0}/{1}/{2}.{3}", Application.persistentDataPath, category, id, "png"), tex.EncodeToPNG());
        Destroy(tex);

        //save version
        PlayerPrefs.SetString(category + "/" + id, version);

        StartCoroutine(LoadAndApply(category, id, version, img));
    }

    IEnumerator LoadAndApply(string category, string id, string version, Image img)
    {
        byte[] imageBytes = null;

        string path = string.Format("{0}/{1}/{2}.{3}", Application.persistentDataPath, category, id, "png");

        bool loaded = false;

        // The file is read on a worker thread so the main thread does not block; the coroutine
        // polls the flag each frame. A file that cannot be read is downloaded again.
        new Thread(() =>
        {
            try { imageBytes = File.ReadAllBytes(path); } catch (Exception) { }
            loaded = true;
        }).Start();

        while (!loaded)
            yield return null;

        if (imageBytes == null)
        {
            StartCoroutine(DownloadAndApply(category, id, version, img));
            yield break;
        }

        Texture2D texture = new Texture2D(0, 0);

        // LoadImage works synchronously; yielding its bool result just resumes the coroutine on
        // the next frame.
        yield return texture.LoadImage(imageBytes);

        imageBytes = null;

        // Frees the previous sprite and its texture, but never the shared loading sprite; errors
        // are ignored.
        try
        {
            if (img.sprite != loadingImage)
            {
                DestroyObject(img.sprite.texture);
                DestroyObject(img.sprite);
            }
        }
        catch (Exception)
        {

        }

        // The sprite spans the whole texture with a centred pivot.
        img.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.one * 0.5f);

        // Forces a garbage collection after each image.
        GC.Collect();
    }
}
