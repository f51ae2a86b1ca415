// Stand-in for Amazon GameCircle's AGSWhispersyncClient (Unity plugin): no game data while the service is not ready; Synchronize has nothing to send.
using System;

public static class AGSWhispersyncClient
{
	public static event Action OnNewCloudDataEvent;
	public static event Action OnDataUploadedToCloudEvent;
	public static event Action OnThrottledEvent;
	public static event Action OnDiskWriteCompleteEvent;
	public static event Action OnFirstSynchronizeEvent;
	public static event Action OnAlreadySynchronizedEvent;
	public static event Action OnSyncFailedEvent;

	static AGSGameDataMap gameData;

	public static AGSGameDataMap GetGameData()
	{
		if (!AGSClient.IsServiceReady())
			return null;
		if (gameData == null)
			gameData = new AGSGameDataMap();
		return gameData;
	}

	public static void Synchronize()
	{
	}
}
