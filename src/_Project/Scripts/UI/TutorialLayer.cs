/*
 * Base behaviour for one tutorial step layer. The owner passes in the two shade sprites through
 * setShade and itself through manager, and then setTutorialData chooses which shade is visible.
 * Awake sets the shade alpha and then calls initLayer, which subclasses override. Subclasses call
 * setShadeHole to size and centre the shade over a rectangle of grid cells. stopGame and
 * tutorialEnd ask the manager to pause or resume time, and tutorialEnd also moves the manager on
 * to the next step.
 */
using UnityEngine;

public class TutorialLayer : MonoBehaviour
{
	#region SHADE
	private UISprite shadeGamePanel		= null;
	private UISprite shadeUIPanel		= null;

	protected UISprite currentShade		= null;
	#endregion

	#region TUTORIAL
	protected TutorialData data			= null;
	private TileTutorialManager parentManager	= null;
	#endregion

	#region MEMBER WITHOUT PROPERTY
	protected float shadeAlpha				= 0.0f;
	#endregion

	#region PROPERTY
	public TileTutorialManager manager
	{
		set
		{
			parentManager = value;
		}
	}
	#endregion

	private void Awake()
	{
		shadeAlpha		= 0.68f;
		currentShade			= null;
		initLayer();
	}

	protected virtual void initLayer()
	{

	}

	public void setShade(UISprite _game, UISprite _ui)
	{
		shadeGamePanel		= _game;
		shadeUIPanel		= _ui;
	}

	/// <summary>
	/// Each cell counts as 1000 units scaled by the window factor. For example, columns 2 to 4 and
	/// row 1 to 1 give a 3000 by 1000 shade before scaling, centred midway between the two corner
	/// cell positions.
	/// </summary>
	protected void setShadeHole(int _left, int _bottom, int _right, int _top)
	{
		if(currentShade != null)
		{
			currentShade.spriteName	= "tutorial_shadow";

			float width				= 1000.0f * Utility.WindowScaleFactor;
			float height			= 1000.0f * Utility.WindowScaleFactor;

			float columnAmount		= Mathf.Abs(_right - _left) + 1;
			float rowAmount			= Mathf.Abs(_top - _bottom) + 1;

			width					*= columnAmount;
			height					*= rowAmount;
			currentShade.width		= (int)width;
			currentShade.height		= (int)height;

			Vector3 leftBottom		= Utility.PositionWithRowNCol(_left, _bottom);
			Vector3 rightTop		= Utility.PositionWithRowNCol(_right, _top);

			Vector3 center			= (leftBottom + rightTop) * 0.5f;
			currentShade.transform.localPosition = center;
		}
	}

	public virtual void setTutorialData(TutorialData _data)
	{
		data = _data;
		setShadeWithType();
	}

	private void setShadeWithType()
	{
		// Both shades are hidden first so that only the chosen one shows.
		shadeGamePanel.alpha			= 0.0f;
		shadeUIPanel.alpha				= 0.0f;

		if(data.isUsingUIPanel)
		{
			currentShade			= shadeUIPanel;
			currentShade.depth		= 99;
		}
		else
		{
			currentShade			= shadeGamePanel;
			currentShade.depth		= 200;
		}

		currentShade.alpha			= shadeAlpha;
	}

	protected void tutorialEnd()
	{
		if(data.pauseGame)
		{
			parentManager.changeTimeStatus(false);
		}

		if(parentManager != null)
		{
			parentManager.tutorialNext();
		}
	}

	protected void stopGame()
	{
		if(data != null && parentManager != null)
		{
			parentManager.changeTimeStatus(data.pauseGame);
		}
	}

	#region Getter
	public ETutorialDataType dataType
	{
		get
		{
			return data.dataType;
		}
	}
	#endregion
}
