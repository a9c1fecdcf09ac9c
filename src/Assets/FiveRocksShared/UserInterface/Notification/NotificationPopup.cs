/*
 * Builds a pager of notification nodes when the component wakes. A hard-coded data list is turned
 * into child objects, all stacked at one local position, and resetNodeStatus keeps only the node
 * at nodeIndex active while the label shows "position/total". Next and previous clicks move the
 * index with wrap-around. Each node gets this popup as parentPopup so it can report its own
 * removal through nodeRemoved. Closing goes through the parent button's toggle when one was
 * assigned; otherwise the popup destroys itself.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class NotificationPopup : MonoBehaviour
{
	NotificationButton mParentButton;
	
	public NotificationNode nodeSample;
	public List<NotificationNodePremade> premadeNodeList;
	
	List<NotificationNode> nodeList;
	int nodeIndex;
	
	public UILabel notiCountLabel;

	public NotificationButton parentButton
	{
		set
		{
			mParentButton = value;
		}
	}
	void Awake()
	{
		nodeDataLoadEnded();
	}
	
	void nodeDataLoadEnded()
	{
		List<NotificationData> dataList = new List<NotificationData>();
		makeNotiDataListManually(dataList);
		nodeList = new List<NotificationNode>();
		foreach(NotificationData data in dataList)
		{
			GameObject sample = nodeSample.gameObject;
			// Data index 0 and 1 pick the matching premade prefab; any other index falls back to
			// nodeSample.
			if(data.index == 0)
				sample = premadeNodeList[0].gameObject;
			else if(data.index == 1)
				sample = premadeNodeList[1].gameObject;
			
			GameObject selected
			= NGUITools.AddChild(gameObject, sample);
			NotificationNode node = selected.GetComponent<NotificationNode>();
			node.setData(data);
			node.parentPopup = this;
			node.transform.localPosition = new Vector3(91f,271f,0f);
			nodeList.Add(node);
		}
		nodeIndex = 0;
		resetNodeStatus();
	}
	
	void resetNodeStatus()
	{
		foreach(NotificationNode wNode in nodeList)
		{
			int i = nodeList.IndexOf(wNode);
			wNode.gameObject.SetActive(i==nodeIndex);
		}
		
		// The label is one-based, so the first of two nodes reads "1/2".
		notiCountLabel.text = (nodeIndex+1).ToString() + "/" + nodeList.Count.ToString();
	}
	
	void nextButtonClicked()
	{
		nodeSelected(1);
	}
	
	void prevButtonClicked()
	{
		nodeSelected(-1);
	}
	
	void nodeSelected(int _addedIndex)
	{
		if(nodeList.Count <= 0)
			return;
		
		nodeIndex += _addedIndex;
		// Wraps in both directions: with 2 nodes, stepping +1 from index 1 gives 2, which becomes
		// 0, and stepping -1 from 0 gives 1.
		while(nodeIndex < 0)
			nodeIndex += nodeList.Count;
		while(nodeIndex >= nodeList.Count)
			nodeIndex -= nodeList.Count;
		resetNodeStatus();
	}
	
	public void nodeRemoved(NotificationNode _node)
	{
		if(nodeList.Contains(_node))
		{
			nodeList.Remove(_node);
			GameObject.Destroy(_node.gameObject);
		}
		
		// Pulls the index back onto the last node; if the list is now empty it becomes -1, so no
		// node is active and the label reads "0/0".
		if(nodeIndex >= nodeList.Count)
			nodeIndex = nodeList.Count-1;
		
		resetNodeStatus();
	}
	
	void deleteAllButtonClicked()
	{
		foreach(NotificationNode wNode in nodeList)
		{
			GameObject.Destroy(wNode.gameObject);
		}
		nodeList.Clear();
		nodeIndex = nodeList.Count-1;
		resetNodeStatus();
	}
	
	void makeNotiDataListManually(List<NotificationData> _dataList)
	{
		NotificationData wData = new NotificationData();
		wData.setInitial(0, "Combo changed", "more powerful\nand strong");
		_dataList.Add(wData);
		
		NotificationData wData2 = new NotificationData();
		wData2.setInitial(1, "Daily bonus added", "and level removed");
		_dataList.Add(wData2);
	}
	
	void closeButtonClicked()
	{
		if(mParentButton != null)
			mParentButton.toggleNotificationPopup();
		else
			GameObject.Destroy(gameObject);
	}
}
