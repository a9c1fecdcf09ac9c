/// <summary>
/// Mutable value-type pair of a char and an int index, copied on assignment.
/// </summary>
public struct StIndexObject
{
	public StIndexObject (char _c, int _index)
	{
		c = _c;
		index = _index;
	}
	
	public char c;
	public int index;
}
