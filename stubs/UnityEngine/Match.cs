// Stand-in for Unity's (UNet) matchmaker types: plain data, no service behind them.
namespace UnityEngine.Networking.Match
{
    public class MatchDesc
    {
        public string name = "";
        public int currentSize, maxSize;
    }

    public class MatchInfo { }
}
