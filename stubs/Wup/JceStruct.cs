// Stand-in for the outside WUP/JCE library (namespace Wup.Jce), which no registry serves.
// Written from this program's callers: a tagged binary encoding read back by tag.
using System.Text;

namespace Wup.Jce
{
    public abstract class JceStruct
    {
        public abstract void WriteTo(JceOutputStream _os);

        public abstract void ReadFrom(JceInputStream _is);

        public virtual void Display(StringBuilder _os, int _level)
        {
        }
    }

    /// <summary>Head of a field: the tag and the kind of value that follows.</summary>
    internal static class JceType
    {
        public const byte Int8 = 0, Int16 = 1, Int32 = 2, Int64 = 3, Float = 4, Double = 5,
            String1 = 6, String4 = 7, Map = 8, List = 9, StructBegin = 10, StructEnd = 11, Zero = 12, Bytes = 13;
    }
}
