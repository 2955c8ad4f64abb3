/*
 * Counts destroyed boxes for a level's box mission and shows progress as "n / total" text. Awake
 * stores this instance in ObstacleReward's static boxTask field, which is how BoxDestroyed is
 * reached. Initialize must run before any count update, because it looks up the Text component and
 * sets the target.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoxTask : MonoBehaviour {

    public int boxAmount;
    private Text countText;
    private int crashedBoxes;

    public Color completeColor;
    public Sprite completeIcon;

    private bool isMission;

    void Awake()
    {
        ObstacleReward.boxTask = this;
    }

    void Start () 
	{
		
	}

    public void Initialize(int boxesToDestroy)
    {
        countText = GetComponentInChildren<Text>();

        boxAmount = boxesToDestroy;
        isMission = true;

        countText.text = crashedBoxes + " / " +  boxesToDestroy;
    }
	
    public void BoxDestroyed()
    {
        crashedBoxes++;
        
        // The count still rises while the object is inactive; only the sound and text updates are
        // skipped.
        if (!gameObject.activeSelf)
        {
            return;
        }

        if(crashedBoxes == boxAmount && GamePreferences.preferences.isSoundOn)
        {
            GetComponent<AudioSource>().Play();
        }

        if(crashedBoxes <= boxAmount)
        {
            countText.text = crashedBoxes + " / " + boxAmount;
            if (crashedBoxes == boxAmount)
            {
                countText.color = completeColor;
                transform.GetChild(0).GetComponentInChildren<Image>().sprite = completeIcon;
            }
        }
        else
        {
            // Past the target, the display drops the " / total" part: 6 boxes against a target of
            // 5 shows "6".
            countText.text = crashedBoxes + "";
        }
        
    }

    public int GetTotalBoxesDestroyed()
    {
        return crashedBoxes;
    }

    public bool IsBoxTaskCompleted()
    {
        // If Initialize never ran, no mission is set and the task counts as done.
        if (isMission)
        {
            return  (crashedBoxes >= boxAmount);
        }
        return true;
    }

    public string GetBoxesDestroyedString()
    {
        return crashedBoxes + " / " + boxAmount;
    }
}
