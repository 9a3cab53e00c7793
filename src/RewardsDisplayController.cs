using UnityEngine;

public class RewardsDisplayController : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }


    public void ShowRewards()
    {
        SetAlpha(1.0f);
    }

    public void HideRewards()
    {
        SetAlpha(0.0f);
    }

    public CanvasGroup RewardsGroup;

    /// <summary>
    /// Changes alpha only. Raycast blocking and interactivity of RewardsGroup stay as they are.
    /// </summary>
    public void SetAlpha(float a)
    {
        RewardsGroup.alpha = a;
    }

}
