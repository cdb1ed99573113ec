/*
 * Drives scene changes from the level-select UI. Awake prepares the select view only when the
 * active scene is "LevelSelect". RecommendSeceneLoad shows a recommend panel for "Level_03" when
 * car index 2 is not owned but index 0 or 1 is; in every other case it goes straight to
 * ChangeToSceneLoading. ChangeToSceneLoading asks the SDK with code "113". On reply "1" or "3" it
 * hands the load to the SDK and schedules ProtectLoad, and on any other reply it loads the scene
 * directly.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using LitJson;
using DG.Tweening;

public class LO_LoadScene : MonoBehaviour {
	//测试sceneName 
	string sceneName;

	RectTransform LevelSelectCanvas;

	public GameObject LoadingBG;

	//推荐界面
	public GameObject RecommendPanel;
	[SerializeField]
	[Range (0f, 5f)]
	float closeButtonFade;
	[SerializeField]
	[Range (0f, 5f)]
	float ADFade;
	void Awake () {
		
		if (SceneManager.GetActiveScene ().name == "LevelSelect") {
			InitializationSelectView ();
		} else {
			Debug.LogError ("当前场景可能不是LevelSelect场景,Scene名称可能错误，否则，请检查是否存在LevelSelect场景是否存在，if条件是否正确。");
		}
	}

	private void OnEnable () {
		// The garage is entered on enable only in the PlayerSelect scene.
		if (SceneManager.GetActiveScene ().name != "PlayerSelect") {
			return;
		}
		if (SceneChangeManager.Instance != null) {
			SceneChangeManager.Instance.GetInGarage ();
		}

	}

	//----------Level_LoadChange--------------
	public void ChangeToScene (string sceneName) {
		LO_LoadingScreen.LoadScene (sceneName);				
		
	}
	public void ChangeToSceneLoading (string sceneName) {
		this.sceneName = sceneName;
		// The reply is split on commas and only its first field decides the route.
		string[] back=UnityCallSDK.U3dCallSDKReturnString("113",new string[]{"113"}).Split(',');
		if (back[0]=="1"||back[0]=="3")
		{
			UnityCallSDK.Instance.LoadSceneName = sceneName;
			UnityCallSDK.U3dCallSDK ("113", new string[]{"113"});
			Debug.Log ("Loading 发送消息成功");
			// ProtectLoad loads the scene directly after 10 seconds, in case the SDK route has not
			// changed scenes.
			Invoke ("ProtectLoad", 10);

		}
		else {
			Debug.Log ("Loading 失败 收到消息为0");
			SceneManager.LoadSceneAsync (sceneName);
		}
	}

	void ProtectLoad ()
	{
		Debug.Log ("加载保护程序启动");
		SceneManager.LoadSceneAsync (sceneName);
	}
	public void RecommendSeceneLoad (string sceneName) {
		InitializationSelectView ();
		this.sceneName = sceneName;
		UnityCallSDK.Instance.LoadSceneName = sceneName;
		if (sceneName == "Level_03")
		{
			if (!PlayerPrefs.HasKey ("OwnedCarIndex2")) {
				if (PlayerPrefs.HasKey ("OwnedCarIndex0") || PlayerPrefs.HasKey ("OwnedCarIndex1")) {
					// If no vehicle has this name, the method ends without loading or showing
					// anything.
					for (int i = 0; i < PlayerVehicles.Instance.vehicles.Length; i++) {
						if (PlayerVehicles.Instance.vehicles [i].name == "米拉利")
						{
							if (PlayerVehicles.Instance.vehicles [i].IconImage != null) {
								RecommendPanel.SetActive (true);
								Transform[] trans = RecommendPanel.GetComponentsInChildren<Transform> ();
								foreach (Transform t in trans) {
									if (t.name == "CarIconImg") {
										t.GetComponent<Image> ().sprite = PlayerVehicles.Instance.vehicles [i].IconImage;
									}
									if (t.name == "CloseButton") {

										// The delegate is stored on SceneChangeManager before the
										// ad and close-button fades start, with 1.5 as the ad fade
										// value.
										SceneChangeManager.Instance.fadeDelegate = () => {
											SceneChangeManager.Instance.AD_MiLaLi ();
										};
										SceneChangeManager.Instance.FadeShowAD (1.5f);
										SceneChangeManager.Instance.FadeShowButton (t.gameObject, closeButtonFade);
									}

								}

							} else {
								Debug.LogError ("资源对象PlayerVehicles的" + PlayerVehicles.Instance.vehicles [i].name + "的图片为null，请检查‘Demolition/Resources/PlayerVehicles’");
								// A missing icon falls back to a plain load instead of showing the
								// panel.
								ChangeToSceneLoading (sceneName);
							}

						}
					}
						

				} else {
					ChangeToSceneLoading (sceneName);
				}

			} else {
				ChangeToSceneLoading (sceneName);
			}

		} else {
			ChangeToSceneLoading (sceneName);
		}

	}


	public void CloseRecommendPanel () {
		// The close button is hidden again so it starts hidden the next time the panel opens.
		LoadingBG.SetActive (true);
		ChangeToSceneLoading (sceneName);

		RecommendPanel.SetActive (false);
		RecommendPanel.transform.Find ("BackgroundImg/CloseButton").gameObject.SetActive (false);

	}

	public void GetCar () {
		Debug.Log ("获得豪车");
		// Only players not owning car index 2 get here; the purchase is reported only when the SDK
		// instance exists.
		if (!PlayerPrefs.HasKey ("OwnedCarIndex2")) {

			if (UnityCallSDK.Instance) {
				UnityCallSDK.Instance.getGameProgress (IDType.buy_car_people, "米拉利", "1");
			}
			SceneChangeManager.Instance.fadeDelegate = () => {
				SceneChangeManager.Instance.Video_MiLaLi ();
			};
			SceneChangeManager.Instance.FadeShowAD (0);

			RecommendPanel.SetActive (false);

		}

	}

	public void InitializationSelectView () {
		// GetComponent on a missing canvas throws a NullReferenceException here.
		LevelSelectCanvas = GameObject.Find ("LevelSelectCanvas").GetComponent<RectTransform> ();

		// Inspector references win; GameObject.Find only finds active objects.
		if (RecommendPanel == null) {
			RecommendPanel = GameObject.Find ("RecommendCarPanel");
		}
		if (RecommendPanel != null) {
			RecommendPanel.SetActive (false);
		}
		else
		{
			Debug.LogError("RecommendCarPanel找不到，请确认是否存在");
		}
		if(LoadingBG==null)
		{
			LoadingBG = GameObject.Find("LoadingBG");
		}
		if(LoadingBG!=null)
		{
			LoadingBG.SetActive(false);
		}else
		{
			Debug.LogError("LoadingBG找不到，请确认是否存在");
		}
    }
}
