/// <summary>
/// Serializable pair of a slot index and a file path.
/// </summary>
[System.Serializable]
public class RemoteData
{
    public int index;
    public string filePath;
}
