/*
 * Wraps one integer, state, as a Jce struct at tag 0; WriteTo, ReadFrom and Display each touch
 * only that field.
 */
using System.Text;
using Wup.Jce;

namespace ModuleInterface
{
public sealed class LoginState : JceStruct
{
	public int state 
	{
		get
		{
			return _state;
		}
		set
		{
			_state = value;
		}
	}

	public override void WriteTo(JceOutputStream _os) 
	{
		_os.Write(state, 0);
	}

	public override void ReadFrom(JceInputStream _is) 
	{
		// Passing the current state as the fallback means an absent tag 0 leaves it unchanged, 0
		// when new.
		state = _is.Read(state, 0, false);
	}

	public override void Display(StringBuilder _os, int _level) 
	{
		JceDisplayer _ds = new JceDisplayer(_os, _level);
		_ds.Display(state, "state");
	}

	int _state = (int)(0);

}
}
