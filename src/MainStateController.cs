/*
 * Tracks the main screen state as one shared value and a flag for whether the collect game is
 * unlocked. The setters switch states. Only SetIdle and SetGameStart also change the unlock flag.
 * CanNotTap reports the states that block tapping.
 */
using UnityEngine;

public class MainStateController : MonoBehaviour
{

    private static MainStateController s_Instance;
    public bool isRealServer;
    /// <summary>
    /// Starts idle, and SetIdle returns to this state.
    /// </summary>
    public MainState mainState = MainState.IDEL;

    public bool unlockCollectGame = true;

    public static MainStateController Instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof(MainStateController)) as MainStateController;
                if (s_Instance == null)
                {
                    GameObject singleton = new GameObject("MainStateController");
                    s_Instance = singleton.AddComponent<MainStateController>();
                }
            }

            return s_Instance;
        }
    }

    // Use this for initialization
    void Start()
    {
        Debug.Log("MainStateController in " + gameObject.name);
    }

    public void UnlockCollectGame(bool flag)
    {
        unlockCollectGame = flag;
    }
    public void SetIdle()
    {
        mainState = MainState.IDEL;
        // Going idle unlocks the collect game again, undoing the lock set by SetGameStart.
        UnlockCollectGame(true);

        Debug.Log("..........................                SetIdle");
    }
    public void SetGameStart()
    {
        mainState = MainState.GAME_START;
        UnlockCollectGame(false);
    }
    public bool IsGameStart()
    {
        return mainState == MainState.GAME_START;
    }
    /// <summary>
    /// Story and buy states leave unlockCollectGame as it is.
    /// </summary>
    public void SetStory()
    {
        mainState = MainState.STORY;
    }
    public void SetBuyState()
    {
        mainState = MainState.BUY;
    }

    /// <summary>
    /// True in story, game-start and buy states. Idle and any other state allow taps.
    /// </summary>
    public bool CanNotTap()
    {
        return mainState == MainState.STORY ||
               mainState == MainState.GAME_START ||
               mainState == MainState.BUY;
    }

    public bool CheckRealServer()
    {
        return isRealServer;
    }
}
