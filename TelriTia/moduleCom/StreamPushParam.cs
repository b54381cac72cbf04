/*
 * Carries stream push settings as a sealed Jce struct: two strings, url and code, and two longs,
 * translate and step. WriteTo and ReadFrom use tags 0 to 3 in the same order, so each field keeps
 * its slot on the wire. Display writes the same four fields, each labelled with its name, for
 * readable text output.
 */
using Wup.Jce;
using System.Text;
using System.Diagnostics.CodeAnalysis;

namespace TelriTia.moduleCom
{
    /**
     * 流推送参数
     */
    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
    public sealed class StreamPushParam : JceStruct
    {
        /// <summary>
        /// The string fields start empty instead of null.
        /// </summary>
        private string _url = "";
        private string _code = "";
        private long _translate;
        private long _step;

        public string url
        {
            get
            {
                return this._url;
            }
            set
            {
                this._url = value;
            }
        }

        public string code
        {
            get
            {
                return this._code;
            }
            set
            {
                this._code = value;
            }
        }

        public long translate
        {
            get
            {
                return this._translate;
            }
            set
            {
                this._translate = value;
            }
        }

        public long step
        {
            get
            {
                return this._step;
            }
            set
            {
                this._step = value;
            }
        }

        public override void WriteTo(JceOutputStream _os)
        {
            // Tag numbers 0 to 3 must match ReadFrom exactly; changing one on only one side makes
            // the fields misread.
            _os.Write(url, 0, false);
            _os.Write(code, 1, false);
            _os.Write(translate, 2);
            _os.Write(step, 3);
        }

        /// <summary>
        /// 流推送参数数据解析拷贝
        /// </summary>
        public override void ReadFrom(JceInputStream _is)
        {
            // Each read passes the field's current value with its tag and marks the field as not
            // required (false).
            url = _is.Read(url, 0, false);
            code = _is.Read(code, 1, false);
            translate = _is.Read(translate, 2, false);
            step = _is.Read(step, 3, false);
        }

        /// <summary>
        /// Writes each field with its name through a JceDisplayer at the given nesting level, in
        /// the same order as the tags.
        /// </summary>
        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(this.url, "url");
            _ds.Display(this.code, "code");
            _ds.Display(this.translate, "translate");
            _ds.Display(this.step, "step");
        }
    }
}
