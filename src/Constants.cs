/// <summary>
/// Counters the scripts share: coins picked up and robots killed.
/// </summary>
public class Constants
{
    public static int _coinsCount;
    public static int _killRobot;
}
