/*
 * Deletes files in a directory that were last written more than ten days ago, on a background
 * thread. The singleton starts with mIsReady set; run(path) stores the directory and calls run().
 * RunOnMainThread starts a sweep only while mIsReady is set, clearing it first. The worker
 * catalogs each file's last-write time, deletes stale files, enqueues a completion message, and
 * sets the flag back in a finally block even when a step throws.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.IO;

public class EvleniaApiPersistentStorageManager : EvleniaApiBase
{
	#region globals
	const int mStaleThresholdInDays = 10;
	
	private Dictionary<string, DateTime> mPersistentFiles;
	private string mPersistentPath;
	private bool mIsReady = false;
	#endregion
	
	#region singleton
	protected EvleniaApiPersistentStorageManager() {
	}
	private static EvleniaApiPersistentStorageManager mInstance = null;
	public static EvleniaApiPersistentStorageManager instance
	{
		get
		{
			if( mInstance == null )
			{
				mInstance = new EvleniaApiPersistentStorageManager();
				mInstance.mIsReady = true;
			}
			return mInstance;
		}
	}
	#endregion
	
	public void run(string persistentPath) {
		mPersistentPath = persistentPath;
		run ();
	}

	protected override void RunOnMainThread() {
		if (mIsReady) {
			// A fresh dictionary for each sweep keeps Add from failing on paths catalogued by an
			// earlier sweep.
			mPersistentFiles = new Dictionary<string, DateTime>();
			mIsReady = false;
			new Thread (() => {
				worker ();
			}).Start ();
		}
	}
	
	private void worker()
	{
		try {
			catalogPersistentStore();
			removeStaleFiles();
			
			List<string> valList = new List<string>();
			valList.Add("{\"message\": \"Persistent storage sweep completed.\"}");
			this.Enqueue(valList);
		} finally {
			mIsReady = true;
		}
	}
	
	private void catalogPersistentStore()
	{
		List<string> fileNames = new List<string>(Directory.GetFiles(mPersistentPath));
		foreach(string filePath in fileNames)
		{
			mPersistentFiles.Add(filePath, File.GetLastWriteTime(filePath));
		}
	}
	
	private void removeStaleFiles()
	{
		DateTime currentTime = DateTime.Now;
		DateTime oldestFileWriteTime = currentTime;
		int deleteCount = 0;
		foreach( KeyValuePair<string, DateTime> kvp in mPersistentFiles)
		{
			// Example: a file written 12 days ago expired 2 days ago, which is before now, so it
			// is deleted; a file written 3 days ago expires in 7 days and is kept.
			DateTime expiryTime = kvp.Value.AddDays(mStaleThresholdInDays);
			if (expiryTime < currentTime) {
				FileInfo fileInfo = new FileInfo(kvp.Key);
				fileInfo.Delete();
				deleteCount++;
			}
			else if (kvp.Value < oldestFileWriteTime)
			{
				oldestFileWriteTime = kvp.Value;
			}
		}
	}

}
