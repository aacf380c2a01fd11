/// <summary>
/// Four directions, numbered 0 to 3 from Up to Right.
/// </summary>
public class gDefine {

	public enum Direction 
	{
		Up=0,
		Down,
		Left,
		Right
	};
}
