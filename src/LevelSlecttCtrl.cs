/*
 * Each time the object is enabled, it reads the "levelCompleted" value from PlayerPrefs and shifts
 * this RectTransform's horizontal offsets so the level-button strip is scrolled to that level.
 */
using UnityEngine;

public class LevelSlecttCtrl : MonoBehaviour
{
    RectTransform BtnContent;
    /// <summary>
    /// If the key is missing, index keeps its earlier value, which starts at 0 and so hits the
    /// default case.
    /// </summary>
    int index;
    private void OnEnable()
    {
        if (PlayerPrefs.HasKey("levelCompleted"))
        {
            index = PlayerPrefs.GetInt("levelCompleted");
        }
        BtnContent = GetComponent<RectTransform>();
        Debug.Log(index);
        SetIndex();
    }

    void SetIndex()
    {
        // Every case keeps the width offsetMax.x minus offsetMin.x at 4700, for example 3400 minus
        // -1300 in case 3, and keeps the vertical offsets at ±334. Levels 8 and 9 share the last
        // position, and values outside 1 to 9 leave the offsets unchanged.
        switch (index)
        {
            case 1:
                BtnContent.offsetMax = new Vector2(4700, 334);
                BtnContent.offsetMin = new Vector2(0, -334);
                break;
            case 2:
                BtnContent.offsetMax = new Vector2(4100, 334);
                BtnContent.offsetMin = new Vector2(-600, -334);
                break;
            case 3:
                BtnContent.offsetMax = new Vector2(3400, 334);
                BtnContent.offsetMin = new Vector2(-1300, -334);
                break;
            case 4:
                BtnContent.offsetMax = new Vector2(2700, 334);
                BtnContent.offsetMin = new Vector2(-2000, -334);
                break;
            case 5:
                BtnContent.offsetMax = new Vector2(1900, 334);
                BtnContent.offsetMin = new Vector2(-2800, -334);
                break;
            case 6:
                BtnContent.offsetMax = new Vector2(1200, 334);
                BtnContent.offsetMin = new Vector2(-3500, -334);
                break;
            case 7:
                BtnContent.offsetMax = new Vector2(500, 334);
                BtnContent.offsetMin = new Vector2(-4200, -334);
                break;
            case 8:
            case 9:
                BtnContent.offsetMax = new Vector2(200, 334);
                BtnContent.offsetMin = new Vector2(-4500, -334);
                break;
            default:
                break;
        }
    }


}
