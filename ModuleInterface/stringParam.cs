/*
 * Wraps one string, value, in a Jce struct at tag 0 that is written, read and displayed under that
 * name.
 */
using System.Text;
using Wup.Jce;

namespace ModuleInterface
{
public sealed class stringParam : JceStruct
{
	public string value 
	{
		get
		{
			return _value;
		}
		set
		{
			// Inside this setter value is the incoming argument; everywhere else in the class the
			// name refers to the property.
			_value = value;
		}
	}

	public override void WriteTo(JceOutputStream _os) 
	{
		_os.Write(value, 0, false);
	}

	public override void ReadFrom(JceInputStream _is) 
	{
		value = _is.Read(value, 0, false);
	}

	public override void Display(StringBuilder _os, int _level) 
	{
		JceDisplayer _ds = new JceDisplayer(_os, _level);
		_ds.Display(value, "value");
	}

	string _value = "";

}
}
