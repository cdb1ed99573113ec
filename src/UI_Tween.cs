using UnityEngine;

public class UI_Tween : MonoBehaviour
{
	private Transform transf;
	private Vector3 previousScale;
	/// <summary>
	/// The Range attribute only limits the Inspector; a value of 0 set from code would divide by
	/// zero below.
	/// </summary>
	[Range(1, 5)]
	public float durationTime = 1f;

	public AnimationCurve animationCurve;

	private float x;
	// Use this for initialization
	void Start()
	{
		previousScale = transform.localScale;
		transf = GetComponent<RectTransform>();
	}


	// Update is called once per frame
	void Update()
	{
		// x keeps growing and never resets, so the curve's post-wrap mode decides what happens
		// after one duration.
		transf.localScale = Vector3.one * animationCurve.Evaluate(x += Time.deltaTime / durationTime);

	}
}
