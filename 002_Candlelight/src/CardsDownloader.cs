/*
 * Downloads card artwork in the background, one task per card group of three cards. StartDownloads
 * makes a task for each group in the Pokedex order, then CoroutineExecuteTasks starts them in
 * random order with a cap on how many run at once. Each task first issues requests for the icon
 * ("shibi") and background ("cards_bg") images that are outdated or missing, then waits for each,
 * writes the successful ones to persistent storage and records their version with ImageManager.
 * Progress is averaged over request slots and over tasks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class CardsDownloader {

	public class CardDownloadTask{
		private int cardGroupID;
		private WWW[] iconRequests;
		private WWW[] cardRequests;
		/// <summary>
		/// Set only after every slot has been waited on and disposed; the scheduler polls it
		/// through IsDone.
		/// </summary>
		private bool done = false;

		public CardDownloadTask(int cardGroupID) {
			this.cardGroupID = cardGroupID;
		}

		public void Start(MonoBehaviour executor) {
			executor.StartCoroutine(CoroutineDownload(executor));
		}

		/// <summary>
		/// Shared by all tasks, so only one CoroutineSaveTexture writes a file and the version
		/// table at a time; the others wait frame by frame.
		/// </summary>
		private static bool storageFree = true;

		private IEnumerator CoroutineDownload(MonoBehaviour executor) {
			iconRequests = new WWW[3];
			cardRequests = new WWW[3];
			CardData[] cardsGroup = Pokedex.GetInstance().getCardGroup(cardGroupID);
			string networkURL = GameManager.instance.config.url_root_image;
			for(int j=0;j<3;j++){
				// An image is fetched when its recorded version is below the card's, or when the
				// version is current but the file is absent; otherwise its slot stays null.
				if(ImageManager.instance.GetImageVersion ("shibi", cardsGroup[j].GetID () + ".png") < cardsGroup[j].GetVersion()){
					iconRequests [j] = new WWW (networkURL + "/shibi/" + cardsGroup [j].GetID () + ".png");
					iconRequests [j].threadPriority = ThreadPriority.Low;
					yield return 0;	
				}else if (!File.Exists (Application.persistentDataPath + "/" + ImageManager.instance.LocalPictureRelativePath + "/" + "shibi" + "/" + cardsGroup [j].GetID () + ".png")) {
					iconRequests [j] = new WWW (networkURL + "/shibi/" + cardsGroup [j].GetID () + ".png");
					iconRequests [j].threadPriority = ThreadPriority.Low;
					yield return 0;
				}
				if(ImageManager.instance.GetImageVersion ("cards_bg", cardsGroup[j].GetID () + ".png") < cardsGroup[j].GetVersion()){
					cardRequests [j] = new WWW (networkURL + "/cards_bg/" + cardsGroup [j].GetID () + ".png");
					cardRequests [j].threadPriority = ThreadPriority.Low;
					yield return 0;
				} else if(!File.Exists (Application.persistentDataPath + "/" + ImageManager.instance.LocalPictureRelativePath + "/" + "cards_bg" + "/" + cardsGroup [j].GetID () + ".png")) {
					cardRequests [j] = new WWW (networkURL + "/cards_bg/" + cardsGroup [j].GetID () + ".png");
					cardRequests [j].threadPriority = ThreadPriority.Low;
					yield return 0;
				}

			}

			// All requests are already running, so this loop waits on them in order; a failed
			// request is not saved but is still disposed.
			for (int j = 0; j < 3; j++) {
				if (iconRequests [j] != null) {
					yield return iconRequests [j];
					if(iconRequests[j].error == null){
						byte[] textureBytes = iconRequests[j].bytes;
						yield return 0;
						yield return executor.StartCoroutine(CoroutineSaveTexture("shibi", cardsGroup[j].GetID(), cardsGroup[j].GetVersion(), textureBytes, true));
						yield return 0;
					}
					iconRequests [j].Dispose ();
					iconRequests [j] = null;
				}

				if (cardRequests [j] != null) {
					yield return cardRequests [j];
					if(cardRequests[j].error == null){
						byte[] textureBytes = cardRequests[j].bytes;
						yield return 0;
						yield return executor.StartCoroutine(CoroutineSaveTexture("cards_bg", cardsGroup[j].GetID(), cardsGroup[j].GetVersion(), textureBytes, true));
						yield return 0;
					}
					cardRequests [j].Dispose ();
					cardRequests [j] = null;
				}
			}

			done = true;
		}

		private IEnumerator CoroutineSaveTexture(string categoryName, int imageID, int version, byte[] textureBytes, bool png) {
			FGAsyncFile file = new FGAsyncFile();
			file.SetPriority (System.Threading.ThreadPriority.Lowest);
			while (!storageFree) {
				yield return 0;
			}
			storageFree = false;
			yield return 0;

			if (png) {
				file.WriteBytes (Application.persistentDataPath + "/" + 
					ImageManager.instance.LocalPictureRelativePath + "/" + 
					categoryName + "/" + imageID + ".png",textureBytes);
			} else {
				file.WriteBytes (Application.persistentDataPath + "/" + 
					ImageManager.instance.LocalPictureRelativePath + "/" + 
					categoryName + "/" + imageID + ".jpg",textureBytes);
			}

			while (file.IsBusy ()) {
				yield return 0;
			}

			// The version is recorded under the ".png" name whichever extension was written, and
			// the whole table is written out after each image.
			ImageManager.instance.SetImageVersion (categoryName, imageID + ".png", version, png ? "png" : "jpg");
			ImageManager.instance.WriteVersions ();
			file.Dispose ();
			yield return 0;
			storageFree = true;
		}

		public bool IsDone() {
			return done;
		}

		public int GetCardGroupID() {
			return cardGroupID;
		}

		public float GetProgress() {
			// Before the download coroutine has allocated the arrays, the task reports 0.
			if (iconRequests == null || cardRequests == null) {
				return 0f;
			}

			float progress = 0f;
			for (int i = 0; i < iconRequests.Length; i++) {
				// A null slot counts as complete, since it needed no download or was already saved
				// and cleared; e.g. 2 null slots and 4 requests at 0.5 give (2 + 2) / 6 ≈ 0.67.
				progress += iconRequests [i] == null ? 1f : iconRequests [i].progress;
			}

			for (int i = 0; i < cardRequests.Length; i++) {
				progress += cardRequests [i] == null ? 1f : cardRequests [i].progress;
			}

			return progress / (iconRequests.Length + cardRequests.Length);
		}
	}

	private bool done = false;

	private Dictionary<int, CardDownloadTask> downloads = new Dictionary<int, CardDownloadTask>();

	public void StartDownloads(MonoBehaviour executor) {
		List<int> cardGroupsOrder = Pokedex.GetInstance().GetCardGroupsOrder();

		for (int i = 0; i < cardGroupsOrder.Count; i++) {
			CardDownloadTask task = new CardDownloadTask(cardGroupsOrder[i]);
			// Dictionary.Add throws if the order lists a group id twice.
			downloads.Add(cardGroupsOrder[i], task);
		}

		executor.StartCoroutine (CoroutineExecuteTasks(executor));
	}

	private List<CardDownloadTask> activeTasks = new List<CardDownloadTask>();

	private IEnumerator CoroutineExecuteTasks(MonoBehaviour executor) {
		List<CardDownloadTask> taskToStart = new List<CardDownloadTask> ();
		taskToStart.AddRange (downloads.Values);

		List<CardDownloadTask> tasksToRemoveFromList = new List<CardDownloadTask> ();
		while (taskToStart.Count > 0 || activeTasks.Count > 0) {

			tasksToRemoveFromList.Clear ();

			foreach (CardDownloadTask activeTask in activeTasks) {
				if (activeTask.IsDone ()) {
					tasksToRemoveFromList.Add (activeTask);
				}
			}

			foreach (CardDownloadTask taskToRemove in tasksToRemoveFromList) {
				activeTasks.Remove (taskToRemove);
			}

			// Up to twice the processor count run at once; e.g. 4 cores with 3 active tasks allow
			// min(5, remaining) new starts.
			int nbTaskToRun = Mathf.Min (SystemInfo.processorCount * 2 - activeTasks.Count, taskToStart.Count);
			for (int i = 0; i < nbTaskToRun; i++) {
				int randomCard = Random.Range (0, taskToStart.Count);
				activeTasks.Add (taskToStart [randomCard]);
				taskToStart [randomCard].Start (executor);
				taskToStart.RemoveAt (randomCard);
				yield return 0;
			}

			yield return 0;
		}

		done = true;
	}

	public CardDownloadTask GetCardGroupDownloadTask(int cardGroupID) {
		return downloads [cardGroupID];
	}

	public bool isDone() {
		return done;
	}

	public float GetProgress() {
		float progress = 0f;

		foreach (CardDownloadTask task in downloads.Values) {
			progress += task.GetProgress ();
		}

		// With no tasks this divides zero by zero and gives NaN.
		return progress / downloads.Values.Count;
	}

}
