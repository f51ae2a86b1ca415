using UnityEngine;

// A scene's tutorial: once started it reminds the child (DoInvoke) after a short wait, then again and again until stopped.
public class TutorialClass : MonoBehaviour
{
	public TUTORIAL type;
	public float startDelay = 1.0f;
	public float repeatTime = 10.0f;

	protected bool _isRunning;

	public virtual void StartTutorial()
	{
		// Cancel first so a second start doesn't stack another repeating reminder.
		CancelInvoke("DoInvoke");
		_isRunning = true;
		InvokeRepeating("DoInvoke", startDelay, repeatTime);
	}

	public virtual void StopTutorial()
	{
		_isRunning = false;
		CancelInvoke("DoInvoke");
	}

	public virtual void PauseTutorial()
	{
		CancelInvoke("DoInvoke");
	}

	public virtual void ResumeTutorial()
	{
		// Only resumes a tutorial that was started and not stopped.
		if (_isRunning)
		{
			CancelInvoke("DoInvoke");
			// Resuming waits a full repeatTime, not startDelay, before the next reminder.
			InvokeRepeating("DoInvoke", repeatTime, repeatTime);
		}
	}

	public virtual void DoInvoke()
	{
	}
}
