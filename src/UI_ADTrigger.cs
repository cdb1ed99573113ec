/*
 * On click, sets SceneChangeManager's fadeDelegate to call Video_Coins, then calls FadeShowAD(0f),
 * so the callback is in place before the fade starts.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_ADTrigger : MonoBehaviour
{
	private Button button;
	// Use this for initialization
	void Start()
	{
		button = GetComponent<Button>();
		button.onClick.AddListener(() =>
		{
			SceneChangeManager.Instance.fadeDelegate = () => {
				SceneChangeManager.Instance.Video_Coins();
			};
			SceneChangeManager.Instance.FadeShowAD(0f);
			Debug.Log("HHHHH");
		});
	}
}
