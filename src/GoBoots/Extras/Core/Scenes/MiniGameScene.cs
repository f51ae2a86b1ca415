/*
 * Runs the star-collecting minigame. SetStarPosition lays out between one star and the array
 * length, and each collected star raises OnGettingStar. Collecting the last star, or skipping,
 * hides the star popup and plays the end VO before showing the end popup and tutorial. The Show
 * methods cancel any pending end sequence through StopAllCoroutines, and PlayAgain resets the
 * stars and counters.
 */
using UnityEngine;
using System.Collections;
using System;

public class MiniGameScene : SceneClass {
    public Transform leftPosition;
    public Transform middlePosition;
    public Transform rightPosition;
    public Transform middleLeftPosition;
    public Transform middleRightPosition;

    public GameObject starPopup;
    public GameObject endGamePopup;
    public GameObject closeButton;
    public GameObject doneButton;

    public FiestaTrio fiestaTrio;

    /// <summary>
    /// _starAdded counts stars collected before the final one; _starEarned is how many stars are
    /// laid out this round.
    /// </summary>
    public StarClickMinigame[] _starsClick;
    int _starAdded;
    int _starEarned = 3;
    MiniGameEndTutorial _minigameTutorial;

    #region Action Events
    void OnEnable() {
        StarClickMinigame.onGettingStar += OnGettingStar;
    }

    void OnDisable() {
        StarClickMinigame.onGettingStar -= OnGettingStar;
    }
    
    /// <summary>
    /// With _starEarned at 3, the first two stars raise _starAdded to 1 and 2, and the third runs
    /// the end sequence and resets the count to 0. Every star adds 1 to the StarManager total.
    /// </summary>
    void OnGettingStar() {
        if (_starAdded < _starEarned-1) {
            _starAdded++;
        }
        else {
            closeButton.SetActive(false);
            starPopup.SetActive(false);
            _starAdded = 0;
            _minigameTutorial.StopTutorial();
            _minigameTutorial.SetEndPopup();
            StartCoroutine(PlayEndTutorial());
        }
        StarManager.UpdateStar(1);
    }

    /// <summary>
    /// Waits for the end VO's returned length before showing the end popup and starting the
    /// minigame tutorial.
    /// </summary>
    IEnumerator PlayEndTutorial() {
        bool isAllCollect = false;
        float secondsToWait = 0f;
        if (isAllCollect) {
            secondsToWait = AudioManager.Play("Audio/VO/StarMetaGame/GBW_SC_05", SoundType.VO);
        }
        else {
            secondsToWait = AudioManager.Play("Audio/VO/StarMetaGame/GBW_SC_04", SoundType.VO);
        }
        yield return new WaitForSeconds(secondsToWait);

        endGamePopup.SetActive(true);
        _minigameTutorial.StartTutorial();
        yield return SceneManager.Instance.sync();
    }

    /// <summary>
    /// Credits every uncollected star at once: with 3 earned and 1 collected, 2 are added.
    /// </summary>
    public void SkipCollectStar() {
        int starCount = _starEarned - _starAdded;
        _starAdded = 0;
        closeButton.SetActive(false);
        starPopup.SetActive(false);
        _minigameTutorial.StopTutorial();
        _minigameTutorial.SetEndPopup();
        StartCoroutine(PlayEndTutorial());
        StarManager.UpdateStar(starCount);
    }
    #endregion
    #region MonoBehaviours
    protected override void Awake() {
        base.Awake();
        _type = SCENE.MINIGAME;
        _uiPanal.enabled = false;
        _starAdded = 0;
        Constants.STAR_COUNT = 3;
    }

    /// <summary>
    /// The tutorial is set and cast before the wait. The as cast leaves the field null if the
    /// current tutorial is not a MiniGameEndTutorial.
    /// </summary>
    IEnumerator Start() {
        starPopup.SetActive(false);
        endGamePopup.SetActive(false);
        doneButton.SetActive(false);
        TutorialManager.Instance.SetCurrentTutorial(TUTORIAL.MINIGAME);
        _minigameTutorial = TutorialManager.Instance.currentTutorial as MiniGameEndTutorial;
        while (!SceneManager.Instance.isReady) {
            yield return null;
        }
        for (int i = 0; i < _starsClick.Length; i++) {
            // Each star gets a depth one above the previous, starting at the scene panel's depth,
            // so later stars draw on top.
            _starsClick[i].SetDepth(_uiPanal.depth + i);
        }
        this.gameObject.SetActive(false);
        yield return SceneManager.Instance.sync();
    }
    #endregion

    #region Methods
    /// <summary>
    /// Puts every star back at its starting position and restores the counts for a fresh round of
    /// 3.
    /// </summary>
    public void PlayAgain() {
        _minigameTutorial.StopTutorial();
        starPopup.SetActive(false);
        endGamePopup.SetActive(false);
        doneButton.SetActive(false);
        for (int i = 0; i < _starsClick.Length; i++) {
            _starsClick[i].ResetPosition();
        }
        _starAdded = 0;
        Constants.STAR_COUNT = 3;
        ShowCloseButton();
    }
    
    /// <summary>
    /// Clamps the count to between 1 and the array length; for example, 0 becomes 1, and 5 with
    /// three stars becomes 3. It then places one star in the middle, two at middle-left and
    /// middle-right, or three at left, middle and right, hiding any unused stars.
    /// </summary>
    public void SetStarPosition(int starsEarned) {
        if (starsEarned > _starsClick.Length) {
            starsEarned = _starsClick.Length;
        }
        else if (starsEarned <= 0) {
            starsEarned = 1;
        }
        _starEarned = starsEarned;
        if (_starEarned == 1) {
            _starsClick[0].ResetPosition();
            _starsClick[0].transform.localPosition = middlePosition.localPosition;
            _starsClick[1].gameObject.SetActive(false);
            _starsClick[2].gameObject.SetActive(false);
        }
        else if (_starEarned == 2) {
            _starsClick[0].ResetPosition();
            _starsClick[1].ResetPosition();
            _starsClick[0].transform.localPosition = middleLeftPosition.localPosition;
            _starsClick[1].transform.localPosition = middleRightPosition.localPosition;
            _starsClick[2].gameObject.SetActive(false);
        }
        else {
            _starsClick[0].ResetPosition();
            _starsClick[1].ResetPosition();
            _starsClick[2].ResetPosition();
            _starsClick[0].transform.localPosition = leftPosition.localPosition;
            _starsClick[1].transform.localPosition = middlePosition.localPosition;
            _starsClick[2].transform.localPosition = rightPosition.localPosition;
        }
        _minigameTutorial.SetStarVO(_starEarned);
    }

    /// <summary>
    /// StopAllCoroutines cancels a pending PlayEndTutorial, so its end popup does not appear
    /// afterwards.
    /// </summary>
    public void ShowCloseButton() {
        StopAllCoroutines();
        closeButton.SetActive(true);
    }

    public void ShowDoneButton() {
        StopAllCoroutines();
        doneButton.SetActive(true);
    }

    /// <summary>
    /// Activates the star popup rather than endGamePopup, shows the close button and hides the done
    /// button.
    /// </summary>
    public void ShowEndGamePopup() {
        StopAllCoroutines();
        ShowCloseButton();
        doneButton.SetActive(false);
        starPopup.SetActive(true);
        _minigameTutorial.StartTutorial();
    }
    #endregion
}
