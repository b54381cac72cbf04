/*
 * Wraps a 32-bit integer hWnd in a Jce struct at tag 0, encoded, decoded and displayed through
 * that one field.
 */
using System.Text;
using Wup.Jce;

namespace ModuleInterface
{
public sealed class windownHandle : JceStruct
{
	/// <summary>
	/// An int, unlike the long hWnd in StartParam, so only 32-bit values fit here.
	/// </summary>
	public int hWnd 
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

	public override void WriteTo(JceOutputStream _os) 
	{
		_os.Write(hWnd, 0);
	}

	public override void ReadFrom(JceInputStream _is) 
	{
		hWnd = _is.Read(hWnd, 0, false);
	}

	public override void Display(StringBuilder _os, int _level) 
	{
		JceDisplayer _ds = new JceDisplayer(_os, _level);
		_ds.Display(hWnd, "hWnd");
	}

	int _hWnd = (int)(0);

}
}
