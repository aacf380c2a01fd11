/*
 * Loads static data for nine places from a CSV into PlaceInfo objects that other components fetch
 * by list position. The CSV is either assigned in the Inspector or read from an asset bundle.
 * UpdateInfosByJson later overwrites the numeric values of already loaded places, matched by id.
 * PlaceInfo rolls random soul, guard and story rewards within each place's min and limit pair.
 * LoadInfo runs in Awake, so GetPlaceInfo has data only after this component has awoken.
 */
using UnityEngine;
using SimpleJSON;
using System.Collections.Generic;

/// <summary>
/// Data for one place; id -1 and an empty name remain until SetInfo is called.
/// </summary>
public class PlaceInfo
{
    public int id = -1;
    public string name = string.Empty;
    public bool active = true;
    public int goodFeelPoint = 0;
    public int successPoint = 0;
    public float needTimePoint = 0.0f;
    public int soulPoint;
    public int guardPoint;
    public int storyPoint;
    public int soulPointLim;
    public int guardPointLim;
    public int storyPointLim;
    public string prefeb;

    public void SetInfo(int myId,
                        string placeName,
                        int goodFeelPoint, 
                        int successPoint, 
                        float needTimePoint,
                        int soulPoint,
                        int guardPoint,
                        int storyPoint,
                        int soulPointLim,
                        int guardPointLim,
                        int storyPointLim
                        )
    {
        id = myId;
        name = placeName;
        this.goodFeelPoint = goodFeelPoint;
        this.successPoint = successPoint;
        this.needTimePoint = needTimePoint;
        this.soulPoint = soulPoint;
        this.guardPoint = guardPoint;
        this.storyPoint = storyPoint;
        this.soulPointLim = soulPointLim;
        this.guardPointLim = guardPointLim;
        this.storyPointLim = storyPointLim;
    }

    public int GetRandomGoodFeelPoint()
    {
        // Unity's integer Random.Range excludes the upper bound, so soulPoint 2 and soulPointLim 5
        // yield 2, 3 or 4; equal bounds return that value.
        int val = Random.Range(soulPoint, soulPointLim);

        return val;
    }

    public int GetRandomGuardPoint()
    {
        // The same exclusive upper bound applies to guardPointLim and, below, to storyPointLim.
        int val = Random.Range(guardPoint, guardPointLim);

        return val;
    }

    public int GetRandomStoryPoint()
    {
        int val = Random.Range(storyPoint, storyPointLim);

        return val;
    }

}

public class PlaceInfoDataController : MonoBehaviour {
    public TextAsset csv;

    private List<PlaceInfo> placeInfos = new List<PlaceInfo>();
    private List<PlaceInfo> netPlaceInfos = new List<PlaceInfo>();
    
    void Awake()
    {
        LoadInfo();
    }

    void LoadInfo()
    {
        //静的な情報なので PlaceInfoDataController に保持させる
        string fpath = Application.streamingAssetsPath;
        fpath = System.IO.Path.Combine(Application.persistentDataPath, "AB");
        // Without an Inspector-assigned CSV, the text comes from the bundle file myomamori_info
        // under persistentDataPath/AB. It is copied with Instantiate before Unload(false) releases
        // the bundle; false leaves already loaded assets alive.
        if (csv == null)
        {
            var placeInfoPath = System.IO.Path.Combine(fpath, "myomamori_info");
            var assetBundle = AssetBundle.LoadFromFile(placeInfoPath);
            var textParam = assetBundle.LoadAsset("PlaceInfo.csv");    
            csv = Instantiate(textParam) as TextAsset;
            assetBundle.Unload(false);
        }


        // Indexed as grid[column, row]: row 0 is never read, and rows 1 to 9 give the nine places.
        // Columns 0 to 10 hold id, name, good feel, success and time, then the three minima and
        // the three limits; a non-numeric cell makes int.Parse throw.
        string[,] grid = CSVReader.SplitCsvGrid(csv.text);
        for (int i = 1; i <= 9; i++)
        {
            PlaceInfo placeInfo = new PlaceInfo();
            placeInfo.SetInfo(int.Parse(grid[0,i]), 
                              grid[1,i], 
                              int.Parse(grid[2,i]), 
                              int.Parse(grid[3,i]), 
                              int.Parse(grid[4,i]),
                              int.Parse(grid[5,i]),
                              int.Parse(grid[6,i]),
                              int.Parse(grid[7,i]),
                              int.Parse(grid[8,i]),
                              int.Parse(grid[9,i]),
                              int.Parse(grid[10,i])
                              );
            placeInfos.Add(placeInfo);
        }
        
    }

    void AddInfo(int myId, string placeName, int goodFeelPoint, int successPoint, int needTimePoint,
                 int soulPoint, int guardPoint, int storyPoint, int soulPointLim, int guardPointLim, int storyPointLim)
    {
        PlaceInfo placeInfo = new PlaceInfo();
        placeInfo.SetInfo(myId, placeName, goodFeelPoint, successPoint, needTimePoint, soulPoint, 
            guardPoint, storyPoint, soulPointLim, guardPointLim, storyPointLim);
        placeInfos.Add(placeInfo);
    }
    
    public PlaceInfo GetPlaceInfo(int index)
    {
        // Throws ArgumentOutOfRangeException for an index outside 0 to Count-1.
        return placeInfos[index];
    }

    public void UpdateInfosByJson(string text)
    {
        var jsonDict = JSON.Parse(text);
        foreach (var item in jsonDict)
        {
            // Each top-level value is reparsed from its JSON text and matched to a loaded place by
            // location_id; name and id are never changed here.
            var infos = JSON.Parse(item.Value.ToString());
            var info_id = infos["location_id"].AsInt;
            // Find returns null when no loaded place has this id; such an entry is skipped.
            var placeInfo = placeInfos.Find(x => x.id == info_id);
            if (placeInfo == null) continue;
            placeInfo.needTimePoint = infos["duration"].AsInt;
            placeInfo.goodFeelPoint = infos["favorability"].AsInt;
            placeInfo.successPoint = infos["success"].AsInt;

            // The _min and _max keys become the lower bounds and exclusive limits used by the
            // random reward getters.
            placeInfo.soulPoint = infos["soul_min"].AsInt;
            placeInfo.soulPointLim = infos["soul_max"].AsInt;
            placeInfo.guardPoint = infos["talisman_min"].AsInt;
            placeInfo.guardPointLim = infos["talisman_max"].AsInt;
            placeInfo.storyPoint = infos["story_pts_min"].AsInt;
            placeInfo.storyPointLim = infos["story_pts_max"].AsInt;

            Debug.Log(placeInfo.name + " " + placeInfo.guardPoint + " " + placeInfo.guardPoint);
        }
        
    }
}
