/*
 * Pairs an integer iCmdType at tag 0 with a byte list vData at tag 1 for Jce encoding, decoded in
 * the same order and rendered by Display.
 */
using System.Text;
using System.Collections.Generic;
using Wup.Jce;

namespace ModuleInterface
{
/// <summary>
/// Not sealed, so subclasses can override its encoding methods.
/// </summary>
public class WebSocketCommand_ : JceStruct
{
	public int iCmdType 
	{
		get
		{
			return _iCmdType;
		}
		set
		{
			_iCmdType = value;
		}
	}

	/// <summary>
	/// Null on a new instance, since no initializer is given.
	/// </summary>
	public List<byte> vData 
	{
		get;
		set;
	}

	public override void WriteTo(JceOutputStream _os) 
	{
		_os.Write(iCmdType, 0);
		_os.Write(vData, 1);
	}

	public override void ReadFrom(JceInputStream _is) 
	{
		iCmdType = _is.Read(iCmdType, 0, false);
		// The cast throws InvalidCastException when a non-null decoded value is not a List<byte>.
		vData = (List<byte> )_is.Read(vData, 1, false);
	}

	public override void Display(StringBuilder _os, int _level) 
	{
		JceDisplayer _ds = new JceDisplayer(_os, _level);
		_ds.Display(iCmdType, "iCmdType");
		_ds.Display(vData, "vData");
	}

	int _iCmdType = (int)(0);

}
}
