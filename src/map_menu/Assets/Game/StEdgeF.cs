// 맵 스크롤 경계
public struct StEdgeF
{
	public float left;
	public float right;
	public float top;
	public float bottom;
}
