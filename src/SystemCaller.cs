/// <summary>
/// How the game asks for ads: "1" a new game and "4" game over show an interstitial, "2" a revive
/// the rewarded video.
/// </summary>
public class SystemCaller
{
    public void DisplayAD(string type)
    {
        if (type == "2") AdManager.Instance.ShowRewardVideo();
        else if (type == "1" || type == "4") AdManager.Instance.ShowInterstitial();
    }
}
