/*
 * Wraps one string, token, in a Jce struct at tag 0; WriteTo, ReadFrom and Display share that
 * field.
 */
using System.Text;
using Wup.Jce;

namespace ModuleInterface
{
public sealed class loginToken : JceStruct
{
	public string token 
	{
		get
		{
			return _token;
		}
		set
		{
			_token = value;
		}
	}

	public override void WriteTo(JceOutputStream _os) 
	{
		_os.Write(token, 0, false);
	}

	public override void ReadFrom(JceInputStream _is) 
	{
		// If tag 0 is missing the token keeps its current value, empty on a new instance.
		token = _is.Read(token, 0, false);
	}

	public override void Display(StringBuilder _os, int _level) 
	{
		JceDisplayer _ds = new JceDisplayer(_os, _level);
		_ds.Display(token, "token");
	}

	string _token = "";

}
}
