/*
 * Keeps one shared GameInfo of story and event flags and converts it to and from string flags.
 * GameInfoToNetFlag clears NetController's flag dictionary, adds each flag as "1" or "0", then
 * calls PatchPlayerDataFlag; UpdateFlag reads the same keys back from a JSON node. Instance finds
 * or creates the component on first use.
 */
using UnityEngine;
using SimpleJSON;

public class GameInfoController : MonoBehaviour
{
    /// <summary>
    /// Cached instance, filled lazily by Instance.
    /// </summary>
    static GameInfoController s_Instance;
    public GameInfo gameInfo = new GameInfo();

    public static GameInfoController Instance
    {
        get
        {
            // Unity's overloaded == also treats a destroyed component as null, so a destroyed
            // instance is looked up again.
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof(GameInfoController)) as GameInfoController;
                // Only when no GameInfoController exists in the loaded scenes is a new GameObject
                // created to host one.
                if (s_Instance == null)
                {
                    GameObject GO = new GameObject("GameInfoController");
                    s_Instance = GO.AddComponent<GameInfoController>();
                }
            }
            return s_Instance;
        }
    }

    /// <summary>
    /// フラグをJSONDictへ格納する.
    /// </summary>
    /// <param name="netController"></param>
    public void GameInfoToNetFlag(NetController netController)
    {
        // Clearing first keeps flags from an earlier call out of this upload. The patch below then
        // sends exactly the twelve keys added here.
        netController.ClearFlagJsonDic();

        // Keys here must match the keys UpdateFlag reads, or a flag would upload and never come
        // back.
        netController.AddFlag("te", gameInfo.trueEnding ? "1" : "0");
        netController.AddFlag("ne", gameInfo.normalEnding ? "1" : "0");
        netController.AddFlag("be", gameInfo.badEnding ? "1" : "0");

        netController.AddFlag("te_post", gameInfo.trueEndingPost ? "1" : "0");
        netController.AddFlag("ne_post", gameInfo.normalEndingPost ? "1" : "0");
        netController.AddFlag("be_post", gameInfo.badEndingPost ? "1" : "0");

        //筆休め
        netController.AddFlag("week_post", gameInfo.weekPost ? "1" : "0");
        netController.AddFlag("99_photo", gameInfo.photo99  ? "1" : "0");
        netController.AddFlag("18_stroll", gameInfo.stroll18 ? "1" : "0");

        //イベント
        netController.AddFlag("valentine_19", gameInfo.valentine_19 ? "1" : "0");
        netController.AddFlag("blackvalentine_19", gameInfo.blackvalentine_19 ? "1" : "0");
        netController.AddFlag("lotterypoetry_7", gameInfo.lotterypoetry_7 ? "1" : "0");

        netController.PatchPlayerDataFlag();
    }

    /// <summary>
    /// JSONからフラグを一括で反映
    /// </summary>
    /// <param name="node"></param>
    public void UpdateFlag(JSONNode node)
    {
        // Only the exact string "1" sets true; "0" or any other value sets false.
        gameInfo.trueEnding = node["te"].Value == "1";
        gameInfo.normalEnding = node["ne"].Value == "1";
        gameInfo.badEnding = node["be"].Value == "1";

        gameInfo.trueEndingPost = node["te_post"].Value == "1";
        gameInfo.normalEndingPost = node["ne_post"].Value == "1";
        gameInfo.badEndingPost = node["be_post"].Value == "1";

        //筆休め
        gameInfo.weekPost = node["week_post"].Value == "1";
        gameInfo.photo99 = node["99_photo"].Value == "1";
        gameInfo.stroll18 = node["18_stroll"].Value == "1";

        //イベント
        gameInfo.valentine_19 = node["valentine_19"].Value == "1";
        gameInfo.blackvalentine_19 = node["blackvalentine_19"].Value == "1";
        gameInfo.lotterypoetry_7 = node["lotterypoetry_7"].Value == "1";


        // test only feeds the log line below and changes no state.
        var test = node["be"].ToString() == "0";
        Debug.Log("badEnding:" + gameInfo.badEnding.ToString() + " " + test.ToString());


    }

    /// <summary>
    /// 状態をすべてリセットする
    /// </summary>
    public void ClearAll()
    {
        // Replaces the object rather than resetting its fields, so any code still holding the old
        // gameInfo reference keeps the old values.
        gameInfo = new GameInfo();
    }
}
