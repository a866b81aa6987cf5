/*
 * Loads textures for callers from a disk cache or the web, and writes fresh downloads back to the
 * cache. RequestImage queues a request; a disk coroutine checks each URL against the cached file
 * list and either reads the file or hands the request to a web coroutine. Update polls started
 * requests, delivers at most one finished texture per frame to its delegate, and saves cached
 * downloads a few at a time. Cancelling only marks a request, and the sending and polling steps
 * then drop it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Collections;
using System.Text.RegularExpressions;
using System.Text;
using System.Security.Cryptography;

public class ImageManager : MonoBehaviour {

	public delegate void RequestResponsDel (Texture2D texture);
	/// <summary>
	/// Upper bound on cache files written per Update; a value of zero or less turns saving off.
	/// </summary>
	public int imageSavesPerFrame;

	public class ImageRequest {
		public WWW request;
		public string url;
		public RequestResponsDel responseDelegate;
		public MonoBehaviour requester;
		public bool useCache;
	}

	static ImageManager _instance;
	string persistentDataPath;

	List<ImageRequest> diskRequestsToSend = new List<ImageRequest>();
	List<ImageRequest> webRequestToSend = new List<ImageRequest>();
	List<ImageRequest> imageRequestsOut = new List<ImageRequest>();

	/// <summary>
	/// These flags stop a second copy of a coroutine from starting while one is still draining its
	/// list.
	/// </summary>
	bool isSendingWebRequests;
	bool isSendingDiskRequests;
	bool isProcessingWebResponses;

	Queue<ImageRequest> filesToSave = new Queue<ImageRequest>();
	List<string> storedFilePaths = new List<string>();

	List<ImageRequest> cancelledRequests = new List<ImageRequest>();

	public static ImageManager instance {
		get {
			return _instance;
		}
	}

	/// <summary>
	/// Only the first instance becomes the singleton; each later copy destroys its whole
	/// GameObject.
	/// </summary>
	void Awake() {
		if (_instance != null) {
			Destroy(gameObject);
			return;
		}

		_instance = this;
	}

	void Start() {
	  RefreshImageCache();
	}
	
	/// <summary>
	/// Any 8x8 texture counts as a failed load, including a real 8x8 image.
	/// </summary>
	public static bool IsBad( Texture2D tex ) {
		return tex.width == 8 && tex.height == 8;
	}
  
 	IEnumerator RequestImagesFromWeb() {
		while( (webRequestToSend.Count > 0) ) {
			isSendingWebRequests = true;
			// Requests are inserted at index 0 and taken from the end, so each list is served
			// first in, first out.
			ImageRequest ir = webRequestToSend[webRequestToSend.Count-1];
			webRequestToSend.RemoveAt (webRequestToSend.Count-1);
			if( cancelledRequests.Contains(ir) ) {
				cancelledRequests.Remove(ir);
			} else if(ir.requester != null) {
				imageRequestsOut.Add(ir);
				ir.request = new WWW (ir.url);
				ir.request.threadPriority = ThreadPriority.Low;
				// Only a started request waits for the end of the frame, so skipped requests cost
				// no frame and at most one download starts per frame.
				yield return new WaitForEndOfFrame();
			}
		}
		isSendingWebRequests = false;
	} 

	IEnumerator RequestImagesFromDisk() {
		while( (diskRequestsToSend.Count > 0) ) {
			isSendingDiskRequests = true;
			ImageRequest ir = diskRequestsToSend[diskRequestsToSend.Count-1];
			diskRequestsToSend.RemoveAt (diskRequestsToSend.Count-1);

			if( cancelledRequests.Contains(ir) ) {
				cancelledRequests.Remove(ir);
			} else if(ir.requester != null) {
				string diskFilePath = GetFilePath(ir.url);

		    // Only the in-memory list is checked, not the file system, so files written by other
		    // means count only after RefreshImageCache.
		    bool fileExists = (storedFilePaths.Contains (diskFilePath));
				if( fileExists ) {
					imageRequestsOut.Add(ir);
					ir.request = new WWW ("file://"+(diskFilePath));
					ir.request.threadPriority = ThreadPriority.Low;
				} else {
					// A cache miss moves the request to the web queue with useCache still set, so
					// the download is saved later.
					webRequestToSend.Insert(0, ir);					
					CheckStartWebRequests();
				}
				yield return new WaitForEndOfFrame();
			}
		}
		isSendingDiskRequests = false;
	}
	
	void ProcessImageRequestResponses() {
		// Cancelled entries are dropped without stopping the scan, but the break below ends it
		// after the first finished request.
		for( int i=imageRequestsOut.Count-1; i>=0; --i ) {
			ImageRequest ir = imageRequestsOut[i];
			if( cancelledRequests.Contains(ir) ) {
				cancelledRequests.Remove(ir);
				imageRequestsOut.RemoveAt(i);
			} else if( ir.request.isDone ) {
				imageRequestsOut.RemoveAt(i);
				bool isBad = false;
				Texture2D tex = null;
				if( !string.IsNullOrEmpty(ir.request.error) ) {
					isBad = true;
				}else {
					tex = ir.request.textureNonReadable;
					isBad = IsBad(tex);
				}

				// The delegate receives null for errors and bad textures; a requester that has
				// since been destroyed compares equal to null and gets no call.
				if( ir.requester != null ) {
					ir.responseDelegate(isBad?null:tex);
				}
				
				if( !isBad && ir.useCache ) {
					filesToSave.Enqueue(ir);
				}

				break;
			}
		}
	}
	
	void Update() {
		ProcessImageRequestResponses();

		// The bound is recomputed as the queue shrinks: with 3 saves per frame and 3 queued, two
		// files are written now and one next frame.
		for( int i=0; i<Mathf.Min (imageSavesPerFrame, filesToSave.Count); ++i) {
			ImageRequest ir = filesToSave.Dequeue();
			string diskFilePath = GetFilePath(ir.url);
			if( ir.request.bytes.Length > 0 ) {
				File.WriteAllBytes(diskFilePath, ir.request.bytes);
				storedFilePaths.Add(diskFilePath);
			}
		}

		// Cancel marks are kept until every queue is empty, because a marked request may still sit
		// in one of them.
		if( cancelledRequests.Count > 0 && diskRequestsToSend.Count == 0 && imageRequestsOut.Count == 0 && webRequestToSend.Count == 0) {
			cancelledRequests.Clear();
		}
	}
	
	public ImageRequest RequestImage(MonoBehaviour requester, string imageURL, RequestResponsDel responseDelegate, bool useCache = true) {
		if (imageURL == null) {
			imageURL = string.Empty;
		}

		ImageRequest req = new ImageRequest ();
		req.url = imageURL;
		req.responseDelegate = responseDelegate;
		req.requester = requester;
    req.useCache = useCache;
    
    if (useCache) {
			diskRequestsToSend.Insert(0, req);
			CheckStartDiskRequests();
    } else {
			webRequestToSend.Insert(0, req);
			CheckStartWebRequests();
    }

    return req;
	}
	
	public void CancelRequest(ImageRequest ir) {
		if( ir == null ) {
			return;
		}
		// Only marks the request; it is removed when a coroutine or the response scan next reaches
		// it.
		cancelledRequests.Add(ir);
	}
	
	public void CancelRequestsOf( MonoBehaviour mb ) {
		for( int i=0; i<diskRequestsToSend.Count; ++i ) {
			if( diskRequestsToSend[i].requester == mb ) {
				cancelledRequests.Add(diskRequestsToSend[i]);
			}
		}

		for( int i=0; i<webRequestToSend.Count; ++i ) {
			if( webRequestToSend[i].requester == mb ) {
				cancelledRequests.Add(webRequestToSend[i]);
			}
		}

		for( int i=0; i<imageRequestsOut.Count; ++i ) {
			if( imageRequestsOut[i].requester == mb ) {
				cancelledRequests.Add(imageRequestsOut[i]);
			}
		}
	}

	public void ClearImageCache() {
		// Deletes every file directly in the persistent data folder, not only the images this
		// class saved.
		DirectoryInfo di = new DirectoryInfo( Application.persistentDataPath + "/");
		FileInfo[] cacheFiles = di.GetFiles();

		foreach( FileInfo file in cacheFiles ) {
			file.Delete();
		}
		storedFilePaths.Clear();
	}

	public void RefreshImageCache() {
		// Directory.GetFiles joins each result to the given path, so entries have the same
		// "path/name" form that GetFilePath builds.
		storedFilePaths = new List<string>(Directory.GetFiles(Application.persistentDataPath + "/"));
	}
	
	/// <summary>
	/// URLs with a matched eclipid use its value, e.g. "e123"; other URLs with a query use GetHashCode,
	/// which is not guaranteed stable across runtimes; plain URLs use an MD5 hex name.
	/// </summary>
	string GetFilePath( string imageUrl ) {
		string filename;
		if( imageUrl.Contains("eclipid") ) {

		  string regex = @"^(.*)\?(eclipid=e\d+)\&(.*)";
		  Match match = Regex.Match(imageUrl, regex);
		  // Without a match, Groups[2] is empty, and the URL's hash is used as for other queries.
		  filename = match.Groups[2].Value.Replace("eclipid=", string.Empty);
		  if (filename.Length == 0) filename = imageUrl.GetHashCode().ToString();
		} else if ( imageUrl.Contains("?") ) {
			filename = imageUrl.GetHashCode().ToString();
		} else {
			filename = CalculateMD5Hash( imageUrl );
	  }
    if (string.IsNullOrEmpty(persistentDataPath)) {
			persistentDataPath = Application.persistentDataPath + "/";
    }
    return persistentDataPath + filename;
	}
	
	public string CalculateMD5Hash(string input) {
	  MD5 md5 = MD5.Create();
	  byte[] inputBytes = System.Text.Encoding.ASCII.GetBytes(input);
	  byte[] hash = md5.ComputeHash(inputBytes);
	  StringBuilder sb = new StringBuilder();
	  for (int i = 0; i < hash.Length; i++) {
	    // X2 gives two uppercase hex digits per byte, which makes a 32-character name from the
	    // 16-byte hash.
	    sb.Append(hash[i].ToString("X2"));
	  }
	  return sb.ToString();
	}

	void CheckStartDiskRequests() {
		if( !this.isSendingDiskRequests ) {
			this.StartCoroutine(RequestImagesFromDisk());
		}
	}

	void CheckStartWebRequests() {
		if( !this.isSendingWebRequests ) {
			this.StartCoroutine(RequestImagesFromWeb());
		}
	}
}
