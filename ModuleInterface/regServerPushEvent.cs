/*
 * Carries a list of integer event ids at tag 0 in a Jce struct; ReadFrom casts the decoded value
 * back to List<int>.
 */
using System.Text;
using System.Collections.Generic;
using Wup.Jce;

namespace ModuleInterface
{
public sealed class regServerPushEvent : JceStruct
{
	/// <summary>
	/// Has no initializer, so it is null until set or decoded.
	/// </summary>
	public List<int> vEventId 
	{
		get;
		set;
	}

	public override void WriteTo(JceOutputStream _os) 
	{
		_os.Write(vEventId, 0);
	}

	public override void ReadFrom(JceInputStream _is) 
	{
		vEventId = (List<int> )_is.Read(vEventId, 0, false);
	}

	public override void Display(StringBuilder _os, int _level) 
	{
		JceDisplayer _ds = new JceDisplayer(_os, _level);
		_ds.Display(vEventId, "vEventId");
	}
}
}
