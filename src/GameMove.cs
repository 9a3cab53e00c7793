/// <summary>
/// Holds one move: board coordinates X and Y and the moving player's number, with a readable
/// ToString.
/// </summary>
public class GameMove
{
	public int X;
	public int Y;
	public int PlayerNumber;

	public override string ToString()
	{
		return "[" + X + "," + Y + "] player = " + PlayerNumber;
	}

}
