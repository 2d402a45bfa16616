/*
 * Caches images by category and file name, loading each from a folder under the persistent data
 * path or, when that copy is missing or older than wanted, from a URL built from the GameManager
 * config, then saving it to disk. Getting an image takes a reference and freeing drops one, and
 * LateUpdate destroys images left with none. Loads wait in a FIFO queue for one of a capped number
 * of loader slots, and the busy-slot count is shared under one lock. Local versions from
 * ImageVersionManager and server versions from LoadServerVersion decide whether a pre-download is
 * needed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class ImageManager : MonoBehaviour
{

	private string picturePath; // /persistent/pictures  


	public string LocalPictureRelativePath = "pictures";
	public bool UseGameManagerNetworkURL = true;

	Dictionary<string, CategoryImage> categories = new Dictionary<string, CategoryImage>();
	ImageVersionManager versionManager = new ImageVersionManager();

	Dictionary<string, int> versionByImageFromServer = new Dictionary<string, int>();

	public ImageManager()
	{
		categories = new Dictionary<string, CategoryImage>();
	}

	/// <summary>
	/// picturePath is set before the singleton check because CategoryImage builds folder paths from
	/// it. A second instance removes only this component, and the kept one survives scene loads
	/// only as a root object.
	/// </summary>
	void Awake()
	{
		this.picturePath = Application.persistentDataPath + "/" + LocalPictureRelativePath;
		if (instance != null && instance != this)
		{
			Destroy(this);
			return;
		}
		_instance = this;
		if (this.transform.root == this.transform)
		{
			DontDestroyOnLoad(this.gameObject);
		}
		// Local versions must be loaded before any image is requested, since LoadFromHardDisk and
		// IsImageStored compare against them.
		ReadVersions();
	}

	void Start()
	{
		if (GameManager.GetInstance() == null)
		{
			Debug.LogWarning("[ImageManager] No GameManager instance set.");
			return;
		}
	}

	/// <summary>
	/// Images freed since the last LateUpdate; destruction waits until then, so an image freed and
	/// taken again in the same frame survives with a positive count.
	/// </summary>
	HashSet<CategoryImage.CachedImage> imagesToCheckGC = new HashSet<CategoryImage.CachedImage>();

	private object threadCounterLock = new object();
	private int currentThreadsCount = 0;
	/// <summary>
	/// Cap on loaders running at once; SetMaxThreads clamps it at 0, and with 0 no image ever
	/// leaves the wait queue.
	/// </summary>
	private int nbThreadsMax = 8;
	private Queue<CategoryImage.CachedImage> imagesToLoadQueue = new Queue<CategoryImage.CachedImage>();

	/// <summary>
	/// Images fetched by DownloadImage, each holding one reference until IsDownloadingFinished
	/// releases it.
	/// </summary>
	private Queue<CategoryImage.CachedImage> preDownloadingQueue = new Queue<CategoryImage.CachedImage>();


	public int GetMaxThreads()
	{
		return nbThreadsMax;
	}

	public void SetMaxThreads(int maxThreadsCount)
	{
		nbThreadsMax = Mathf.Max(0, maxThreadsCount);
	}

	public class CategoryImage
	{

		private Dictionary<string, CachedImage> images;
		private string categoryName;

		public CategoryImage(string categoryName)
		{
			this.categoryName = categoryName;
			this.images = new Dictionary<string, CachedImage>();
			// Creates the folder picturePath/categoryName up front so loaders can write into it.
			if (!System.IO.Directory.Exists(GetLocalURL()))
			{
				System.IO.Directory.CreateDirectory(GetLocalURL());
			}
		}

		public string GetLocalURL()
		{
			return GetInstance().picturePath + "/" + categoryName;
		}

		public string GetNetworkURL()
		{
			return GameManager.GetInstance().config.url_root_image + "/" + this.categoryName;
		}

		public string GetCategoryName()
		{
			return categoryName;
		}

		/// <summary>
		/// An existing entry comes back with one more reference, and the version, format and
		/// customURL arguments are ignored; a new entry starts with one reference and begins
		/// loading at once.
		/// </summary>
		public CachedImage GetCachedImage(string fileName, int version = 1, string format = "png", string customURL = null)
		{

			CachedImage image;
			if (!images.TryGetValue(fileName, out image))
			{
				image = new CachedImage(this, fileName, version, format, customURL);
				images.Add(fileName, image);
			}
			else
			{
				image.InternalIncrementReferences();
			}
			return image;
		}

		public void FreeCachedImage(CachedImage cachedImageToFree)
		{
			cachedImageToFree.Free();
		}

		public void FreeCachedImage(string ID)
		{
			CachedImage cachedImage;
			if (images.TryGetValue(ID, out cachedImage))
			{
				cachedImage.Free();
			}
		}

		/// <summary>
		/// Deletes each file whose bare name is not exactly a whiteList entry; a null whiteList
		/// deletes them all. Cached entries and version records are left as they are.
		/// </summary>
		public void CleanCache(string[] whiteList)
		{
			string[] files = System.IO.Directory.GetFiles(GetLocalURL());
			foreach (string fileName in files)
			{
				string filtredFilename = System.IO.Path.GetFileName(fileName);
				bool isInWhiteList = false;
				if (whiteList != null)
				{
					foreach (string whiteListfilename in whiteList)
					{
						if (filtredFilename.Equals(whiteListfilename))
						{
							isInWhiteList = true;
							break;
						}
					}
				}
				if (!isInWhiteList)
				{
					System.IO.File.Delete(fileName);
				}
			}
		}

		private void RemoveCachedImage(string id)
		{
			images.Remove(id);
		}

		public class CachedImage
		{

			private CategoryImage category;
			private int refCounts;
			private string fileName;
			private int version;
			private string format;
			public string customURL;

			private byte[] rawImage;
			private Texture2D image;


			private CachedImageThreadLoader loader;
			private bool loadInProgress;
			private IEnumerator currentCoroutineWaitForThread;
			public CachedImage(CategoryImage category, string fileName, int version, string format, string customURL = null)
			{
				this.category = category;
				this.fileName = fileName;
				this.version = version;
				this.format = format;
				this.customURL = customURL;
				refCounts = 1;
				// Server versions above 0 replace the version argument, and unknown entries report
				// 1, so asking for version 3 of an image the server list lacks loads version 1.
				int serverImageVersion = instance.GetImageServerVersion(category.categoryName, fileName);
				if (serverImageVersion > 0)
				{
					this.version = serverImageVersion;
				}
				LoadImage();
			}

			private void LoadImage()
			{
				this.loadInProgress = true;
				ImageManager.instance.StartCoroutine(currentCoroutineWaitForThread = CoroutineWaitForThreadReady());
			}

			bool destroying = false;

			public int GetReferencesCount()
			{
				return refCounts;
			}

			/// <summary>
			/// Retries once per frame until a slot is taken. Under the lock, a free slot goes to
			/// the head of imagesToLoadQueue, or straight to this image when the queue is empty;
			/// otherwise it enqueues once. Example: 8 slots busy, A then B enqueue; when a loader
			/// ends, A takes the slot and B waits.
			/// </summary>
			IEnumerator CoroutineWaitForThreadReady()
			{
				bool inqueue = false;
				bool aquiredThread = false;
				while (!aquiredThread)
				{
					// A destroyed image that is queued but not at the head keeps looping until it
					// reaches the head, so it can leave without disturbing the order.
					if (destroying)
					{
						if (inqueue)
						{
							if (ImageManager.instance.imagesToLoadQueue.Peek() == this)
							{
								ImageManager.instance.imagesToLoadQueue.Dequeue();
								ImageManager.instance.StopCoroutine(currentCoroutineWaitForThread);
								currentCoroutineWaitForThread = null;
							}
						}
						else
						{
							ImageManager.instance.StopCoroutine(currentCoroutineWaitForThread);
							currentCoroutineWaitForThread = null;
						}
					}
					else
					{
						lock (ImageManager.instance.threadCounterLock)
						{
							
							if (ImageManager.instance.currentThreadsCount < ImageManager.instance.nbThreadsMax)
							{
								// On peut utiliser l'un des threads			
								if (ImageManager.instance.imagesToLoadQueue.Count > 0)
								{
									// Mais il en existe d'autres en attente
									if (inqueue && ImageManager.instance.imagesToLoadQueue.Peek() == this)
									{
										//On s'aquiert un thread et on est aussi le plus prioritaire rentré dans le systéme dans le systéme
										aquiredThread = true;
										ImageManager.instance.imagesToLoadQueue.Dequeue();
										loader = new CachedImageThreadLoader(ImageManager.GetInstance(), this);
										loader.start();
										ImageManager.instance.currentThreadsCount += 1;
									}
									else if (!inqueue)
									{
										ImageManager.instance.imagesToLoadQueue.Enqueue(this);
										inqueue = true; // on prend une place dans la queue
									}
								}
								else
								{
									// Il n'y a personne en attente, donc on prends direct le prochain thread.
									aquiredThread = true;
									loader = new CachedImageThreadLoader(ImageManager.GetInstance(), this);
									loader.start();
									ImageManager.instance.currentThreadsCount += 1;
								}
							}
							else if (!inqueue)
							{
								ImageManager.instance.imagesToLoadQueue.Enqueue(this);
								inqueue = true; // on prend une place dans la queue
							}
						}
					}
					if (!aquiredThread)
					{
						yield return 0;
					}
				}
			}


			/// <summary>
			/// Downloads straight into a readable Texture2D and records the version on success; the
			/// load ends either way, and nothing is written to disk here.
			/// </summary>
			IEnumerator StartLoadRequest()
			{
				UnityWebRequest request = new UnityWebRequest(GetNetworkURL());
				DownloadHandlerTexture textureDownloadHandler = new DownloadHandlerTexture(true);
				request.downloadHandler = textureDownloadHandler;
				yield return request.Send();
				if (request.error == null)
				{
					image = textureDownloadHandler.texture;					
					format = image.format == TextureFormat.ARGB32 ? "png" : "jpg";
					ImageManager.GetInstance().SetImageVersion(GetCategory().GetCategoryName(), GetFilename(), version, format);
				}
				this.loadInProgress = false;
			}

			public string GetLocalURL()
			{
				return category.GetLocalURL() + "/" + fileName;
			}

			public string GetNetworkURL()
			{
				if (customURL != null)
				{
					return category.GetNetworkURL() + "/" + customURL;
				}
				return category.GetNetworkURL() + "/" + fileName;
			}

			/// <summary>
			/// Returns null until loaded. The first call after a load decodes rawImage into a new
			/// texture that LoadImage resizes from 2x2, then drops the bytes so later calls return
			/// that texture.
			/// </summary>
			public Texture2D GetImage()
			{
				if (rawImage != null)
				{
					if (format.ToUpper().Equals("PNG"))
					{
						image = new Texture2D(2, 2, TextureFormat.ARGB32, false);
					}
					else
					{
						image = new Texture2D(2, 2, TextureFormat.RGB24, false);
					}

					this.image.LoadImage(rawImage);
					this.rawImage = null;
				}
				return image;

			}

			public CategoryImage GetCategory()
			{
				return category;
			}

			public string GetFilename()
			{
				return fileName;
			}

			public int GetVersion()
			{
				return version;
			}

			public bool IsLoading()
			{
				return loadInProgress;
			}

			public bool IsLoaded()
			{
				return !IsLoading() && (image != null || rawImage != null);
			}

			public void InternalIncrementReferences()
			{
				refCounts++;
			}

			/// <summary>
			/// Never drops below 0, so extra frees change nothing; the image is only queued here,
			/// and LateUpdate decides.
			/// </summary>
			public void Free()
			{
				refCounts--;
				refCounts = Mathf.Max(0, refCounts);
				ImageManager.instance.imagesToCheckGC.Add(this);
			}

			/// <summary>
			/// Aborting the loader also returns its slot through OnAbort, and removing the entry
			/// from its category makes later requests build and load a new one.
			/// </summary>
			public void InternalDestroy()
			{
				destroying = true;
				if (loader != null)
				{
					loader.Abort();
				}
				if (image != null)
				{
					GameObject.DestroyImmediate(image);
				}
				this.rawImage = null;
				category.RemoveCachedImage(fileName);

			}

			/// <summary>
			/// Loads in stages: AsyncThread reads the disk copy, then OnMainThread keeps those
			/// bytes or downloads and stores them, polling a shared state field between frames.
			/// </summary>
			private class CachedImageThreadLoader : FGAsyncTask
			{
				enum ImageLoaderThreadSate
				{
					LOAD_FROM_DISK,
					LOAD_FROM_DISK_FINISHED,
					LOAD_FROM_WEB,
					LOAD_FROM_WEB_FINISHED,
					DONE
				}


				private CachedImage cachedImage;
				private byte[] imageDataFromDisk;
				WWW pictureRequest = null;

				ImageLoaderThreadSate currentLoadingState;

				public CachedImageThreadLoader(MonoBehaviour executor, CachedImage imageToLoad) : base(executor)
				{
					cachedImage = imageToLoad;
				}

				protected override void OnAbort()
				{
					currentLoadingState = ImageLoaderThreadSate.DONE;
					if (pictureRequest != null)
					{
						pictureRequest.Dispose();
					}
					cachedImage.loader = null;
					cachedImage.loadInProgress = false;
					cachedImage.rawImage = null;
					cachedImage.image = null;
					lock (ImageManager.instance.threadCounterLock)
					{
						ImageManager.instance.currentThreadsCount = Math.Max(0, ImageManager.instance.currentThreadsCount - 1);
					}
				}

				protected override void AsyncThread()
				{
					LoadFromHardDisk();
					currentLoadingState = ImageLoaderThreadSate.LOAD_FROM_DISK_FINISHED;
				}

				protected override IEnumerator OnMainThread()
				{


					while (currentLoadingState != ImageLoaderThreadSate.DONE)
					{
						switch (currentLoadingState)
						{
							case ImageLoaderThreadSate.LOAD_FROM_DISK_FINISHED:
								// Null means the disk copy was missing, older than wanted or
								// unreadable, so the image is fetched from the network.
								if (imageDataFromDisk == null)
								{
									currentLoadingState = ImageLoaderThreadSate.LOAD_FROM_WEB;
									pictureRequest = new WWW(cachedImage.GetNetworkURL());
									pictureRequest.threadPriority = ThreadPriority.Low;
								}
								else
								{
									// A file name ending in .png in any case gives .png, any other
									// gives .jpg.
									cachedImage.format = cachedImage.fileName.ToUpper().EndsWith(".PNG") ? ".png" : ".jpg";
									cachedImage.rawImage = imageDataFromDisk;
									currentLoadingState = ImageLoaderThreadSate.DONE;
								}
								break;
							case ImageLoaderThreadSate.LOAD_FROM_WEB:
								yield return pictureRequest;
								currentLoadingState = ImageLoaderThreadSate.LOAD_FROM_WEB_FINISHED;
								break;
							case ImageLoaderThreadSate.LOAD_FROM_WEB_FINISHED:
								if (pictureRequest.error == null)
								{
									cachedImage.rawImage = pictureRequest.bytes;
									cachedImage.format = cachedImage.fileName.ToUpper().EndsWith(".PNG") ? ".png" : ".jpg";
									StoreImageInHardDisk(cachedImage.rawImage);
								}
								currentLoadingState = ImageLoaderThreadSate.DONE;
								break;
							default:
								yield return 0;
								break;
						}
					}
					cachedImage.loader = null;
					cachedImage.loadInProgress = false;

					lock (ImageManager.instance.threadCounterLock)
					{
						ImageManager.instance.currentThreadsCount = Math.Max(0, ImageManager.instance.currentThreadsCount - 1);
					}
				}

				private void LoadFromHardDisk()
				{
					try
					{
						// A local version of -1 means no record, so the disk is read only when the
						// recorded version is at least the wanted one; local 2, wanted 3 goes to
						// the web.
						if (ImageManager.GetInstance().GetImageVersion(cachedImage.GetCategory().GetCategoryName(), cachedImage.GetFilename()) >= cachedImage.version)
						{
							imageDataFromDisk = System.IO.File.ReadAllBytes(cachedImage.GetLocalURL());
						}
					}
					catch (Exception /*due to I/O Input Output exception*/)
					{
					}

				}


				/// <summary>
				/// If the write throws, no version is recorded, so the next load fetches from the
				/// web again.
				/// </summary>
				private void StoreImageInHardDisk(byte[] rawImage)
				{
					try
					{
						System.IO.File.WriteAllBytes(cachedImage.GetLocalURL(), rawImage);
						ImageManager.GetInstance().SetImageVersion(cachedImage.GetCategory().GetCategoryName(), cachedImage.GetFilename(), cachedImage.version, cachedImage.format);
						ImageManager.GetInstance().WriteVersions();
					}
					catch (Exception /*due to I/O Input Output exception*/)
					{
					}
				}
			}
		}
	}





	public void DownloadImage(string categoryName, string fileName, int version = 1, string format = "png", string customURL = null)
	{
		if (IsImageStored(categoryName, fileName, format))
		{
			return;
		}
		// Taking the cached image starts its load and holds one reference while it sits in the
		// queue.
		CategoryImage.CachedImage cachedImage = GetCategory(categoryName).GetCachedImage(fileName, version, format, customURL);
		preDownloadingQueue.Enqueue(cachedImage);
	}

	public bool IsDownloadingFinished()
	{
		// Checks only the head: one still loading returns false at once, while finished heads,
		// failed ones included, are released and dequeued. Callers poll until it returns true.
		while (preDownloadingQueue.Count > 0)
		{
			CategoryImage.CachedImage cachedImage = preDownloadingQueue.Peek();
			if (cachedImage.IsLoading())
			{
				return false;
			}
			else
			{
				cachedImage.Free();
				preDownloadingQueue.Dequeue();
			}
		}
		return preDownloadingQueue.Count == 0;
	}


	public int GetImageVersion(string categoryName, string fileName)
	{
		return versionManager.GetImageVersion(categoryName, fileName);
	}

	public void SetImageVersion(string categoryName, string fileName, int newVersion, string format = "png")
	{
		versionManager.SetImageVersion(categoryName, fileName, newVersion, format);
	}

	public int GetImageServerVersion(string categoryName, string fileName)
	{
		string mergedFilename = categoryName + "/" + fileName;
		if (versionByImageFromServer.ContainsKey(mergedFilename))
		{
			return versionByImageFromServer[mergedFilename];
		}
		return 1;

	}

	public bool IsImageStored(string categoryName, string fileName, string format = "png")
	{
		// Names that do not split into exactly two parts on '.' get '.' + format appended: hero
		// becomes hero.png, while a.b.png becomes a.b.png.png.
		string[] filenameSplit = fileName.Split('.');

		if (filenameSplit.Length != 2)
		{
			fileName += "." + format;
		}
		int serverVersionOfImage = instance.GetImageServerVersion(categoryName, fileName);
		
		int localversion = GetInstance().GetImageVersion(categoryName, fileName);
		
		// Versions must match exactly; with no local record (-1) and no server entry (1) the image
		// counts as not stored.
		if (localversion != serverVersionOfImage)
		{
			return false;
		}
		return true;
	}

	public void SetImageServerVersion(string categoryName, string fileName, int version)
	{
		string mergedFilename = categoryName + "/" + fileName;
		versionByImageFromServer[mergedFilename] = version;
	}

	public void LoadServerVersion(object datas)
	{
		Debug.Log("[ImageManager] LoadServerVersion");
		// datas must be an ArrayList of Hashtables; each entry overwrites the server version
		// stored for category/name.
		foreach (Hashtable image in (ArrayList)datas)
		{
			SetImageServerVersion(image.getString("category"), image.getString("name"), image.getInt("version"));
		}
	}



	
	private static ImageManager _instance;

	public static ImageManager instance
	{
		get { return _instance; }
	}

	private void ReadVersions()
	{
		versionManager.ReadVersions();

	}

	public void WriteVersions()
	{
		versionManager.WriteVersions();
	}

	public void FreeCachedImage(string categoryName, string ID)
	{
		GetCategory(categoryName).FreeCachedImage(ID);
	}

	public Texture2D GetImage(string categoryName, string fileName, int version, string format = "png")
	{
		// Every call takes a reference the caller must free, and returns null while the image is
		// still loading.
		return GetCategory(categoryName).GetCachedImage(fileName, version, format).GetImage();
	}

	public CategoryImage GetCategory(string categoryName)
	{
		CategoryImage category;
		if (!categories.TryGetValue(categoryName, out category))
		{
			category = new CategoryImage(categoryName);
			categories.Add(categoryName, category);
		}

		return category;
	}

	public int GetCategoryCount()
	{
		return categories.Count;
	}


	public static ImageManager GetInstance()
	{
		return instance;
	}
	/// <summary>
	/// Destroys images freed since the last frame whose count is still 0, then clears the set.
	/// </summary>
	void LateUpdate()
	{
		if (imagesToCheckGC.Count > 0)
		{
			List<CategoryImage.CachedImage> imagesToRemove = new List<CategoryImage.CachedImage>();
			foreach (CategoryImage.CachedImage image in imagesToCheckGC)
			{
				if (image.GetReferencesCount() <= 0)
				{
					imagesToRemove.Add(image);
				}
			}

			foreach (CategoryImage.CachedImage image in imagesToRemove)
			{
				image.InternalDestroy();
			}
			imagesToCheckGC.Clear();
		}
	}
}
