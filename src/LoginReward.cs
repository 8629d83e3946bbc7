/*
 * Builds a table of seven daily login rewards, each an item type and a count, and exposes a public
 * action for reward notification.
 */
using UnityEngine;
public class LoginReward : MonoBehaviour
{
    public System.Action rewardNotify;

    protected struct LoginRewardEvent
    {
        public int itemType;
        public int itemCount;
        public LoginRewardEvent(int _type, int _count)
        {
            itemType = _type;
            itemCount = _count;
        }
    }

    private LoginRewardEvent[] dailyRewards;

    void Start()
    {
        // The table is filled only in Start, so dailyRewards stays null until Unity has called
        // Start; every day here holds type 0 with count 100.
        dailyRewards = new LoginRewardEvent[] {
            new LoginRewardEvent(0,100),
            new LoginRewardEvent(0,100),
            new LoginRewardEvent(0,100),
            new LoginRewardEvent(0,100),
            new LoginRewardEvent(0,100),
            new LoginRewardEvent(0,100),
            new LoginRewardEvent(0,100)
        };
    }
}
