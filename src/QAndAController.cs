/*
 * Loads quiz questions from a CSV at Awake and serves one current question with its four answers
 * and the index of the right one. SetQuestion picks a new current question at random.
 */
using System.Collections.Generic;
using UnityEngine;

public class QAndAController : MonoBehaviour
{

    public TextAsset csv;
    List<QAndAInfo> qAndAInfos = new List<QAndAInfo>();
    QAndAInfo currentQAndAInfo;
    private void Awake()
    {
        string url = Application.streamingAssetsPath;
        url = System.IO.Path.Combine(Application.persistentDataPath, "AB");
        Debug.Log("QAndAController        ....    basePath = " + url);
        string[,] allData = CSVReader.SplitCsvGrid(csv.text);
        // Uses the same grid layout as the other CSV loaders: [column, row], with the header row
        // skipped and the upper-bound row not read. Column 5 must parse as an integer.
        for (int i = 1; i < allData.GetUpperBound(1); i++)
        {
            QAndAInfo qAndAInfo = new QAndAInfo();
            qAndAInfo.question = allData[0, i];
            qAndAInfo.answers[0] = allData[1, i];
            qAndAInfo.answers[1] = allData[2, i];
            qAndAInfo.answers[2] = allData[3, i];
            qAndAInfo.answers[3] = allData[4, i];
            qAndAInfo.rightCode= int.Parse( allData[5, i]);

            qAndAInfos.Add(qAndAInfo);
        }

        // The first row is current until SetQuestion runs; a CSV with no data rows throws here.
        currentQAndAInfo = qAndAInfos[0];

    }

    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public string GetQuestion()
    {
        return currentQAndAInfo.question;
    }

    public int GetRightCode()
    {
        return currentQAndAInfo.rightCode;
    }

    public string GetRightAnswer()
    {
        // rightCode is used as an index into the four answers, so it must be 0 to 3.
        return currentQAndAInfo.answers[currentQAndAInfo.rightCode];
    }

    public string GetAnswer(int index)
    {
        return currentQAndAInfo.answers[index];
    }

    public void SetQuestion()
    {
        // The integer form of Range excludes its upper bound, so any question can be picked,
        // including the current one again.
        int index = Random.Range(0, qAndAInfos.Count);
        currentQAndAInfo = qAndAInfos[index];
    }
}


public class QAndAInfo
{
    public string question;
    public string[] answers = new string[4];
    public int rightCode;
}
