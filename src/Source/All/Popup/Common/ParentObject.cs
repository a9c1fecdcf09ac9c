/*
 * Each Find access searches the scene for a ParentObject, warning and returning null if none.
 */
using UnityEngine;

public class ParentObject : MonoBehaviour
{
	public static ParentObject Find
	{
		get
		{
			ParentObject _parent = FindObjectOfType(typeof(ParentObject)) as ParentObject;
			if (_parent == null) { CGLog.Warning("CANNOT FIND ParentObject"); }
			return _parent;
		}
	}
}
