/*
 * Highlights the touched tile with a grid frame about 1.0666× a tile in size, which jumps to a
 * cell or follows a drag, and with a circle that spins at 150 degrees per second. Awake hides both
 * and reads the tile size, so GameManager must exist first.
 */
using UnityEngine;

public class TileTouchedObject : MonoBehaviour {
public UISprite touchedCircle;
public UISprite touchedGrid;

private float circleAngle;
private float circleRotateVelocity;

void Awake () {
	touchedCircle.alpha = 0f;
	touchedGrid.alpha = 0f;
	circleAngle = 0f;
	circleRotateVelocity = 150f;
	
	Vector3 gridSize = GameManager.Instance.GetTileSize();
	gridSize *= 1.0666f;
	touchedGrid.width = (int)gridSize.x;
	touchedGrid.height = (int)gridSize.y;
}

	public void setTouched (int _row, int _col)
	{
		touchedCircle.alpha = 0f;
		base.gameObject.transform.localPosition = Utility.PositionWithRowNCol(_row, _col);
		touchedGrid.alpha = 1f;
	}
	
	public void setDragged (Vector3 _dest)
	{
		base.gameObject.transform.localPosition = _dest;
	}
	
	public void setTouchedOff ()
	{
		touchedGrid.alpha = 0f;
	}

	void Update ()
	{
		// Skips rotation while the circle is nearly invisible, and setTouched sets its alpha to 0.
		if(touchedCircle.alpha < 0.1f){
			return;
		}
		circleAngle += circleRotateVelocity * Time.deltaTime;
		if(circleAngle > 360f){
			circleAngle -= 360f;
		}
		touchedCircle.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, circleAngle));
	}
}
