using UnityEngine;
using System;

public class UILocalizeValue : UILocalize
{
	public void setStringWithValue(object _value)
	{
		UILabel label	= gameObject.GetComponent<UILabel>();
		if(label != null)
		{
			string Value	= label.text.Replace("##", _value.ToString());
			this.value		= Value;
		}
	}
}
