/*
 * Keeps a scene-wide singleton that finds the TutorialClass objects present when it wakes and
 * starts or stops the one matching a TUTORIAL type. Instance returns the cached object, else one
 * found in the scene, else a new GameObject carrying the component. Awake then gathers the
 * tutorials, and StartTutorial, StopTutorial and SetCurrentTutorial all work through the single
 * _currentTutorial reference.
 */
using UnityEngine;

public class TutorialManager : MonoBehaviour
{
    private static TutorialManager _instance;
    private TutorialClass[] _allTutorials;
    private TutorialClass _currentTutorial;
    public TutorialClass currentTutorial
    {
        get
        {
            return this._currentTutorial;
        }
    }
    public static TutorialManager Instance
    {
        get
        {
            if (TutorialManager._instance == null)
            {
                TutorialManager._instance = UnityEngine.Object.FindObjectOfType<TutorialManager>();
                if (TutorialManager._instance == null)
                {
                    GameObject gameObject = new GameObject("TutorialManager");
                    TutorialManager._instance = gameObject.AddComponent<TutorialManager>();
                }
            }
            return TutorialManager._instance;
        }
    }
    private void OnDestroy()
    {
        if (this._allTutorials != null)
        {
            for (int i = 0; i < this._allTutorials.Length; i++)
            {
                this._allTutorials[i] = null;
            }
            this._allTutorials = null;
        }
        this._currentTutorial = null;
    }
    private void Awake()
    {
        // Only tutorials that exist at Awake are found; ones created later are never searched.
        this._allTutorials = UnityEngine.Object.FindObjectsOfType<TutorialClass>();
    }
    public void StartTutorial(TUTORIAL type)
    {
        // An unmatched type sets the current tutorial to null, so a later StopTutorial does
        // nothing.
        this._currentTutorial = this.GetTutorial(type);
        if (this._currentTutorial != null)
        {
            this._currentTutorial.StartTutorial();
        }
    }
    public void StopTutorial()
    {
        if (this._currentTutorial != null)
        {
            this._currentTutorial.StopTutorial();
        }
    }
    public void SetCurrentTutorial(TUTORIAL type)
    {
        // Changes which tutorial StopTutorial will act on, without starting it.
        this._currentTutorial = this.GetTutorial(type);
    }
    private TutorialClass GetTutorial(TUTORIAL type)
    {
        // Returns the first tutorial whose type matches, so later duplicates are ignored and no
        // match gives null.
        for (int i = 0; i < this._allTutorials.Length; i++)
        {
            if (this._allTutorials[i].type == type)
            {
                return this._allTutorials[i];
            }
        }
        return null;
    }
}
