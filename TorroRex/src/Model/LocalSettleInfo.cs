using Wup.Jce;

namespace TorroRex.Model
{
    /// <summary>
    /// The settlement of one of the user's stakes, as its push (GambleViewModel.GambleSettleUri) carries
    /// it: the winner's nick (empty when the user missed), the quiz time (Unix seconds) and the bet type
    /// (ZENTERIX.EBetType).
    /// </summary>
    public class LocalSettleInfo : JceStruct
    {
        public string WinnerNick { get; set; } = "";
        public long GambleTime { get; set; }
        public int BetType { get; set; }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(WinnerNick, 0);
            _os.Write(GambleTime, 1);
            _os.Write(BetType, 2);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            WinnerNick = _is.Read(WinnerNick, 0, false);
            GambleTime = _is.Read(GambleTime, 1, false);
            BetType = _is.Read(BetType, 2, false);
        }
    }
}
