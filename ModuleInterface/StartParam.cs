/*
 * Bundles four long values (lUid, lTid, lSid, hWnd) and four strings (sNick, sPipe1, sPipe2,
 * terminal) into one Jce struct on tags 0 through 7. WriteTo emits them in tag order, ReadFrom
 * reads them back in the same order with none required, and Display renders all eight with their
 * names. The longs start at 0 and the strings empty, so a new instance holds no null strings.
 */
using System.Text;
using Wup.Jce;

namespace ModuleInterface
{
public sealed class StartParam : JceStruct
{
	public long lUid 
	{
		get
		{
			return _lUid;
		}
		set
		{
			_lUid = value;
		}
	}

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

	/// <summary>
	/// Stored as a 64-bit long, so it holds values wider than the int hWnd of windownHandle.
	/// </summary>
	public long hWnd 
	{
		get
		{
			return _hWnd;
		}
		set
		{
			_hWnd = value;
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

	public string sPipe1 
	{
		get
		{
			return _sPipe1;
		}
		set
		{
			_sPipe1 = value;
		}
	}

	public string sPipe2 
	{
		get
		{
			return _sPipe2;
		}
		set
		{
			_sPipe2 = value;
		}
	}

	public string terminal 
	{
		get
		{
			return _terminal;
		}
		set
		{
			_terminal = value;
		}
	}

	public override void WriteTo(JceOutputStream _os) 
	{
		_os.Write(lUid, 0);
		_os.Write(lTid, 1);
		_os.Write(lSid, 2);
		_os.Write(hWnd, 3);
		// Strings take tags 4 to 7, after the longs on 0 to 3; a peer reading with different tags
		// would not find these fields.
		_os.Write(sNick, 4, false);
		_os.Write(sPipe1, 5, false);
		_os.Write(sPipe2, 6, false);
		_os.Write(terminal, 7, false);
	}

	public override void ReadFrom(JceInputStream _is) 
	{
		// Every field is read with its current value as fallback, so a stream that ends after tag
		// 3 leaves the four strings empty on a new instance.
		lUid = _is.Read(lUid, 0, false);
		lTid = _is.Read(lTid, 1, false);
		lSid = _is.Read(lSid, 2, false);
		hWnd = _is.Read(hWnd, 3, false);
		sNick = _is.Read(sNick, 4, false);
		sPipe1 = _is.Read(sPipe1, 5, false);
		sPipe2 = _is.Read(sPipe2, 6, false);
		terminal = _is.Read(terminal, 7, false);
	}

	public override void Display(StringBuilder _os, int _level) 
	{
		JceDisplayer _ds = new JceDisplayer(_os, _level);
		_ds.Display(lUid, "lUid");
		_ds.Display(lTid, "lTid");
		_ds.Display(lSid, "lSid");
		_ds.Display(hWnd, "hWnd");
		_ds.Display(sNick, "sNick");
		_ds.Display(sPipe1, "sPipe1");
		_ds.Display(sPipe2, "sPipe2");
		_ds.Display(terminal, "terminal");
	}

	long _lUid = (long)(0);

	long _lTid = (long)(0);

	long _lSid = (long)(0);

	long _hWnd = (long)(0);

	string _sNick = "";

	string _sPipe1 = "";

	string _sPipe2 = "";

	string _terminal = "";

}
}
