/// <summary>
/// Pairs a chapter number with a level number as one key.
/// </summary>
public struct MapKey
{
	public int chapter;

	public int level;

	public MapKey(int _c, int _l)
	{
		this.chapter = _c;
		this.level = _l;
	}
}
