// Stand-in for the outside WUP/JCE library (namespace Wup.Jce): a readable dump of a struct's fields.
using System.Collections.Generic;
using System.Text;

namespace Wup.Jce
{
    public class JceDisplayer
    {
        private readonly StringBuilder _sb;
        private readonly int _level;

        public JceDisplayer(StringBuilder sb, int level)
        {
            _sb = sb;
            _level = level;
        }

        private void Line(string fieldName, object value)
        {
            _sb.Append(' ', _level * 4).Append(fieldName).Append(": ").Append(value).Append('\n');
        }

        public JceDisplayer Display(int n, string fieldName)
        {
            Line(fieldName, n);
            return this;
        }

        public JceDisplayer Display(long n, string fieldName)
        {
            Line(fieldName, n);
            return this;
        }

        public JceDisplayer Display(bool b, string fieldName)
        {
            Line(fieldName, b);
            return this;
        }

        public JceDisplayer Display(string s, string fieldName)
        {
            Line(fieldName, s);
            return this;
        }

        public JceDisplayer Display<T>(List<T> v, string fieldName)
        {
            Line(fieldName, v == null ? "null" : "[" + string.Join(",", v) + "]");
            return this;
        }
    }
}
