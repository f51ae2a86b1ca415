// Stand-in for Amazon GameCircle's AGSClient (Unity plugin): the service never becomes ready (nobody is signed in), so Init answers ServiceNotReadyEvent.
using System;

public static class AGSClient
{
	public static event Action ServiceReadyEvent;
	public static event Action<string> ServiceNotReadyEvent;

	public static void Init(bool supportsLeaderboards, bool supportsAchievements, bool supportsWhispersync)
	{
		if (ServiceNotReadyEvent != null)
			ServiceNotReadyEvent("not signed in");
	}

	public static bool IsServiceReady()
	{
		return false;
	}
}
