// Stands in for NGUI's UIPanel, UIRoot, UIAtlas, UIFont, UIButton and UIGrid: plain holders; the grid lays its children out.
using System.Collections.Generic;
using UnityEngine;

public class UIPanel : MonoBehaviour
{
}

public class UIRoot : MonoBehaviour
{
	public int manualHeight = 720;
}

public class UIAtlas : MonoBehaviour
{
}

public class UIFont : MonoBehaviour
{
}

public class UIButton : MonoBehaviour
{
	// a disabled button takes no touches (they fall through)
	public bool isEnabled = true;
}

public class UIGrid : MonoBehaviour
{
	public float cellWidth = 200f;

	// the active children, in order
	public List<Transform> GetChildList()
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform t = transform.GetChild(i);
			if (t.gameObject.activeSelf) list.Add(t);
		}
		return list;
	}

	public void Reposition()
	{
		Place(GetChildList());
	}

	public void RemoveChild(Transform t)
	{
		List<Transform> list = GetChildList();
		if (list.Remove(t)) Place(list);
	}

	// one cell per child, in a row
	void Place(List<Transform> list)
	{
		for (int i = 0; i < list.Count; i++)
		{
			float z = list[i].localPosition.z;
			list[i].localPosition = new Vector3(cellWidth * i, 0f, z);
		}
	}
}
