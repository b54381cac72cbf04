/*
 * Defines the requests and responses for three list queries. Each request puts a UserId at tag 0,
 * followed by paging fields or long ids. Each response carries a typed list that ReadFrom rebuilds
 * from the Jce stream, and VipBarListRsp adds a separate total. The list element types override
 * WriteTo and ReadFrom with nothing and declare no members.
 */
using System.Collections.Generic;
using System.Text;
using Wup.Jce;

namespace ZENTERIX
{
    /// <summary>
    /// Request of liveui.getVipBarList.
    /// </summary>
    public sealed class VipListReq : JceStruct
    {
        /// <summary>
        /// iCount sits at tag 1 and iStart at tag 2, so the count comes before the start offset on
        /// the wire. Swapping the two tags would swap their meaning for the peer, because both are
        /// plain ints.
        /// </summary>
        private UserId _tUserId = new UserId();
        private int _iCount;
        private int _iStart;
        private long _lPid;
        private long _lSid;
        private long _lTid;

        public UserId tUserId { get { return this._tUserId; } set { this._tUserId = value; } }
        public int iCount { get { return this._iCount; } set { this._iCount = value; } }
        public int iStart { get { return this._iStart; } set { this._iStart = value; } }
        public long lPid { get { return this._lPid; } set { this._lPid = value; } }
        public long lSid { get { return this._lSid; } set { this._lSid = value; } }
        public long lTid { get { return this._lTid; } set { this._lTid = value; } }

        /// <summary>
        /// The three long ids use tags 3 to 5 here, but 1 to 3 in WeekRankListReq and 0 to 1 in
        /// WSUserInfo. Each struct numbers its tags from 0 on its own, so the same id name never
        /// implies the same tag.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(tUserId, 0);
            _os.Write(iCount, 1);
            _os.Write(iStart, 2);
            _os.Write(lPid, 3);
            _os.Write(lSid, 4);
            _os.Write(lTid, 5);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            // Each Read falls back to the current member when its tag is absent, so a fresh
            // request read from an empty input keeps iCount and iStart at 0.
            tUserId = (UserId)_is.Read(tUserId, 0, false);
            iCount = _is.Read(iCount, 1, false);
            iStart = _is.Read(iStart, 2, false);
            lPid = _is.Read(lPid, 3, false);
            lSid = _is.Read(lSid, 4, false);
            lTid = _is.Read(lTid, 5, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display("", "tUserId");
            this.tUserId?.Display(_os, _level + 1);
            _ds.Display(this.iCount, "iCount");
            _ds.Display(this.iStart, "iStart");
            _ds.Display(this.lPid, "lPid");
            _ds.Display(this.lSid, "lSid");
            _ds.Display(this.lTid, "lTid");
        }
    }

    /// <summary>
    /// Push 6210 (WSPushMessage.sMsg); response of liveui.getVipBarList.
    /// </summary>
    public sealed class VipBarListRsp : JceStruct
    {
        /// <summary>
        /// iTotal is read separately from the list. Nothing here checks it against
        /// vVipBarItem.Count, so the two can differ; for example, iTotal 50 can arrive alongside a
        /// list of 10 items.
        /// </summary>
        private int _iTotal;
        private List<VipBarItem> _vVipBarItem = new List<VipBarItem>();

        public int iTotal { get { return this._iTotal; } set { this._iTotal = value; } }
        public List<VipBarItem> vVipBarItem { get { return this._vVipBarItem; } set { this._vVipBarItem = value; } }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(iTotal, 0);
            _os.Write(vVipBarItem, 1);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            iTotal = _is.Read(iTotal, 0, false);
            // The current list is passed as the value to return when tag 1 is absent, and the
            // result is cast back to List<VipBarItem>. A reply without the list therefore keeps
            // whatever list the field held before.
            vVipBarItem = (List<VipBarItem>)_is.Read(vVipBarItem, 1, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(this.iTotal, "iTotal");
            // The list goes to JceDisplayer as a whole. Unlike the nested structs in the requests,
            // it is neither labelled nor displayed one level deeper here.
            _ds.Display(this.vVipBarItem, "vVipBarItem");
        }
    }

    /// <summary>
    /// Element of VipBarListRsp.vVipBarItem (the code reads none of its fields).
    /// </summary>
    public sealed class VipBarItem : JceStruct
    {
        public override void WriteTo(JceOutputStream _os)
        {
        }

        public override void ReadFrom(JceInputStream _is)
        {
        }
    }

    /// <summary>
    /// Request of liveui.getWeekRankList.
    /// </summary>
    public sealed class WeekRankListReq : JceStruct
    {
        /// <summary>
        /// Carries the same three ids as VipListReq but has no paging fields, so they move down to
        /// tags 1 to 3.
        /// </summary>
        private UserId _tUserId = new UserId();
        private long _lPid;
        private long _lSid;
        private long _lTid;

        public UserId tUserId { get { return this._tUserId; } set { this._tUserId = value; } }
        public long lPid { get { return this._lPid; } set { this._lPid = value; } }
        public long lSid { get { return this._lSid; } set { this._lSid = value; } }
        public long lTid { get { return this._lTid; } set { this._lTid = value; } }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(tUserId, 0);
            _os.Write(lPid, 1);
            _os.Write(lSid, 2);
            _os.Write(lTid, 3);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            // Reads run in ascending tag order, matching the order of the writes.
            tUserId = (UserId)_is.Read(tUserId, 0, false);
            lPid = _is.Read(lPid, 1, false);
            lSid = _is.Read(lSid, 2, false);
            lTid = _is.Read(lTid, 3, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display("", "tUserId");
            this.tUserId?.Display(_os, _level + 1);
            _ds.Display(this.lPid, "lPid");
            _ds.Display(this.lSid, "lSid");
            _ds.Display(this.lTid, "lTid");
        }
    }

    /// <summary>
    /// Push 6220 (WSPushMessage.sMsg); response of liveui.getWeekRankList.
    /// </summary>
    public sealed class WeekRankListRsp : JceStruct
    {
        /// <summary>
        /// The list is the only member, at tag 0. A reply without it keeps the empty list the field
        /// starts with, so callers see zero items rather than null.
        /// </summary>
        private List<WeekRankItem> _vWeekRankItem = new List<WeekRankItem>();

        public List<WeekRankItem> vWeekRankItem { get { return this._vWeekRankItem; } set { this._vWeekRankItem = value; } }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(vWeekRankItem, 0);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            vWeekRankItem = (List<WeekRankItem>)_is.Read(vWeekRankItem, 0, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(this.vWeekRankItem, "vWeekRankItem");
        }
    }

    /// <summary>
    /// Element of WeekRankListRsp.vWeekRankItem (the code reads none of its fields).
    /// </summary>
    public sealed class WeekRankItem : JceStruct
    {
        public override void WriteTo(JceOutputStream _os)
        {
        }

        public override void ReadFrom(JceInputStream _is)
        {
        }
    }

    /// <summary>
    /// Request of liveui.getFansSupportList.
    /// </summary>
    public sealed class FansSupportListReq : JceStruct
    {
        /// <summary>
        /// After the UserId, this request carries a single lPid at tag 1. lSid and lTid do not
        /// appear.
        /// </summary>
        private UserId _tUserId = new UserId();
        private long _lPid;

        public UserId tUserId { get { return this._tUserId; } set { this._tUserId = value; } }
        public long lPid { get { return this._lPid; } set { this._lPid = value; } }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(tUserId, 0);
            _os.Write(lPid, 1);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            tUserId = (UserId)_is.Read(tUserId, 0, false);
            lPid = _is.Read(lPid, 1, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display("", "tUserId");
            this.tUserId?.Display(_os, _level + 1);
            _ds.Display(this.lPid, "lPid");
        }
    }

    /// <summary>
    /// Push 6223 (WSPushMessage.sMsg); response of liveui.getFansSupportList.
    /// </summary>
    public sealed class FansSupportListRsp : JceStruct
    {
        private List<FansSupportItem> _vFansSupportList = new List<FansSupportItem>();

        public List<FansSupportItem> vFansSupportList { get { return this._vFansSupportList; } set { this._vFansSupportList = value; } }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(vFansSupportList, 0);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            // As with the other responses, the current list is the fallback value and the result
            // is cast back to the list type.
            vFansSupportList = (List<FansSupportItem>)_is.Read(vFansSupportList, 0, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(this.vFansSupportList, "vFansSupportList");
        }
    }

    /// <summary>
    /// Element of FansSupportListRsp.vFansSupportList (the code reads none of its fields).
    /// </summary>
    public sealed class FansSupportItem : JceStruct
    {
        public override void WriteTo(JceOutputStream _os)
        {
        }

        public override void ReadFrom(JceInputStream _is)
        {
        }
    }
}
