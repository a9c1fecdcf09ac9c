/*
 * Forwards a click to the receiver object through SendMessage with the configured function name,
 * and logs a warning instead when either is unset. The receiver comes from the inspector or from
 * setReceiver.
 */
using UnityEngine;

public class FunctionCallButton : MonoBehaviour
{
	public GameObject mReceiver;

	public string functionName;

	public void setReceiver(GameObject _g)
	{
		this.mReceiver = _g;
	}

	private void OnClick()
	{
		if (this.mReceiver == null)
		{
			CGLog.Warning("RECEIVER ISN'T SET");
		}
		else if (this.functionName == null)
		{
			CGLog.Warning("FUNCTION NAME ISN'T SET");
		}
		else
		{
			CGLog.Normal("FunctionCallButton: " + this.functionName + " TO " + this.mReceiver);
			this.mReceiver.SendMessage(this.functionName);
		}
	}
}
