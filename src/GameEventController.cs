/*
 * Keeps a first-in, first-out queue of game events for other code to poll. AddEvent_AddReward
 * wraps reward amounts as JSON in an ADD_REWARD event. HasEvent and GetFirstEvent let a consumer
 * drain the queue one event at a time.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One queued event. Its payload is a JSON string whose shape depends on typeId.
/// </summary>
public class GameEvent
{
    public GameEventType typeId;
    public long dateTime;
    public string label = string.Empty;
    public string json = string.Empty;
}

/// <summary>
/// Payload for ADD_REWARD, turned into JSON with JsonUtility. eventType holds the numeric event
/// type.
/// </summary>
public class EventRewardPoint
{
    public int eventType;
    public int soulPoint;
    public int guardPoint;
    public int storyPoint;
}

public class GameEventController : MonoBehaviour
{

    private static GameEventController s_Instance;

    public bool isMaintain;
    public bool isAppStore;
    public bool firstRun = true;

    /// <summary>
    /// Events are added at the end and taken from index 0, so they come out in the order they were
    /// added.
    /// </summary>
    private List<GameEvent> gameEvents = new List<GameEvent>();
    public static GameEventController Instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof(GameEventController)) as GameEventController;
                if (s_Instance == null)
                {
                    GameObject singleton = new GameObject("GameEventController");
                    s_Instance = singleton.AddComponent<GameEventController>();
                }
            }

            return s_Instance;
        }
    }

    void Awake()
    {
        Debug.Log("Awake " + "GameEventController");
    }

    // Use this for initialization
    void Start()
    {
		
		Debug.Log("Start " + "GameEventController");
    }

    // Update is called once per frame
    void Update()
    {

    }


    /* -------------------- Event controller -------------------*/
    public bool HasEvent()
    {
        return gameEvents.Count > 0;
    }

    /// <summary>
    /// Removes the event it returns, so each event is handed out once. Returns null when the queue
    /// is empty.
    /// </summary>
    public GameEvent GetFirstEvent()
    {
        if (gameEvents.Count > 0)
        {
            var evt = gameEvents[0];
            gameEvents.RemoveAt(0);
            return evt;
        }

        return null;
    }

    public void AddEvent_AddReward(int soulPoint, int guardPoint, int storyPoint)
    {
        var evt = new GameEvent();
        evt.typeId = GameEventType.ADD_REWARD;

        var data = new EventRewardPoint();
        data.eventType = (int)evt.typeId;
        data.soulPoint = soulPoint;
        data.guardPoint = guardPoint;
        data.storyPoint = storyPoint;
        // Only the json field carries the amounts. Consumers must parse it back as
        // EventRewardPoint.
        evt.json = JsonUtility.ToJson(data);

        gameEvents.Add(evt);
        return;
    }
}
