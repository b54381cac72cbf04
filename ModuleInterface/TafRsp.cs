/*
 * Carries a response as four Jce fields: integer iReqId at tag 0, integer iReqMode at tag 1,
 * string sFuncName at tag 2 and byte list vData at tag 3. The tags and order match TafReq, and
 * WriteTo, ReadFrom and Display follow them one by one.
 */
using System.Text;
using System.Collections.Generic;
using Wup.Jce;

namespace ModuleInterface
{
public sealed class TafRsp : JceStruct
{
	public int iReqId 
	{
		get
		{
			return _iReqId;
		}
		set
		{
			_iReqId = value;
		}
	}

	public int iReqMode 
	{
		get
		{
			return _iReqMode;
		}
		set
		{
			_iReqMode = value;
		}
	}

	public string sFuncName 
	{
		get
		{
			return _sFuncName;
		}
		set
		{
			_sFuncName = value;
		}
	}

	/// <summary>
	/// No initializer, so vData is null until assigned or decoded.
	/// </summary>
	public List<byte> vData 
	{
		get;
		set;
	}

	public override void WriteTo(JceOutputStream _os) 
	{
		_os.Write(iReqId, 0);
		_os.Write(iReqMode, 1);
		_os.Write(sFuncName, 2, false);
		_os.Write(vData, 3);
	}

	public override void ReadFrom(JceInputStream _is) 
	{
		iReqId = _is.Read(iReqId, 0, false);
		iReqMode = _is.Read(iReqMode, 1, false);
		// The current name is the fallback, so a missing tag 2 leaves sFuncName empty on a new
		// instance.
		sFuncName = _is.Read(sFuncName, 2, false);
		vData = (List<byte> )_is.Read(vData, 3, false);
	}

	public override void Display(StringBuilder _os, int _level) 
	{
		JceDisplayer _ds = new JceDisplayer(_os, _level);
		_ds.Display(iReqId, "iReqId");
		_ds.Display(iReqMode, "iReqMode");
		_ds.Display(sFuncName, "sFuncName");
		_ds.Display(vData, "vData");
	}

	int _iReqId = (int)(0);

	int _iReqMode = (int)(0);

	string _sFuncName = "";

}
}
