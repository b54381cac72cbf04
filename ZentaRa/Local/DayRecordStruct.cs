/*
 * Defines two Jce-serialized records. RecordItem holds three long ids, a nick, a game name, an
 * attendee count, image and video URIs, a description and a game id. DayRecord groups a date
 * string with a list of RecordItem. In each class, ReadFrom and WriteTo use the same tag numbers,
 * because the tags, not the order of the properties, fix where each field sits in the stream.
 */
using Wup.Jce;
using System.Collections.Generic;
namespace ZentaRa.Local
{
    public class RecordItem : JceStruct
    {
        public long lUid { get; set; }
        public long lTid { get; set; }
        public long lSid { get; set; }
        public string sNick { get; set; }
        public string sGameName { get; set; }
        public long lAttendeeCount { get; set; }
        public string sAvarUri { get; set; }
        public string sVideoUri { get; set; }
        public string sLiveDesc { get; set; }
        public int iGameId { get; set; }
        /// <summary>
        /// Fields are read in tag order 0 to 9, so lAttendeeCount at tag 3 comes before the
        /// strings. A tag changed here without the same change in WriteTo breaks round-tripping of
        /// stored data. The false argument marks each tag as not required, so an absent tag keeps
        /// the value passed in.
        /// </summary>
        public override void ReadFrom(JceInputStream _is)
        {
            lUid = _is.Read(lUid, 0, false);
            lTid = _is.Read(lTid, 1, false);
            lSid = _is.Read(lSid, 2, false);
            lAttendeeCount = _is.Read(lAttendeeCount, 3, false);
            sNick = _is.Read(sNick, 4, false);
            sGameName = _is.Read(sGameName, 5, false);
            sAvarUri = _is.Read(sAvarUri, 6, false);
            sVideoUri = _is.Read(sVideoUri, 7, false);
            sLiveDesc = _is.Read(sLiveDesc, 8, false);
            iGameId = _is.Read(iGameId, 9, false);
        }
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(lUid, 0);
            _os.Write(lTid, 1);
            _os.Write(lSid, 2);
            _os.Write(lAttendeeCount, 3);
            _os.Write(sNick, 4, false);
            _os.Write(sGameName, 5, false);
            _os.Write(sAvarUri, 6, false);
            _os.Write(sVideoUri, 7, false);
            _os.Write(sLiveDesc, 8, false);
            _os.Write(iGameId, 9);
        }
    }

    public class DayRecord : JceStruct
    {
        public string sDate { get; set; }
        public List<RecordItem> vDays { get; set; }
        public override void ReadFrom(JceInputStream _is)
        {
            sDate = _is.Read(sDate, 0, false);
            vDays = (List<RecordItem>)_is.Read<List<RecordItem>>(vDays, 1, false);
        }
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(sDate, 0, false);
            _os.Write(vDays, 1);
        }
    }
}
