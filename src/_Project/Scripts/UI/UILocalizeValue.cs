/*
 * Sets the localized text for key with every "##" replaced by the value's string.
 */
using UnityEngine;
using System;

public class UILocalizeValue : UILocalize
{
	public void setStringWithValue(object _value)
	{
		UILabel label	= gameObject.GetComponent<UILabel>();
		if(label != null)
		{
			this.value		= Localization.Get(key).Replace("##", _value.ToString());
		}
	}
}
