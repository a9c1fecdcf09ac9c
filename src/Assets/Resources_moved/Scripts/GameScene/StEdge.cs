// 맞은 타일들의 경계
public struct StEdge
{
	public int leftRow;
	public int rightRow;
	public int botCol;
	public int topCol;
}
