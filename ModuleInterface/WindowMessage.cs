/*
 * Pairs a long msg at tag 0 with a string ext at tag 1 as a Jce struct, written, read and
 * displayed in that order.
 */
using System.Text;
using Wup.Jce;

namespace ModuleInterface
{
public sealed class WindowMessage : JceStruct
{
	public long msg 
	{
		get
		{
			return _msg;
		}
		set
		{
			_msg = value;
		}
	}

	public string ext 
	{
		get
		{
			return _ext;
		}
		set
		{
			_ext = value;
		}
	}

	public override void WriteTo(JceOutputStream _os) 
	{
		_os.Write(msg, 0);
		_os.Write(ext, 1, false);
	}

	public override void ReadFrom(JceInputStream _is) 
	{
		// Both reads pass the current value and are not required, so absent tags leave msg at 0
		// and ext empty on a new instance.
		msg = _is.Read(msg, 0, false);
		ext = _is.Read(ext, 1, false);
	}

	public override void Display(StringBuilder _os, int _level) 
	{
		JceDisplayer _ds = new JceDisplayer(_os, _level);
		_ds.Display(msg, "msg");
		_ds.Display(ext, "ext");
	}

	long _msg = (long)(0);

	string _ext = "";

}
}
