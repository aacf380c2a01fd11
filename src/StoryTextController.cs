/*
 * Holds two plain subtitle data classes with no behaviour: SubTitle pairs text with a checkpoint
 * and stay time, and OWSubTitle carries more per-line fields.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SubTitle {
    public float checkPoint;
    public long stayTimeSecond;
    public string content = string.Empty;
}

public class OWSubTitle {
    public string content;
    public int frameType;
    public string name;
    public int story;
    public string stop;
    public string pic;
    public int stence;
    public string sound;
    public float TimeLine;
}
