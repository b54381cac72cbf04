/*
 * Carries two long values, lTid and lSid, and an integer iRegState through Jce encoding at tags 1,
 * 2 and 3, with no field on tag 0. WriteTo and ReadFrom walk the tags in the same ascending order,
 * and Display prints the three fields in that order.
 */
using System.Text;
using Wup.Jce;

namespace ModuleInterface
{
public sealed class RegChannelMsg : JceStruct
{
	public long lTid 
	{
		get
		{
			return _lTid;
		}
		set
		{
			_lTid = value;
		}
	}

	public long lSid 
	{
		get
		{
			return _lSid;
		}
		set
		{
			_lSid = value;
		}
	}

	public int iRegState 
	{
		get
		{
			return _iRegState;
		}
		set
		{
			_iRegState = value;
		}
	}

	public override void WriteTo(JceOutputStream _os) 
	{
		_os.Write(lTid, 1);
		_os.Write(lSid, 2);
		_os.Write(iRegState, 3);
	}

	public override void ReadFrom(JceInputStream _is) 
	{
		// Each Read passes the field's current value and is not required, so a missing tag leaves
		// that field as it was, 0 on a new instance.
		lTid = _is.Read(lTid, 1, false);
		lSid = _is.Read(lSid, 2, false);
		iRegState = _is.Read(iRegState, 3, false);
	}

	public override void Display(StringBuilder _os, int _level) 
	{
		JceDisplayer _ds = new JceDisplayer(_os, _level);
		_ds.Display(lTid, "lTid");
		_ds.Display(lSid, "lSid");
		_ds.Display(iRegState, "iRegState");
	}

	long _lTid = (long)(0);

	long _lSid = (long)(0);

	int _iRegState = (int)(0);

}
}
