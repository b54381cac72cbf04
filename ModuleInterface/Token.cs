/*
 * Pairs an integer tokenType at tag 0 with a string token at tag 1 in a Jce struct; WriteTo and
 * ReadFrom use the same tags in the same order, and Display shows both.
 */
using System.Text;
using Wup.Jce;

namespace ModuleInterface
{
public sealed class Token : JceStruct
{
	public int tokenType 
	{
		get
		{
			return _tokenType;
		}
		set
		{
			_tokenType = value;
		}
	}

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
		_os.Write(tokenType, 0);
		_os.Write(token, 1, false);
	}

	public override void ReadFrom(JceInputStream _is) 
	{
		tokenType = _is.Read(tokenType, 0, false);
		// Not required, so when tag 1 is absent the token stays at its current value, empty for a
		// new instance.
		token = _is.Read(token, 1, false);
	}

	public override void Display(StringBuilder _os, int _level) 
	{
		JceDisplayer _ds = new JceDisplayer(_os, _level);
		_ds.Display(tokenType, "tokenType");
		_ds.Display(token, "token");
	}

	int _tokenType = (int)(0);

	string _token = "";

}
}
