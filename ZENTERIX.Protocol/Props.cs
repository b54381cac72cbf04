/*
 * Defines the JCE message bodies for listing props, sending card-package items, reading a user's
 * card package and the item broadcast pushes. Most classes keep private fields behind plain
 * properties and implement three operations. WriteTo puts each field into a JceOutputStream under
 * a fixed numeric tag. ReadFrom reads the same tags back in ascending order. Display prints a
 * labelled dump through JceDisplayer. Nested structs and lists of them, such as PropsItem and
 * PropsIdentity, go through the stream's own Write and Read, so a response serializes its whole
 * tree from one call, and each field's tag number has to agree between WriteTo, ReadFrom and the
 * peer.
 */
using System.Collections.Generic;
using System.Text;
using Wup.Jce;

namespace ZENTERIX
{
    /// <summary>
    /// Request of PropsUIServer.getPropsList.
    /// </summary>
    public sealed class GetPropsListReq : JceStruct
    {
        /// <summary>
        /// Starts as a new UserId rather than null, so ReadFrom has a typed instance to hand the
        /// stream for tag 0 and Display has nested fields to print.
        /// </summary>
        private UserId _tUserId = new UserId();
        private int _iTemplateType;
        private long _lPresenterUid;
        private long _lSid;
        private long _lSubSid;

        public UserId tUserId { get { return this._tUserId; } set { this._tUserId = value; } }
        public int iTemplateType { get { return this._iTemplateType; } set { this._iTemplateType = value; } }
        public long lPresenterUid { get { return this._lPresenterUid; } set { this._lPresenterUid = value; } }
        public long lSid { get { return this._lSid; } set { this._lSid = value; } }
        public long lSubSid { get { return this._lSubSid; } set { this._lSubSid = value; } }

        /// <summary>
        /// Writes the five fields under tags 0 to 4 in declaration order. Renumbering a tag here
        /// without the same change in ReadFrom and on the server moves that field to a different
        /// slot on the wire.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
            // The nested UserId goes out as a struct under tag 0, so its own WriteTo runs inside
            // this call.
            _os.Write(tUserId, 0);
            _os.Write(iTemplateType, 1);
            _os.Write(lPresenterUid, 2);
            _os.Write(lSid, 3);
            _os.Write(lSubSid, 4);
        }

        /// <summary>
        /// The third argument false marks each tag as not required. Each call passes the current
        /// property value, so the overload and expected type follow from it. The struct result is
        /// cast back to UserId because that Read returns object.
        /// </summary>
        public override void ReadFrom(JceInputStream _is)
        {
            tUserId = (UserId)_is.Read(tUserId, 0, false);
            iTemplateType = _is.Read(iTemplateType, 1, false);
            lPresenterUid = _is.Read(lPresenterUid, 2, false);
            lSid = _is.Read(lSid, 3, false);
            lSubSid = _is.Read(lSubSid, 4, false);
        }

        /// <summary>
        /// Prints a label line for tUserId with an empty value, then the UserId's own fields one
        /// indentation level deeper. If tUserId is null, the ?. skips the nested dump but the label
        /// line is still printed.
        /// </summary>
        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display("", "tUserId");
            this.tUserId?.Display(_os, _level + 1);
            _ds.Display(this.iTemplateType, "iTemplateType");
            _ds.Display(this.lPresenterUid, "lPresenterUid");
            _ds.Display(this.lSid, "lSid");
            _ds.Display(this.lSubSid, "lSubSid");
        }
    }

    /// <summary>
    /// Response of PropsUIServer.getPropsList.
    /// </summary>
    public sealed class GetPropsListRsp : JceStruct
    {
        /// <summary>
        /// Starts as an empty list, so a response with no items still writes and displays a list,
        /// and ReadFrom has a List&lt;PropsItem&gt; instance that tells the stream which element
        /// type to decode.
        /// </summary>
        private List<PropsItem> _vPropsItemList = new List<PropsItem>();

        public List<PropsItem> vPropsItemList { get { return this._vPropsItemList; } set { this._vPropsItemList = value; } }

        public override void WriteTo(JceOutputStream _os)
        {
            // The whole list goes under tag 0. The stream writes its length and then each
            // PropsItem through that item's WriteTo.
            _os.Write(vPropsItemList, 0);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            // Read returns object for lists, so the result is cast back to List<PropsItem>. Each
            // element is filled through PropsItem.ReadFrom.
            vPropsItemList = (List<PropsItem>)_is.Read(vPropsItemList, 0, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            // The list goes to JceDisplayer under one label, with no separate nesting step like
            // the UserId fields in the request classes.
            _ds.Display(this.vPropsItemList, "vPropsItemList");
        }
    }

    /// <summary>
    /// Nested in GetPropsListRsp.vPropsItemList.
    /// </summary>
    public sealed class PropsItem : JceStruct
    {
        /// <summary>
        /// Thirteen fields map to tags 0 to 12. Numbers start at 0, strings at "" and lists empty,
        /// so a fresh item can be written and displayed without null checks.
        /// </summary>
        private int _iPropsGreenBean;
        private int _iPropsId;
        private int _iPropsWhiteBean;
        private int _iPropsYb;
        private int _iShelfStatus;
        private int _iTemplateType;
        private string _sIpadLogo = "";
        private List<long> _vPresenterUid = new List<long>();
        private List<int> _vPropsChannel = new List<int>();
        /// <summary>
        /// Each entry here is a nested PropsIdentity struct, written and read through that class's
        /// own WriteTo and ReadFrom when the item itself is serialized.
        /// </summary>
        private List<PropsIdentity> _vPropsIdentity = new List<PropsIdentity>();
        private List<int> _vPropsNum = new List<int>();
        private string _sPropsName = "";
        private int _iPropsShowFlag;

        public int iPropsGreenBean { get { return this._iPropsGreenBean; } set { this._iPropsGreenBean = value; } }
        public int iPropsId { get { return this._iPropsId; } set { this._iPropsId = value; } }
        public int iPropsWhiteBean { get { return this._iPropsWhiteBean; } set { this._iPropsWhiteBean = value; } }
        public int iPropsYb { get { return this._iPropsYb; } set { this._iPropsYb = value; } }
        public int iShelfStatus { get { return this._iShelfStatus; } set { this._iShelfStatus = value; } }
        public int iTemplateType { get { return this._iTemplateType; } set { this._iTemplateType = value; } }
        public string sIpadLogo { get { return this._sIpadLogo; } set { this._sIpadLogo = value; } }
        public List<long> vPresenterUid { get { return this._vPresenterUid; } set { this._vPresenterUid = value; } }
        public List<int> vPropsChannel { get { return this._vPropsChannel; } set { this._vPropsChannel = value; } }
        public List<PropsIdentity> vPropsIdentity { get { return this._vPropsIdentity; } set { this._vPropsIdentity = value; } }
        public List<int> vPropsNum { get { return this._vPropsNum; } set { this._vPropsNum = value; } }
        public string sPropsName { get { return this._sPropsName; } set { this._sPropsName = value; } }
        public int iPropsShowFlag { get { return this._iPropsShowFlag; } set { this._iPropsShowFlag = value; } }

        /// <summary>
        /// The tag layout must match ReadFrom: the six ints on tags 0 to 5, sIpadLogo on 6, the
        /// four lists on 7 to 10, sPropsName on 11 and iPropsShowFlag on 12.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(iPropsGreenBean, 0);
            _os.Write(iPropsId, 1);
            _os.Write(iPropsWhiteBean, 2);
            _os.Write(iPropsYb, 3);
            _os.Write(iShelfStatus, 4);
            _os.Write(iTemplateType, 5);
            // Strings use the Write overload that takes a third argument of false. Every string
            // field in these messages is written this way.
            _os.Write(sIpadLogo, 6, false);
            _os.Write(vPresenterUid, 7);
            _os.Write(vPropsChannel, 8);
            _os.Write(vPropsIdentity, 9);
            _os.Write(vPropsNum, 10);
            _os.Write(sPropsName, 11, false);
            _os.Write(iPropsShowFlag, 12);
        }

        /// <summary>
        /// Reads the tags in the same ascending order they were written. Scalar reads get their
        /// overload from the value passed in, while the four list reads need a cast back from
        /// object.
        /// </summary>
        public override void ReadFrom(JceInputStream _is)
        {
            iPropsGreenBean = _is.Read(iPropsGreenBean, 0, false);
            iPropsId = _is.Read(iPropsId, 1, false);
            iPropsWhiteBean = _is.Read(iPropsWhiteBean, 2, false);
            iPropsYb = _is.Read(iPropsYb, 3, false);
            iShelfStatus = _is.Read(iShelfStatus, 4, false);
            iTemplateType = _is.Read(iTemplateType, 5, false);
            sIpadLogo = _is.Read(sIpadLogo, 6, false);
            // The passed List<long> tells the stream the element type to build. The same pattern
            // with int and PropsIdentity follows for tags 8 to 10.
            vPresenterUid = (List<long>)_is.Read(vPresenterUid, 7, false);
            vPropsChannel = (List<int>)_is.Read(vPropsChannel, 8, false);
            // Each element is decoded by PropsIdentity.ReadFrom, so a change to that class's tags
            // changes how this list decodes.
            vPropsIdentity = (List<PropsIdentity>)_is.Read(vPropsIdentity, 9, false);
            vPropsNum = (List<int>)_is.Read(vPropsNum, 10, false);
            sPropsName = _is.Read(sPropsName, 11, false);
            iPropsShowFlag = _is.Read(iPropsShowFlag, 12, false);
        }

        /// <summary>
        /// This item has no single nested struct field, so every field, lists included, goes to
        /// JceDisplayer at the same level. There is no extra label-then-nest step.
        /// </summary>
        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(this.iPropsGreenBean, "iPropsGreenBean");
            _ds.Display(this.iPropsId, "iPropsId");
            _ds.Display(this.iPropsWhiteBean, "iPropsWhiteBean");
            _ds.Display(this.iPropsYb, "iPropsYb");
            _ds.Display(this.iShelfStatus, "iShelfStatus");
            _ds.Display(this.iTemplateType, "iTemplateType");
            _ds.Display(this.sIpadLogo, "sIpadLogo");
            _ds.Display(this.vPresenterUid, "vPresenterUid");
            _ds.Display(this.vPropsChannel, "vPropsChannel");
            _ds.Display(this.vPropsIdentity, "vPropsIdentity");
            _ds.Display(this.vPropsNum, "vPropsNum");
            _ds.Display(this.sPropsName, "sPropsName");
            _ds.Display(this.iPropsShowFlag, "iPropsShowFlag");
        }
    }

    /// <summary>
    /// Nested in PropsItem.vPropsIdentity.
    /// </summary>
    public sealed class PropsIdentity : JceStruct
    {
        /// <summary>
        /// Three string fields on tags 0 to 2. Each starts as "" rather than null.
        /// </summary>
        private string _sPropsPic24 = "";
        private string _sPropsWeb = "";
        private string _sPcBannerResource = "";

        public string sPropsPic24 { get { return this._sPropsPic24; } set { this._sPropsPic24 = value; } }
        public string sPropsWeb { get { return this._sPropsWeb; } set { this._sPropsWeb = value; } }
        public string sPcBannerResource { get { return this._sPcBannerResource; } set { this._sPcBannerResource = value; } }

        /// <summary>
        /// Writes the three strings in tag order. PropsItem.WriteTo emits this for each entry of
        /// vPropsIdentity.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(sPropsPic24, 0, false);
            _os.Write(sPropsWeb, 1, false);
            _os.Write(sPcBannerResource, 2, false);
        }

        /// <summary>
        /// Runs once per list element when a PropsItem's vPropsIdentity is decoded. It reads tags 0
        /// to 2 as optional strings.
        /// </summary>
        public override void ReadFrom(JceInputStream _is)
        {
            sPropsPic24 = _is.Read(sPropsPic24, 0, false);
            sPropsWeb = _is.Read(sPropsWeb, 1, false);
            sPcBannerResource = _is.Read(sPcBannerResource, 2, false);
        }

        /// <summary>
        /// Dumps one identity entry; when it is reached through a PropsItem, JceDisplayer's list
        /// handling controls the surrounding layout.
        /// </summary>
        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(this.sPropsPic24, "sPropsPic24");
            _ds.Display(this.sPropsWeb, "sPropsWeb");
            _ds.Display(this.sPcBannerResource, "sPcBannerResource");
        }
    }

    /// <summary>
    /// Request of liveui.sendCardPackageItem.
    /// </summary>
    public sealed class SendCardPackageItemReq : JceStruct
    {
        /// <summary>
        /// The nested UserId on tag 0 is created up front, like the identity field of the other
        /// request classes.
        /// </summary>
        private UserId _tId = new UserId();
        /// <summary>
        /// Ten numeric fields follow on tags 1 to 10 in declaration order, then the two strings
        /// sPayId and sToken on tags 11 and 12.
        /// </summary>
        private int _iFromType;
        private int _iItemCount;
        private int _iItemCountByGroup;
        private int _iItemType;
        private int _iPayByFreeItem;
        private int _iPayPloy;
        private int _iTemplateType;
        private long _lPresenterUid;
        private long _lSid;
        private long _lSubSid;
        private string _sPayId = "";
        private string _sToken = "";

        public UserId tId { get { return this._tId; } set { this._tId = value; } }
        public int iFromType { get { return this._iFromType; } set { this._iFromType = value; } }
        public int iItemCount { get { return this._iItemCount; } set { this._iItemCount = value; } }
        public int iItemCountByGroup { get { return this._iItemCountByGroup; } set { this._iItemCountByGroup = value; } }
        public int iItemType { get { return this._iItemType; } set { this._iItemType = value; } }
        public int iPayByFreeItem { get { return this._iPayByFreeItem; } set { this._iPayByFreeItem = value; } }
        public int iPayPloy { get { return this._iPayPloy; } set { this._iPayPloy = value; } }
        public int iTemplateType { get { return this._iTemplateType; } set { this._iTemplateType = value; } }
        public long lPresenterUid { get { return this._lPresenterUid; } set { this._lPresenterUid = value; } }
        public long lSid { get { return this._lSid; } set { this._lSid = value; } }
        public long lSubSid { get { return this._lSubSid; } set { this._lSubSid = value; } }
        public string sPayId { get { return this._sPayId; } set { this._sPayId = value; } }
        public string sToken { get { return this._sToken; } set { this._sToken = value; } }

        /// <summary>
        /// Emits tags 0 to 12 in declaration order. Tag 0 is the nested UserId, serialized by its
        /// own WriteTo, and the rest are scalars or strings.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(tId, 0);
            _os.Write(iFromType, 1);
            _os.Write(iItemCount, 2);
            _os.Write(iItemCountByGroup, 3);
            _os.Write(iItemType, 4);
            _os.Write(iPayByFreeItem, 5);
            _os.Write(iPayPloy, 6);
            _os.Write(iTemplateType, 7);
            _os.Write(lPresenterUid, 8);
            _os.Write(lSid, 9);
            _os.Write(lSubSid, 10);
            // sPayId and sToken are the only strings in this request, and both use the string
            // overload with false like every other string field here.
            _os.Write(sPayId, 11, false);
            _os.Write(sToken, 12, false);
        }

        /// <summary>
        /// Only tag 0 needs a cast, back to UserId. The other twelve reads return their own types
        /// through overloads chosen by the passed property value.
        /// </summary>
        public override void ReadFrom(JceInputStream _is)
        {
            tId = (UserId)_is.Read(tId, 0, false);
            iFromType = _is.Read(iFromType, 1, false);
            iItemCount = _is.Read(iItemCount, 2, false);
            iItemCountByGroup = _is.Read(iItemCountByGroup, 3, false);
            iItemType = _is.Read(iItemType, 4, false);
            iPayByFreeItem = _is.Read(iPayByFreeItem, 5, false);
            iPayPloy = _is.Read(iPayPloy, 6, false);
            iTemplateType = _is.Read(iTemplateType, 7, false);
            lPresenterUid = _is.Read(lPresenterUid, 8, false);
            lSid = _is.Read(lSid, 9, false);
            lSubSid = _is.Read(lSubSid, 10, false);
            sPayId = _is.Read(sPayId, 11, false);
            sToken = _is.Read(sToken, 12, false);
        }

        /// <summary>
        /// Same layout as the other requests: an empty-valued tId label, the UserId fields one
        /// level deeper when tId is not null, then the twelve remaining fields flat.
        /// </summary>
        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display("", "tId");
            this.tId?.Display(_os, _level + 1);
            _ds.Display(this.iFromType, "iFromType");
            _ds.Display(this.iItemCount, "iItemCount");
            _ds.Display(this.iItemCountByGroup, "iItemCountByGroup");
            _ds.Display(this.iItemType, "iItemType");
            _ds.Display(this.iPayByFreeItem, "iPayByFreeItem");
            _ds.Display(this.iPayPloy, "iPayPloy");
            _ds.Display(this.iTemplateType, "iTemplateType");
            _ds.Display(this.lPresenterUid, "lPresenterUid");
            _ds.Display(this.lSid, "lSid");
            _ds.Display(this.lSubSid, "lSubSid");
            _ds.Display(this.sPayId, "sPayId");
            _ds.Display(this.sToken, "sToken");
        }
    }

    /// <summary>
    /// Response of liveui.sendCardPackageItem.
    /// </summary>
    public sealed class SendCardPackageItemRsp : JceStruct
    {
        /// <summary>
        /// The whole response body is this one integer under tag 0.
        /// </summary>
        private int _iPayRespCode;

        public int iPayRespCode { get { return this._iPayRespCode; } set { this._iPayRespCode = value; } }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(iPayRespCode, 0);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            // Read as an optional tag 0, using the current value to pick the int overload.
            iPayRespCode = _is.Read(iPayRespCode, 0, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(this.iPayRespCode, "iPayRespCode");
        }
    }

    /// <summary>
    /// Push 6501 (WSPushMessage.sMsg).
    /// </summary>
    public sealed class SendItemSubBroadcastPacket : JceStruct
    {
        /// <summary>
        /// Seven fields on tags 0 to 6: five numbers first, then the strings sExpand and
        /// sSenderNick.
        /// </summary>
        private int _iColorEffectType;
        private int _iItemCount;
        private int _iItemGroup;
        private int _iItemType;
        private long _lSenderUid;
        private string _sExpand = "";
        private string _sSenderNick = "";

        public int iColorEffectType { get { return this._iColorEffectType; } set { this._iColorEffectType = value; } }
        public int iItemCount { get { return this._iItemCount; } set { this._iItemCount = value; } }
        public int iItemGroup { get { return this._iItemGroup; } set { this._iItemGroup = value; } }
        public int iItemType { get { return this._iItemType; } set { this._iItemType = value; } }
        public long lSenderUid { get { return this._lSenderUid; } set { this._lSenderUid = value; } }
        public string sExpand { get { return this._sExpand; } set { this._sExpand = value; } }
        public string sSenderNick { get { return this._sSenderNick; } set { this._sSenderNick = value; } }

        /// <summary>
        /// Produces the tag layout ReadFrom expects, so a packet written here can be read back by
        /// ReadFrom.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(iColorEffectType, 0);
            _os.Write(iItemCount, 1);
            _os.Write(iItemGroup, 2);
            _os.Write(iItemType, 3);
            _os.Write(lSenderUid, 4);
            _os.Write(sExpand, 5, false);
            _os.Write(sSenderNick, 6, false);
        }

        /// <summary>
        /// Reads tags 0 to 6 in ascending order. This is the call that turns the push payload into
        /// the typed fields.
        /// </summary>
        public override void ReadFrom(JceInputStream _is)
        {
            iColorEffectType = _is.Read(iColorEffectType, 0, false);
            iItemCount = _is.Read(iItemCount, 1, false);
            iItemGroup = _is.Read(iItemGroup, 2, false);
            iItemType = _is.Read(iItemType, 3, false);
            lSenderUid = _is.Read(lSenderUid, 4, false);
            sExpand = _is.Read(sExpand, 5, false);
            sSenderNick = _is.Read(sSenderNick, 6, false);
        }

        /// <summary>
        /// Prints the seven fields flat at the given level. There is no nested struct to indent.
        /// </summary>
        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(this.iColorEffectType, "iColorEffectType");
            _ds.Display(this.iItemCount, "iItemCount");
            _ds.Display(this.iItemGroup, "iItemGroup");
            _ds.Display(this.iItemType, "iItemType");
            _ds.Display(this.lSenderUid, "lSenderUid");
            _ds.Display(this.sExpand, "sExpand");
            _ds.Display(this.sSenderNick, "sSenderNick");
        }
    }

    /// <summary>
    /// Push 6502 (WSPushMessage.sMsg).
    /// </summary>
    public sealed class SendItemNoticeWordBroadcastPacket : JceStruct
    {
        public override void WriteTo(JceOutputStream _os)
        {
        }

        public override void ReadFrom(JceInputStream _is)
        {
        }
    }

    /// <summary>
    /// Request of liveui.getUserCardPackage.
    /// </summary>
    public sealed class GetUserCardPackageReq : JceStruct
    {
        /// <summary>
        /// tId is the nested UserId on tag 0, allocated so ReadFrom and Display have an instance to
        /// work with.
        /// </summary>
        private UserId _tId = new UserId();
        /// <summary>
        /// eSource and eTempleteType are held and sent as plain ints on tags 1 and 2.
        /// </summary>
        private int _eSource;
        private int _eTempleteType;

        public UserId tId { get { return this._tId; } set { this._tId = value; } }
        public int eSource { get { return this._eSource; } set { this._eSource = value; } }
        public int eTempleteType { get { return this._eTempleteType; } set { this._eTempleteType = value; } }

        /// <summary>
        /// Writes the UserId struct first on tag 0, then the two ints on tags 1 and 2. ReadFrom
        /// expects this same order.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(tId, 0);
            _os.Write(eSource, 1);
            _os.Write(eTempleteType, 2);
        }

        /// <summary>
        /// Tag 0 is cast back to UserId. Tags 1 and 2 read as ints through the overload picked by
        /// the passed values.
        /// </summary>
        public override void ReadFrom(JceInputStream _is)
        {
            tId = (UserId)_is.Read(tId, 0, false);
            eSource = _is.Read(eSource, 1, false);
            eTempleteType = _is.Read(eTempleteType, 2, false);
        }

        /// <summary>
        /// Prints the empty-valued tId label, the UserId fields one level deeper if tId is not
        /// null, then the two int fields.
        /// </summary>
        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display("", "tId");
            this.tId?.Display(_os, _level + 1);
            _ds.Display(this.eSource, "eSource");
            _ds.Display(this.eTempleteType, "eTempleteType");
        }
    }

    /// <summary>
    /// Response of liveui.getUserCardPackage.
    /// </summary>
    public sealed class GetUserCardPackageResp : JceStruct
    {
        /// <summary>
        /// Starts empty, so a user with no entries still produces a valid list on the wire. Each
        /// element is a UserCardItemCount.
        /// </summary>
        private List<UserCardItemCount> _vUserCardItemCountLists = new List<UserCardItemCount>();

        public List<UserCardItemCount> vUserCardItemCountLists { get { return this._vUserCardItemCountLists; } set { this._vUserCardItemCountLists = value; } }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(vUserCardItemCountLists, 0);
        }

        /// <summary>
        /// The existing list tells the stream to build UserCardItemCount elements, each filled by
        /// that class's ReadFrom. The result is cast because Read returns object.
        /// </summary>
        public override void ReadFrom(JceInputStream _is)
        {
            vUserCardItemCountLists = (List<UserCardItemCount>)_is.Read(vUserCardItemCountLists, 0, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(this.vUserCardItemCountLists, "vUserCardItemCountLists");
        }
    }

    /// <summary>
    /// Nested in GetUserCardPackageResp.vUserCardItemCountLists.
    /// </summary>
    public sealed class UserCardItemCount : JceStruct
    {
        /// <summary>
        /// Two ints on tags 0 and 1, written and read once per element of the enclosing response
        /// list.
        /// </summary>
        private int _iItemType;
        private int _iItemCount;

        public int iItemType { get { return this._iItemType; } set { this._iItemType = value; } }
        public int iItemCount { get { return this._iItemCount; } set { this._iItemCount = value; } }

        /// <summary>
        /// Writes iItemType under tag 0 and iItemCount under tag 1. Swapping the tags would swap
        /// the two values as the peer reads them.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(iItemType, 0);
            _os.Write(iItemCount, 1);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            iItemType = _is.Read(iItemType, 0, false);
            iItemCount = _is.Read(iItemCount, 1, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(this.iItemType, "iItemType");
            _ds.Display(this.iItemCount, "iItemCount");
        }
    }
}
