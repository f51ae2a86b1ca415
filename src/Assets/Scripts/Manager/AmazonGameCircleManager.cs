/*
 * Wraps GameCircle cloud saving in a persistent singleton. Awake starts the client on Kindle
 * devices and switches any other device to local mode. Initialize fetches the data map lazily on
 * first use. Load, save and remove each work on one syncable string per key and then request a
 * sync. When _useLocal is set or there is no internet they do nothing or return empty. Cloud
 * events run CheckingConflict and set _whispersyncReady.
 */
using UnityEngine;
using System.Collections.Generic;

public class AmazonGameCircleManager : MonoBehaviour {
	private static AmazonGameCircleManager _instance;

	#region Public Parameters & Read Only Parameters
	/// <summary>
	/// Reuses an instance in the scene, else an object named AmazonGameCircleManager; if neither
	/// exists it creates that object with a GameCircleManager and adds this component.
	/// </summary>
	public static AmazonGameCircleManager Instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType<AmazonGameCircleManager>();
				if (_instance == null) {
					GameObject obj = GameObject.Find("AmazonGameCircleManager");
					if (obj == null) {
						obj = new GameObject("AmazonGameCircleManager");
						obj.AddComponent<GameCircleManager>();
					}
					_instance = obj.AddComponent<AmazonGameCircleManager>();
				}
			}
			
			return _instance;
		}
	}

	public bool isServiceReady {
		get {
			if (_useLocal) {
				return true;
			}

			return AGSClient.IsServiceReady();
		}
	}

	/// <summary>
	/// Returns true when offline or in local mode; otherwise it calls Initialize and is true once
	/// the data map has been obtained.
	/// </summary>
	public bool isDataMapReady {
		get {
			if (_useLocal || Application.internetReachability == NetworkReachability.NotReachable) {
				return true;
			}

			Initialize();
			return _dataMap != null;
		}
	}

	/// <summary>
	/// When online, _whispersyncReady becomes true only after a new-cloud-data or uploaded-to-cloud
	/// event has arrived.
	/// </summary>
	public bool isWhispersyncReady {
		get {
			if (_useLocal || Application.internetReachability == NetworkReachability.NotReachable) {
				return true;
			}

			return _whispersyncReady;
		}
	}
	#endregion

	#region Public Functions
	/// <summary>
	/// Returns at once if the data map exists, so the handlers are subscribed only once. If
	/// GetGameData returns null, nothing is subscribed and a later call tries again.
	/// </summary>
	public void Initialize() {
		if (_dataMap != null) {
			return;
		}

		_dataMap = AGSWhispersyncClient.GetGameData();
		if (_dataMap != null) {
			AGSWhispersyncClient.OnNewCloudDataEvent += OnNewCloudData;
			AGSWhispersyncClient.OnDataUploadedToCloudEvent += OnDataUploadedToCloud;
			AGSWhispersyncClient.OnThrottledEvent += OnThrottled;
			AGSWhispersyncClient.OnDiskWriteCompleteEvent += OnDiskWriteComplete;
			AGSWhispersyncClient.OnFirstSynchronizeEvent += OnFirstSynchronize;
			AGSWhispersyncClient.OnAlreadySynchronizedEvent += OnAlreadySynchronized;
			AGSWhispersyncClient.OnSyncFailedEvent += OnSyncFailed;
	
		}
	}

	/// <summary>
	/// Returns string.Empty when offline, in local mode, when there is no data map, or when the key
	/// has no value.
	/// </summary>
	public string LoadPlayerData(string key) {
		if (_useLocal || Application.internetReachability == NetworkReachability.NotReachable) {
			return string.Empty;
		}
		
		if (_dataMap == null) {
			Initialize();
		}
		
		if (_dataMap != null) {
			AGSSyncableDeveloperString syncableStr = _dataMap.getDeveloperString(key);
			if (syncableStr != null && syncableStr.getValue() != null) {
				return syncableStr.getValue();
				
			} else {
				return string.Empty;
			}
			
		} else {
			return string.Empty;
		}
	}
	
	public void RemovePlayerData(string key) {
		if (_useLocal || Application.internetReachability == NetworkReachability.NotReachable) {
			return;
		}
		
		if (_dataMap == null) {
			Initialize();
		}
		
		if (_dataMap != null) {
			AGSSyncableDeveloperString syncableStr = _dataMap.getDeveloperString(key);
			if (syncableStr != null) {
				// Rather than deleting the key, this overwrites it with the Base64 of a newly
				// constructed UserData serialized by BinaryFormatter, then syncs.
				System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter ();
				System.IO.MemoryStream ms = new System.IO.MemoryStream();
				
				bf.Serialize(ms, new UserData());
							
				string result = System.Convert.ToBase64String(ms.ToArray());
				syncableStr.setValue(result);
				AGSWhispersyncClient.Synchronize();
			}
			
		} 
	}
	
	public void SavePlayerData(string key, string serializeData) {
		if (_useLocal || Application.internetReachability == NetworkReachability.NotReachable) {
			return;
		}
		
		if (_dataMap == null) {
			Initialize();
		}
		
		if (_dataMap != null) {
			AGSSyncableDeveloperString syncableStr = _dataMap.getDeveloperString(key);
			if (syncableStr != null) {
				syncableStr.setValue(serializeData);
				AGSWhispersyncClient.Synchronize();
			}
			
		} 
	}
	#endregion
	
	#region Private Functions
	private void Awake() {
		DontDestroyOnLoad(gameObject);
		// Only a Kindle starts the client with leaderboards, achievements and Whispersync enabled.
		if (AndroidPhoneOrTablet.IsDeviceAKindle()) {
			AGSClient.ServiceReadyEvent += ServiceReadyHandler;
			AGSClient.ServiceNotReadyEvent += ServiceNotReadyHandler;
			_usesLeaderboards = true;
			_usesAchievements = true;
			_usesWhispersync = true;
			AGSClient.Init(_usesLeaderboards, _usesAchievements, _usesWhispersync);
			
		} else {
			_useLocal = true;
		}
	}
	
	/// <summary>
	/// Forces local mode for the rest of the session; both handlers unsubscribe so neither runs
	/// again.
	/// </summary>
	private void ServiceNotReadyHandler(string error) {
		Debug.Log("Service is not ready = " + error);
		_useLocal = true;
		
		AGSClient.ServiceReadyEvent -= ServiceReadyHandler;
		AGSClient.ServiceNotReadyEvent -= ServiceNotReadyHandler;
	}
	
	private void ServiceReadyHandler() {
		Debug.Log("Service is ready");
		
		AGSClient.ServiceReadyEvent -= ServiceReadyHandler;
		AGSClient.ServiceNotReadyEvent -= ServiceNotReadyHandler;
	}
	
	private void OnNewCloudData() {
		CheckingConflict();
		
		Debug.Log("OnNewCloudData");
		_whispersyncReady = true;
	}
	
	private void OnDataUploadedToCloud() {
		CheckingConflict();
		
		Debug.Log("OnDataUploadedToCloud");
		_whispersyncReady = true;
	}
	
	private void OnThrottled() {
		Debug.Log("OnThrottled");
	}
	
	private void OnDiskWriteComplete() {
		Debug.Log("OnDiskWriteComplete");
	}
	
	private void OnFirstSynchronize() {
		Debug.Log("OnFirstSynchronize");
	}
	
	private void OnAlreadySynchronized() {
		Debug.Log("OnAlreadySynchronized");
	}
	
	private void OnSyncFailed() {
		Debug.Log("OnSyncFailed");
		// After a failed sync, load returns empty and save and remove do nothing.
		_useLocal = true;
	}
	
	private void CheckingConflict() {
		if (_dataMap == null) {
			Initialize();
		}
		
		if (_dataMap != null) {
			HashSet<string> keyList = _dataMap.getDeveloperStringKeys();
			
			foreach (string key in keyList) {
				AGSSyncableDeveloperString syncableStr = _dataMap.getDeveloperString(key);
				// The local and cloud values of each conflicting key are merged: "dailyData" goes
				// to MergeDailyData and any other key to MergeUserData. The result is stored and
				// the conflict is marked resolved.
				if (syncableStr.inConflict()) {
					string localString = syncableStr.getValue();
					string cloudString = syncableStr.getCloudValue();
					
					if (key == "dailyData") {
						string result = SaveLoadData.MergeDailyData(key, localString, cloudString);
						syncableStr.setValue(result);
									
					} else {
						string result = SaveLoadData.MergeUserData(key, localString, cloudString);
						syncableStr.setValue(result);
					}
					
					syncableStr.markAsResolved();
				}
			}
			
			// A sync is requested even when no key was in conflict.
			AGSWhispersyncClient.Synchronize();
		}
	}
	#endregion

	private bool _usesLeaderboards;
	private bool _usesAchievements;
	private bool _usesWhispersync;
	private bool _whispersyncReady = false;
	private bool _useLocal = false;
	private AGSGameDataMap _dataMap;
}
