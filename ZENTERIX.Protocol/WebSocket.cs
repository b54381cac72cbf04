/*
 * Declares the structs that travel over the WebSocket connection. The frame and push envelopes
 * reuse ModuleInterface base types unchanged. The other structs are the payloads for registration,
 * deregistration, token verification and launch. WSPushMessage exposes its inherited vData byte
 * list under the name sMsg. LiveLaunchReq nests a UserId and a LiveUserbase, while the
 * registration payload carries plain long ids and no UserId.
 */
using System.Collections.Generic;
using System.Text;
using Wup.Jce;

namespace ZENTERIX
{
    /// <summary>
    /// WebSocket frame: iCmdType (EWebSocketCommandType) at tag 0, payload vData at tag 1; the same
    /// envelope as ModuleInterface.WebSocketCommand_.
    /// </summary>
    public sealed class WebSocketCommand : ModuleInterface.WebSocketCommand_
    {
    }

    /// <summary>
    /// Payload of EWSCmd_PushMessage frames: iUri names the push struct carried in sMsg. The same
    /// envelope as ModuleInterface.TafPush, whose vData the callers call sMsg here.
    /// </summary>
    public sealed class WSPushMessage : ModuleInterface.TafPush
    {
        /// <summary>
        /// Starts sMsg as an empty byte list, so a new message has a payload list to append to
        /// before it is filled.
        /// </summary>
        public WSPushMessage()
        {
            this.vData = new List<byte>();
        }

        /// <summary>
        /// sMsg is not a separate field. Getting or setting it goes straight to the inherited
        /// vData, so assigning through either name replaces the bytes seen by both.
        /// </summary>
        public List<byte> sMsg { get { return this.vData; } set { this.vData = value; } }
    }

    /// <summary>
    /// Payload of EWSCmd_RegisterReq.
    /// </summary>
    public sealed class WSUserInfo : JceStruct
    {
        /// <summary>
        /// Carries lSid, lTid and lUid at tags 0 to 2, with the user id last. UserId, by contrast,
        /// puts its lUid at tag 1.
        /// </summary>
        private long _lSid;
        private long _lTid;
        private long _lUid;

        public long lSid { get { return this._lSid; } set { this._lSid = value; } }
        public long lTid { get { return this._lTid; } set { this._lTid = value; } }
        public long lUid { get { return this._lUid; } set { this._lUid = value; } }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(lSid, 0);
            _os.Write(lTid, 1);
            _os.Write(lUid, 2);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            lSid = _is.Read(lSid, 0, false);
            lTid = _is.Read(lTid, 1, false);
            lUid = _is.Read(lUid, 2, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(this.lSid, "lSid");
            _ds.Display(this.lTid, "lTid");
            _ds.Display(this.lUid, "lUid");
        }
    }

    /// <summary>
    /// Payload of EWSCmd_RegisterRsp.
    /// </summary>
    public sealed class WSRegisterRsp : JceStruct
    {
        private int _iResCode;

        public int iResCode { get { return this._iResCode; } set { this._iResCode = value; } }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(iResCode, 0);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            // The fallback is the current iResCode, which is 0 on a fresh instance, so a reply
            // without tag 0 reads as 0.
            iResCode = _is.Read(iResCode, 0, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(this.iResCode, "iResCode");
        }
    }

    /// <summary>
    /// Payload of EWSCmd_DeRegisterReq.
    /// </summary>
    public sealed class WSDeRegisterReq : JceStruct
    {
        private int _iDeRegisterType;

        /// <summary>
        /// A plain int at tag 0; this code does not limit it to any set of values.
        /// </summary>
        public int iDeRegisterType { get { return this._iDeRegisterType; } set { this._iDeRegisterType = value; } }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(iDeRegisterType, 0);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            iDeRegisterType = _is.Read(iDeRegisterType, 0, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(this.iDeRegisterType, "iDeRegisterType");
        }
    }

    /// <summary>
    /// Payload of EWSCmd_VerifyZenterixTokenReq.
    /// </summary>
    public sealed class WSVerifyZenterixTokenReq : JceStruct
    {
        private UserId _tId = new UserId();

        /// <summary>
        /// The only member is the same UserId struct the requests use, nested whole under tag 0.
        /// </summary>
        public UserId tId { get { return this._tId; } set { this._tId = value; } }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(tId, 0);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            tId = (UserId)_is.Read(tId, 0, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display("", "tId");
            this.tId?.Display(_os, _level + 1);
        }
    }

    /// <summary>
    /// Payload of EWSCmd_VerifyZenterixTokenRsp.
    /// </summary>
    public sealed class WSVerifyZenterixTokenRsp : JceStruct
    {
        public override void WriteTo(JceOutputStream _os)
        {
        }

        public override void ReadFrom(JceInputStream _is)
        {
        }
    }

    /// <summary>
    /// Request of launch.doLaunch.
    /// </summary>
    public sealed class LiveLaunchReq : JceStruct
    {
        private UserId _tId = new UserId();
        /// <summary>
        /// tId at tag 0 and the nested LiveUserbase at tag 1 both start as fresh instances. A new
        /// LiveLaunchReq therefore writes eSource as 0 unless the caller sets it.
        /// </summary>
        private LiveUserbase _tLiveUB = new LiveUserbase();

        public UserId tId { get { return this._tId; } set { this._tId = value; } }
        public LiveUserbase tLiveUB { get { return this._tLiveUB; } set { this._tLiveUB = value; } }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(tId, 0);
            _os.Write(tLiveUB, 1);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            tId = (UserId)_is.Read(tId, 0, false);
            tLiveUB = (LiveUserbase)_is.Read(tLiveUB, 1, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display("", "tId");
            this.tId?.Display(_os, _level + 1);
            _ds.Display("", "tLiveUB");
            this.tLiveUB?.Display(_os, _level + 1);
        }
    }

    /// <summary>
    /// Response of launch.doLaunch.
    /// </summary>
    public sealed class LiveLaunchRsp : JceStruct
    {
        private string _sGuid = "";

        public string sGuid { get { return this._sGuid; } set { this._sGuid = value; } }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(sGuid, 0, false);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            // sGuid falls back to its current value, so a reply missing tag 0 leaves the empty
            // string a fresh instance holds.
            sGuid = _is.Read(sGuid, 0, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(this.sGuid, "sGuid");
        }
    }

    /// <summary>
    /// Nested in LiveLaunchReq.tLiveUB.
    /// </summary>
    public sealed class LiveUserbase : JceStruct
    {
        /// <summary>
        /// eSource is an int at tag 0 of this struct. LiveLaunchReq writes the struct under its own
        /// tag 1, so on the wire eSource sits one Jce struct level below the request.
        /// </summary>
        private int _eSource;

        public int eSource { get { return this._eSource; } set { this._eSource = value; } }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(eSource, 0);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            eSource = _is.Read(eSource, 0, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(this.eSource, "eSource");
        }
    }
}
