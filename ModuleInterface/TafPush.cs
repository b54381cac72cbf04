/*
 * Pairs a long iUri at tag 0 with a byte list vData at tag 1 for Jce encoding, read back in the
 * same tag order and shown by Display.
 */
using System.Text;
using System.Collections.Generic;
using Wup.Jce;

namespace ModuleInterface
{
/// <summary>
/// Not sealed, so a subclass may override WriteTo, ReadFrom and Display.
/// </summary>
public class TafPush : JceStruct
{
	public long iUri 
	{
		get
		{
			return _iUri;
		}
		set
		{
			_iUri = value;
		}
	}

	/// <summary>
	/// Has no initializer and is null until set or decoded.
	/// </summary>
	public List<byte> vData 
	{
		get;
		set;
	}

	public override void WriteTo(JceOutputStream _os) 
	{
		_os.Write(iUri, 0);
		_os.Write(vData, 1);
	}

	public override void ReadFrom(JceInputStream _is) 
	{
		iUri = _is.Read(iUri, 0, false);
		// The cast throws if the decoded value is a non-null object of another type.
		vData = (List<byte> )_is.Read(vData, 1, false);
	}

	public override void Display(StringBuilder _os, int _level) 
	{
		JceDisplayer _ds = new JceDisplayer(_os, _level);
		_ds.Display(iUri, "iUri");
		_ds.Display(vData, "vData");
	}

	long _iUri = (long)(0);

}
}
