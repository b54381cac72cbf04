using Wup.Jce;

namespace TorroRex.Model
{
    /// <summary>
    /// One quiz of the room, as its push (GambleViewModel.GambleInfoUri) carries it: the two sides (unit
    /// id, name, odds ×10) and the state (1 = open for stakes).
    /// </summary>
    public class LocalGambleInfo : JceStruct
    {
        public int UnitAId { get; set; }
        public string UnitAName { get; set; } = "";
        public int UnitAOdd { get; set; }
        public int UnitBId { get; set; }
        public string UnitBName { get; set; } = "";
        public int UnitBOdd { get; set; }
        public int GambleState { get; set; }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(UnitAId, 0);
            _os.Write(UnitAName, 1);
            _os.Write(UnitAOdd, 2);
            _os.Write(UnitBId, 3);
            _os.Write(UnitBName, 4);
            _os.Write(UnitBOdd, 5);
            _os.Write(GambleState, 6);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            UnitAId = _is.Read(UnitAId, 0, false);
            UnitAName = _is.Read(UnitAName, 1, false);
            UnitAOdd = _is.Read(UnitAOdd, 2, false);
            UnitBId = _is.Read(UnitBId, 3, false);
            UnitBName = _is.Read(UnitBName, 4, false);
            UnitBOdd = _is.Read(UnitBOdd, 5, false);
            GambleState = _is.Read(GambleState, 6, false);
        }
    }
}
