using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The character on screen. It keeps the model's parameters (the outfit is set through them), the
/// motion it plays and until when, day or night and how it follows the pointer; drawing is left to
/// the renderer. Motions are named like the dialogue's extra data, so PlayAction(2) plays
/// "Action_3".
/// </summary>
public class SimpleModel : MonoBehaviour
{
    enum STATE { POSE, HOLD, MOVE, MOVE_EYES }

    public AudioSource audioSource;

    [Header("Location Point")]
    public GameObject leftTopPoint;
    public GameObject rightDownPoint;

    public bool isFlower;

    /// <summary>
    /// Seconds a motion runs; a motion with a voice runs at least as long as the clip.
    /// </summary>
    const float MOTION_TIME = 2f;

    // PlayAction(36) and PlayAction(37) are the sleep and get-up motions (see WakeUpController).
    const int SLEEP_ACTION = 36;
    const int GET_UP_ACTION = 37;
    const string IDLE_MOTION = "Common_1";

    private Dictionary<string, float> parameters = new Dictionary<string, float>();
    private STATE state = STATE.POSE;
    private bool nightMode;
    private bool inDialogMode;
    private bool respon;

    private string motion = IDLE_MOTION;
    private float motionEndTime;
    /// <summary>
    /// Poses and faces stay when they end; the other motions go back to the rest motion.
    /// </summary>
    private bool keepMotion;

    void Update()
    {
        if (!keepMotion && !IsShowMotion())
        {
            motion = RestMotion();
        }

        if (!Input.GetMouseButton(0))
        {
            return;
        }
        if (state == STATE.MOVE)
        {
            // The screen maps onto the area between the two location points.
            float x = Mathf.Lerp(leftTopPoint.transform.position.x, rightDownPoint.transform.position.x, Input.mousePosition.x / Screen.width);
            float y = Mathf.Lerp(rightDownPoint.transform.position.y, leftTopPoint.transform.position.y, Input.mousePosition.y / Screen.height);
            transform.position = new Vector3(x, y, transform.position.z);
        }
        else if (state == STATE.MOVE_EYES)
        {
            LookAtPointer(false);
        }
    }

    public void setParamFloat(string name, float value)
    {
        parameters[name] = value;
    }

    /// <summary>
    /// Eye, ball and angle parameters run from -1 to 1 across the screen, 0 facing front.
    /// </summary>
    void LookAtPointer(bool withHead)
    {
        float x = Input.mousePosition.x / Screen.width * 2f - 1f;
        float y = Input.mousePosition.y / Screen.height * 2f - 1f;
        setParamFloat("PARAM_EYE_BALL_X", Mathf.Clamp(x, -1f, 1f));
        setParamFloat("PARAM_EYE_BALL_Y", Mathf.Clamp(y, -1f, 1f));
        if (withHead)
        {
            setParamFloat("PARAM_ANGLE_X", Mathf.Clamp(x, -1f, 1f));
            setParamFloat("PARAM_ANGLE_Y", Mathf.Clamp(y, -1f, 1f));
        }
    }

    public void CloseEyes()
    {
        setParamFloat("PARAM_EYE_L_OPEN", 0f);
        setParamFloat("PARAM_EYE_R_OPEN", 0f);
    }

    public void OpenEyes()
    {
        setParamFloat("PARAM_EYE_L_OPEN", 1f);
        setParamFloat("PARAM_EYE_R_OPEN", 1f);
    }

    #region Day and night
    /// <summary>
    /// What the character does when no motion runs: idle by day, asleep by night.
    /// </summary>
    string RestMotion()
    {
        return nightMode ? "Action_" + (SLEEP_ACTION + 1) : IDLE_MOTION;
    }

    public void SetToStartNight()
    {
        FastSetToNight();
    }

    /// <summary>
    /// Asleep at once, without the falling-asleep motion.
    /// </summary>
    public void FastSetToNight()
    {
        SetToNight();
        motionEndTime = Time.time;
    }

    public void SetToNight()
    {
        nightMode = true;
        StopRespon();
        PlayAction(SLEEP_ACTION);
        CloseEyes();
    }

    /// <summary>
    /// With playMotion the character gets up; without it the motion already running goes on and
    /// ends in idle.
    /// </summary>
    public void SetToDay(bool playMotion)
    {
        nightMode = false;
        OpenEyes();
        if (playMotion)
        {
            PlayAction(GET_UP_ACTION);
        }
    }
    #endregion

    #region States
    public void SetMoveState()
    {
        state = STATE.MOVE;
    }

    public void SetHoldState()
    {
        state = STATE.HOLD;
    }

    public void SetMoveEyesState()
    {
        state = STATE.MOVE_EYES;
    }

    public void SetPoseState()
    {
        state = STATE.POSE;
    }

    /// <summary>
    /// While talking the character does not turn to the pointer.
    /// </summary>
    public void SetInDialogMode(bool flag)
    {
        inDialogMode = flag;
        if (flag)
        {
            StopRespon();
        }
    }
    #endregion

    #region Motions
    void Play(string type, int index, bool keep)
    {
        motion = type + "_" + (index + 1);
        motionEndTime = Time.time + MOTION_TIME;
        keepMotion = keep;
    }

    public void PlayPose(int index)
    {
        Play("Pose", index, true);
    }

    public void PlayFace(int index)
    {
        Play("Face", index, true);
    }

    public void PlayAction(int index)
    {
        Play("Action", index, false);
    }

    public void PlayCommon(int index)
    {
        Play("Common", index, false);
    }

    /// <summary>
    /// A tap on the character: the common motion with its voice, from Sounds/Char Sound.
    /// </summary>
    public void OnClickPlay(int index)
    {
        PlayCommon(index);
        AudioClip clip = Resources.Load<AudioClip>("Sounds/Char Sound/" + motion);
        audioSource.Stop();
        audioSource.clip = clip;
        audioSource.Play();
        motionEndTime = Time.time + Mathf.Max(MOTION_TIME, clip.length);
    }

    public bool IsShowMotion()
    {
        return Time.time < motionEndTime;
    }

    /// <summary>
    /// Called every frame while the screen is held: the character looks at the pointer.
    /// </summary>
    public void TapInPanelRespon()
    {
        if (inDialogMode)
        {
            return;
        }
        respon = true;
        LookAtPointer(true);
    }

    public void StopRespon()
    {
        if (!respon)
        {
            return;
        }
        respon = false;
        setParamFloat("PARAM_EYE_BALL_X", 0f);
        setParamFloat("PARAM_EYE_BALL_Y", 0f);
        setParamFloat("PARAM_ANGLE_X", 0f);
        setParamFloat("PARAM_ANGLE_Y", 0f);
    }
    #endregion
}
