/*
 * Fills two text panels with text downloaded at start-up, picking the folder from the company name
 * held by UnityCallSDK. Start maps that name to a CompanyName value and calls Load, which starts
 * one GetText coroutine per file. Each download writes its panel's text and then starts
 * ChangeSize, which resizes both containers to fit the text.
 */
using DG.Tweening;
using LitJson;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class About : MonoBehaviour
{

    CompanyName companyName;

    public Text yh, ys, company;
    public GameObject moreBtn;
    public static About _Instance;

    public GameObject iphone;

    public RectTransform _ysRect, _yhRect;
    // Use this for initialization
    void Start()
    {
        if (_Instance == null)
            _Instance = this;

        // When the SDK has no name, nothing is loaded and the company text keeps whatever the
        // scene set.
        if (UnityCallSDK.Instance.gongsiName != null)
        {
            company.text = UnityCallSDK.Instance.gongsiName;
            companyName = GYManager.GetName(UnityCallSDK.Instance.gongsiName);
            Debug.Log("companyName========" + companyName);
            Load("https://downloads.example/apk/raw/", companyName.ToString());
        }
    }

    public void Load(string path, string companyName)
    {
        string lastPath = path + companyName;
        StartCoroutine(GetText(lastPath, "yhxy"));
        StartCoroutine(GetText(lastPath, "yszc"));
    }


    IEnumerator ChangeSize()
    {
        
        // Waiting to the end of the frame lets the text rects take their new size first; each
        // container gets the text height plus 20, so a text 300 high gives a container 320 high.
        yield return new WaitForEndOfFrame();
        var ysTextRect = ys.GetComponent<RectTransform>();
        _ysRect.sizeDelta = new Vector2(_ysRect.sizeDelta.x, ysTextRect.sizeDelta.y + 20);

        var yhTextRect = yh.GetComponent<RectTransform>();
        _yhRect.sizeDelta = new Vector2(_yhRect.sizeDelta.x, yhTextRect.sizeDelta.y + 20);
    }
    public IEnumerator GetText(string path, string fileName)
    {
        string info = path + "/" + fileName + ".txt";
        Debug.Log("info==" + info);
        WWW w = new WWW(info);
        yield return w;

        Debug.Log("w==" + w.text);
        switch (fileName)
        {
            case "yhxy":
                yh.text = w.text;
                break;
            case "yszc":
                ys.text = w.text;
                break;
        }
        StartCoroutine(ChangeSize());
    }






}
