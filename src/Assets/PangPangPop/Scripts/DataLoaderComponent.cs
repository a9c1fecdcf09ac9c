/*
 * Loads game data unless it is already loaded. It turns touch off, dims the screen and starts one
 * download coroutine per data source; each coroutine parses its XML into GameDataManager and saves
 * the raw text. A shared counter of finished sources calls dataLoadEnded, which turns touch back
 * on and hides the overlay, and then notifies the receivers once the last source finishes, whether
 * it failed or not. If data is already loaded, Awake calls dataLoadEnded directly and sends no
 * message.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

public class DataLoaderComponent : MonoBehaviour
{
	public UISprite darkness          = null;
	public UILabel label              = null;
    public UILabel errorLabel         = null;
    public GameObject[] messageReceiverList;
    public bool isTestVersion = false;
    public static string DATA_URL = "http://gamedata.example/";
    
    private int dataLoadCount;
    private int dataLoadReqCount;

    void Awake()
    {
        this.gameObject.transform.localPosition = Vector3.zero;
        
        if (!GameDataManager.Instance.isDataLoaded)
            dataLoadFromWeb();
        else
            dataLoadEnded();
    }

    public void dataLoadFromWeb()
    {
        UICamera cam = NGUITools.FindInParents<UICamera>(gameObject);
        cam.useTouch = false;
        this.darkness.alpha = 0.8f;
        this.label.alpha = 1f;
        
        List<string> dslist = GameDataManager.Instance.allDataSrcList;
        dataLoadCount = 0;
        // With an empty source list no coroutine runs, so the count never reaches this target and
        // the overlay stays up with touch off.
        dataLoadReqCount = dslist.Count;
        foreach(string ds in dslist)
        {
            // The coroutine is started by name, so the source is passed as an object argument; all
            // requests run at the same time.
            StartCoroutine("dataLoadWithSrc", ds);
        }
        this.errorLabel.alpha = 1f;
        this.errorLabel.text = string.Empty;
    }
    
    private IEnumerator dataLoadWithSrc(object _arg)
    {
        string src = _arg.ToString();
        string url = DATA_URL;
        if (isTestVersion) url += "map_test";
        else url += "map";
        // The URL is the base, then "map" or "map_test", then the source name with ".xml", e.g. a
        // source named items gives base + "map/items.xml".
        url = url + "/" + src + ".xml";
        WWW webObject = new WWW(url);
        yield return webObject;
        
        if (!webObject.isDone)
        {
            yield break;
        }
        
        if (webObject.error != null)
        {
            // A failed download still counts toward completion, so one bad source does not hold
            // the loader open; nothing is parsed or saved for it.
            ++dataLoadCount;
            if (dataLoadCount == dataLoadReqCount)
            {
                this.dataLoadEnded();
                this.sendMessageLoadEnded();
            }
            yield break;
        }

        string data = webObject.text;
        try
        {

            XmlNodeList nodeList = Utility.GetXmlNodeListWithString(data); // xml -> Node
            GameDataManager.Instance.loadData(src, nodeList);
        }
        catch (System.Exception e)
        {
            // A parse error is added to the on-screen error label, and the other sources carry on
            // loading.
            this.errorLabel.text += e.ToString() + "\n\n";
        }
        finally
        {
            // The raw text is saved under the source name even if parsing failed. The counter
            // advances in finally, so every fetched source counts exactly once.
            Utility.saveValue(src, webObject.text);
            
            ++dataLoadCount;
            if (dataLoadCount == dataLoadReqCount)
            {
                this.dataLoadEnded();
                this.sendMessageLoadEnded();
            }
        }
    }
    
    public void sendMessageLoadEnded()
    {
        int length = messageReceiverList.Length;
        for (int i=0; i<length; i++)
        {
            // SendMessage needs a dataLoadEnded handler on each receiver by default and logs an
            // error if there is none.
            messageReceiverList[i].SendMessage("dataLoadEnded");
        }
    }
    
    private void dataLoadEnded()
    {
        UICamera cam = NGUITools.FindInParents<UICamera>(gameObject);
        cam.useTouch = true;
        this.darkness.alpha = 0f;
        this.label.alpha = 0f;
        this.errorLabel.alpha = 0.0f;
        
        // Translation runs only when the loading type is InWeb.
        if (GameDataManager.Instance.gameDataLoadingType == EGameDataLoadingType.InWeb)
        {
	        GameDataManager.Instance.translateAllData();
        }
    }
}
