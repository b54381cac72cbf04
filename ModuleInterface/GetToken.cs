/*
 * Holds one integer, tokenType, and moves it through Jce encoding under tag 0; WriteTo and
 * ReadFrom must use the same tag, and Display renders it as text.
 */
using System.Text;
using Wup.Jce;

namespace ModuleInterface
{
public sealed class GetToken : JceStruct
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

	public override void WriteTo(JceOutputStream _os) 
	{
		_os.Write(tokenType, 0);
	}

	public override void ReadFrom(JceInputStream _is) 
	{
		// The current value is passed in and the field is not required, so a stream without tag 0
		// leaves tokenType as it was.
		tokenType = _is.Read(tokenType, 0, false);
	}

	public override void Display(StringBuilder _os, int _level) 
	{
		JceDisplayer _ds = new JceDisplayer(_os, _level);
		_ds.Display(tokenType, "tokenType");
	}

	int _tokenType = (int)(0);

}
}
