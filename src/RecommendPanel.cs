/*
 * In Start, finds its image, its two buttons and its text among its children by exact object name.
 * Each one found replaces the value set in the Inspector, and an error is logged for each one
 * missing. SetCarIconImage then swaps the car picture.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class RecommendPanel : MonoBehaviour
{
	// 汽车图片
	public Image CarIconImg;

	// 关闭按钮
	public Button CloseButton;

	// 跳转商店按钮
	public Button GetCarButton;

	// 文字
	public Text TipText;

	void Start()
	{
		// 通过类型查找子物体
		Transform[] transforms = GetComponentsInChildren<Transform>();

		// 遍历查找
		foreach (Transform item in transforms)
		{
			// GetComponentsInChildren includes this object itself. If two children share a name,
			// the one found later wins.
			if (item.name == "CarIconImg")
			{
				CarIconImg = item.GetComponent<Image>();
			}
			else if (item.name == "CloseButton")
			{
				CloseButton = item.GetComponent<Button>();
			}
			else if (item.name == "GetCarButton")
			{
				GetCarButton = item.GetComponent<Button>();
			}
			else if (item.name == "TipText")
			{
				TipText = item.GetComponent<Text>();
			}
		}

		if (CarIconImg == null)
		{
			Debug.LogError("RecommendPanel预制体的CarIconImg为空或不存在，请检查");

		}

		if (CloseButton == null)
		{
			Debug.LogError("RecommendPanel预制体的CloseButton为空或不存在，请检查");

		}

		if (GetCarButton == null)
		{
			Debug.LogError("RecommendPanel预制体的GetCarButton为空或不存在，请检查");

		}

		if (TipText == null)
		{
			Debug.LogError("RecommendPanel预制体的TipText为空或不存在，请检查");

		}
	}
	// Update is called once per frame
	void Update()
	{
	   
	}

	/// <summary>
	/// 设置入口图片
	/// </summary>
	/// <param name="sprite"></param>
	public void SetCarIconImage(Sprite sprite)
	{
		// Needs Start to have run and found CarIconImg first.
		CarIconImg.sprite = sprite;
	}
}
