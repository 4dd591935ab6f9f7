namespace WelbeVel.GamerServices.DailyReward.Model
{
    /// <summary>
    /// The daily reward days, counted from 0: the day that can be claimed now and the days claimed.
    /// </summary>
    public interface IDailyRewardModel
    {
        int CurrentDay { get; }

        bool RewardClaimed(int day);
    }

    /// <summary>
    /// How a day's card shows: Unlocked once claimed, Current for today, Locked otherwise.
    /// </summary>
    public enum RewardState
    {
        Locked,
        Current,
        Unlocked
    }
}
