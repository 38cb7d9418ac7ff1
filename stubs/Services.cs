// Stand-ins for the ad service (Global.AD) and the game service for leaderboards and achievements
// (Global.GPS). Neither can be had here: each call prints one line saying what was asked, and does
// nothing else.
using System;

public class AdService
{
    public void ShowBanner() => Console.WriteLine("AD: show banner");
    public void HideBanner() => Console.WriteLine("AD: hide banner");
    public void InterstitialShow() => Console.WriteLine("AD: show interstitial");
}

public class GameService
{
    public void SendLeaderBoardScore(int score, int board) => Console.WriteLine("GPS: leaderboard " + board + " score " + score);
    public void SendAchievementScore(string id, float percent) => Console.WriteLine("GPS: achievement " + id + " " + percent + "%");
}
