/*
 * Shows a texture from an ImageManager cached entry on the attached RawImage, with an optional
 * loading background shown while it loads. SetImage and SetImageWithoutShowingIt release the
 * previous entry and normalise the file name and format. They then fetch a new cached entry and
 * start CoroutineLoadImage on GameManager.instance rather than on this component. The coroutine
 * polls the entry each frame. When loading ends it either assigns the texture and reports its
 * size, or frees the entry. fileName is the marker of a held entry: Free does nothing while it is
 * null.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RawImage))]
public class AsyncImage : MonoBehaviour
{
    public RectTransform loadingBackground;

    private string fileName;
    private string categoryName;

    private ImageManager.CategoryImage.CachedImage cachedImage;

    /// <summary>
    /// Kept so that a later SetImage call can stop this routine on GameManager.instance, the object
    /// that started it.
    /// </summary>
    private IEnumerator routineLoadImage;

    /// <summary>
    /// SetImage sets this to true and SetImageWithoutShowingIt sets it to false; the coroutine
    /// copies it into RawImage.enabled once the texture arrives.
    /// </summary>
    private bool showImageWhenLoaded = true;

    private void Awake()
    {
        RawImage image = GetComponent<RawImage>();

        // The image stays visible only when a texture was already assigned in the editor;
        // otherwise the loading background is shown.
        image.enabled = image.texture != null;
        if (!image.enabled && loadingBackground)
            loadingBackground.gameObject.SetActive(true);
    }

    IEnumerator CoroutineLoadImage(AsyncImageCallback _callback = null)
    {
        if (fileName == null)
            yield break;

        // If Free clears cachedImage during the wait, the loop ends and the null check below exits
        // without touching the image.
        while (cachedImage != null && cachedImage.IsLoading() )
            yield return null;

        if (cachedImage == null)
            yield break;

        // An entry that has stopped loading without being loaded counts as failed, so the else
        // branch frees it.
        if (cachedImage.IsLoaded())
        {
            RawImage image = this.GetComponent<RawImage>();
            image.texture = cachedImage.GetImage();
            image.enabled = showImageWhenLoaded;
            if (loadingBackground)
                loadingBackground.gameObject.SetActive(false);
            // The callback receives the texture size in pixels, for example 256 and 128.
            if (_callback != null)
                _callback(image.texture.width, image.texture.height);
        }
        else
            Free();
			
		routineLoadImage = null;
    }

    void OnDestroy()
    {
        Free();
    }

    /// <summary>
    /// Returns whatever texture the cached entry holds right now, without waiting for it to load
    /// and without changing this component's state.
    /// </summary>
    public Texture GetImage(string categoryName, string imageID, int version = 1, string format = "png")
    {
        ImageManager man = ImageManager.GetInstance();
        ImageManager.CategoryImage cat = man.GetCategory(categoryName);
        ImageManager.CategoryImage.CachedImage cachedI = cat.GetCachedImage(imageID, version, format);
        return cachedI.GetImage();
    }

    public void SetImage(string categoryName, string fileName, int version = 1, string format = "png", AsyncImageCallback callback = null, string customURL = null)
    {
        if (categoryName == null || fileName == null)
        {
            Free();
            return;
        }

        // Same category, file name and version as the held entry: the image is only shown again
        // and nothing is reloaded.
        if (cachedImage != null && cachedImage.GetCategory().GetCategoryName().Equals(categoryName) && cachedImage.GetFilename().Equals(fileName) && cachedImage.GetVersion() == version)
        {
            GetComponent<RawImage>().enabled = true;
            return;
        }
        if (routineLoadImage != null)
        {
            GameManager.instance.StopCoroutine(routineLoadImage);
            routineLoadImage = null;
        }
        Free();

        this.showImageWhenLoaded = true;

        // Example: "icon.jpg" splits into 2 parts, so the format becomes "jpg" and the name is
        // kept. "icon" becomes "icon.png". "a.b.jpg" splits into 3 parts and becomes "a.b.jpg.png"
        // with format "png".
        string[] splittedFileName = fileName.Split('.');
        string formatPath = format;

        if (splittedFileName.Length == 2)
            formatPath = splittedFileName[1];
        else
            fileName = fileName + "." + format;

        this.fileName = fileName;
        this.categoryName = categoryName;

        GetComponent<RawImage>().enabled = false;

        if (loadingBackground)
            loadingBackground.gameObject.SetActive(true);

        // Free disables the component, so it is enabled again here for the new load.
        this.enabled = true;
        cachedImage = ImageManager.GetInstance().GetCategory(categoryName).GetCachedImage(fileName, version, formatPath, customURL);

        GameManager.instance.StartCoroutine(routineLoadImage = CoroutineLoadImage(callback));
    }

    /// <summary>
    /// Follows the same steps as SetImage, but the RawImage stays hidden after loading and no
    /// callback or custom URL is passed.
    /// </summary>
    public void SetImageWithoutShowingIt(string categoryName, string fileName, int version = 1, string format = "png")
    {
        if (categoryName == null || fileName == null)
        {
            Free();
            return;
        }

        if (cachedImage != null && cachedImage.GetCategory().GetCategoryName().Equals(categoryName) && cachedImage.GetFilename().Equals(fileName) && cachedImage.GetVersion() == version)
        {
            GetComponent<RawImage>().enabled = false;
            return;
        }
        if (routineLoadImage != null)
        {
            GameManager.instance.StopCoroutine(routineLoadImage);
            routineLoadImage = null;
        }
        Free();
		
		showImageWhenLoaded = false;

        string[] splittedFileName = fileName.Split('.');
        string formatPath = format;

        if (splittedFileName.Length == 2)
            formatPath = splittedFileName[1];
        else
            fileName = fileName + "." + format;

        this.fileName = fileName;
        this.categoryName = categoryName;

        GetComponent<RawImage>().enabled = false;

        if (loadingBackground)
            loadingBackground.gameObject.SetActive(true);

        this.enabled = true;
        cachedImage = ImageManager.GetInstance().GetCategory(categoryName).GetCachedImage(fileName, version, formatPath);

        GameManager.instance.StartCoroutine(routineLoadImage = CoroutineLoadImage());
    }

    /// <summary>
    /// Releases the cached entry and hides the RawImage. It does not hide the loading background. A
    /// running coroutine ends on its own once it sees cachedImage is null.
    /// </summary>
    public void Free()
    {
        if (fileName == null)
            return;

        RawImage image = this.GetComponent<RawImage>();

        image.enabled = false;

        cachedImage.Free();
        cachedImage = null;

        fileName = null;
        this.enabled = false;
    }

    /// <summary>
    /// Called with the loaded texture's width and height.
    /// </summary>
    public delegate void AsyncImageCallback(int _width, int _height);
}
