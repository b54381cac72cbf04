/*
 * Carries an integer iProtocolId at tag 0 and a byte list vData at tag 1 as a Jce struct; ReadFrom
 * mirrors WriteTo tag for tag, and Display renders both fields.
 */
using System.Text;
using System.Collections.Generic;
using Wup.Jce;

namespace ModuleInterface
{
public sealed class ProcessToCSharp : JceStruct
{
	public int iProtocolId 
	{
		get
		{
			return _iProtocolId;
		}
		set
		{
			_iProtocolId = value;
		}
	}

	/// <summary>
	/// Without an initializer this is null until set or decoded.
	/// </summary>
	public List<byte> vData 
	{
		get;
		set;
	}

	public override void WriteTo(JceOutputStream _os) 
	{
		_os.Write(iProtocolId, 0);
		_os.Write(vData, 1);
	}

	public override void ReadFrom(JceInputStream _is) 
	{
		iProtocolId = _is.Read(iProtocolId, 0, false);
		// A decoded value that is not a List<byte> makes this cast throw; a null result passes
		// through.
		vData = (List<byte> )_is.Read(vData, 1, false);
	}

	public override void Display(StringBuilder _os, int _level) 
	{
		JceDisplayer _ds = new JceDisplayer(_os, _level);
		_ds.Display(iProtocolId, "iProtocolId");
		_ds.Display(vData, "vData");
	}

	int _iProtocolId = (int)(0);

}
}
