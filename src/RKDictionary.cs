/*
 * Holds shared folder paths under the app's persistent data directory, each ending in a slash so
 * that file names can be appended directly.
 */
using UnityEngine;

public static class RKDictionary {
	public static string savePath = Application.persistentDataPath+"/SavedRecords/";
	public static string DownloadPath = Application.persistentDataPath+"/Downloads/";

	public static string storageAddress = "https://storage.backtory.com/sample-bucket/";
}
