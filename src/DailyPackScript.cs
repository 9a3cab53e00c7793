/*
 * Grants one free pack per calendar day. Two seconds after Start it compares the last reward date
 * with today's midnight; if the date is earlier, it adds a pack, records today's date and shows
 * the reward panel with its background.
 */
using UnityEngine;
using System;

public class DailyPackScript : MonoBehaviour
{
    public SettingsHandler handler;
    public CanvasGroup rewardPanel;

	void Start ()
	{
        Invoke("CheckForDailyReward", 2f);
    }

    void Update()
    {

    }

    public void CheckForDailyReward()
    {
        DateTime now = DateTime.Today;

        if(PlayerState.Instance.LastDailyPackReward < now)
        {
            GiveDailyPack(now);
        }
    }

    private void GiveDailyPack(DateTime now)
    {
        PlayerState.Instance.PackCount++;
        PlayerState.Instance.LastDailyPackReward = now;
        handler.MakeSubPanelVisibleNow(rewardPanel);
        handler.ShowBackground();
    }

    public void TESTGiveDailyReward()
    {
        // An ordinary stored date is always earlier than itself plus 25 hours, so every call
        // grants a pack dated today.
        DateTime oncePerDay = PlayerState.Instance.LastDailyPackReward.AddHours(25f);

        if (PlayerState.Instance.LastDailyPackReward < oncePerDay)
        {
            GiveDailyPack(DateTime.Today);
        }
    }
}
