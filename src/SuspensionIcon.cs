using UnityEngine;


// 准备挂在到设置里的场景悬浮窗的图标上
public class SuspensionIcon : MonoBehaviour
{
	public bool isIcon_In;// true 为进入场景的 false为退出场景时的
	// Use this for initialization
	void Start()
	{
		// The choice between entry and exit is set in the Inspector for each icon.
		if (isIcon_In)
		{
			SceneChangeManager.Instance.Icon_IN();
		}
		else
		{
			SceneChangeManager.Instance.Icon_OUT();
		}
	}

	// Update is called once per frame
	void Update()
	{

	}
}
