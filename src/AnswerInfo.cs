/// <summary>
/// One CSV row read by AnswerInfoContoller: type 1 food, 2 style, 3 campaign, 4 learn, 5 place.
/// time holds the four day-part cells; an empty cell means the row does not fit that part.
/// </summary>
public class AnswerInfo
{
    public int type;
    public string content;
    public string[] time = new string[4];
}
