/*
 * Pairs a string iProtocolId at tag 0 with a byte list vData at tag 1 for Jce encoding; WriteTo
 * and ReadFrom follow the same tag order, and Display prints both fields.
 */
using System.Text;
using System.Collections.Generic;
using Wup.Jce;

namespace ModuleInterface
{
public sealed class ProcessProtocol : JceStruct
{
	public string iProtocolId 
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
	/// No initializer, so vData stays null until assigned or read.
	/// </summary>
	public List<byte> vData 
	{
		get;
		set;
	}

	public override void WriteTo(JceOutputStream _os) 
	{
		_os.Write(iProtocolId, 0, false);
		_os.Write(vData, 1);
	}

	public override void ReadFrom(JceInputStream _is) 
	{
		iProtocolId = _is.Read(iProtocolId, 0, false);
		vData = (List<byte> )_is.Read(vData, 1, false);
	}

	public override void Display(StringBuilder _os, int _level) 
	{
		JceDisplayer _ds = new JceDisplayer(_os, _level);
		_ds.Display(iProtocolId, "iProtocolId");
		_ds.Display(vData, "vData");
	}

	/// <summary>
	/// Starts empty, which a new instance keeps if the stream lacks tag 0.
	/// </summary>
	string _iProtocolId = "";

}
}
