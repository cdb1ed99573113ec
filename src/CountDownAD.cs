using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// Countdown that swaps sprites backwards, hides its grandparent when done, and gives the base
/// reward on disable.
/// </summary>
public class CountDownAD : MonoBehaviour
{
    Image image;
    public Sprite[] ImageSprite;
    private int index;
    Animator anim;

    void Start()
    {
        Init();
    }

    void Update()
    {
        
    }

    /// <summary>
    /// Called repeatedly, for example from animation events. With 4 sprites index goes 2, 1, 0, -1;
    /// on the call after that it drops to -3 and the grandparent is hidden.
    /// </summary>
    public  void set5Image()
    {
       if(index < 0)
        {
            index--;
            transform.parent.parent.gameObject.SetActive(false);
        }

        if(index>=0)
        {
            image.sprite = ImageSprite[index];
        }
       
        index--;
      
          Debug.Log(index);
    }

    public void Init()
    {
       anim = GetComponent<Animator>();
        image = GetComponent<Image>();
         // Starts on the last sprite, and index points at the one before it.
         index = ImageSprite.Length-2;
        image.sprite = ImageSprite[index+1];
        anim.SetBool("IsPlayer", true);
        anim.Play(1, 0, 0);
    }

    private void OnDisable()
    {
        Time.timeScale = 1;
        // Only a countdown that has run past zero grants the reward; an early disable just resumes
        // time.
        if(index < -1)
        {
            AddGoldUIPanel.singleton.GetGoldPanel(false);
        }
        else
        {
            Debug.Log("等待时间没有结束 -----------不执行");
        }
       
    }
}
