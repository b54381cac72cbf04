/*
 * Pairs a long uid at tag 0 with a string sNick at tag 1 for Jce encoding; ReadFrom follows the
 * tag order of WriteTo, and Display shows both fields.
 */
using System.Text;
using Wup.Jce;

namespace ModuleInterface
{
public sealed class userInfo : JceStruct
{
	public long uid 
	{
		get
		{
			return _uid;
		}
		set
		{
			_uid = value;
		}
	}

	public string sNick 
	{
		get
		{
			return _sNick;
		}
		set
		{
			_sNick = value;
		}
	}

	public override void WriteTo(JceOutputStream _os) 
	{
		_os.Write(uid, 0);
		_os.Write(sNick, 1, false);
	}

	public override void ReadFrom(JceInputStream _is) 
	{
		uid = _is.Read(uid, 0, false);
		// Not required, so a missing tag 1 leaves sNick at its current value, empty for a new
		// instance.
		sNick = _is.Read(sNick, 1, false);
	}

	public override void Display(StringBuilder _os, int _level) 
	{
		JceDisplayer _ds = new JceDisplayer(_os, _level);
		_ds.Display(uid, "uid");
		_ds.Display(sNick, "sNick");
	}

	long _uid = (long)(0);

	string _sNick = "";

}
}
