/*
 * Holds one monitor's index, width and height as a Jce struct and formats them into a display
 * string. WriteTo and ReadFrom use tags 0, 1 and 2 in the same order. The same tag number on both
 * sides links each field to its value on the wire.
 */
using Wup.Jce;
using System.Diagnostics.CodeAnalysis;

namespace TelriTia.moduleCom
{
    /**
     * 显示器信息
     */
    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
    public class MoniterInfo : JceStruct
    {
        private long _index;
        private long _width;
        private long _height;

        public long index
        {
            get
            {
                return this._index;
            }
            set
            {
                this._index = value;
            }
        }

        public long width
        {
            get
            {
                return this._width;
            }
            set
            {
                this._width = value;
            }
        }

        public long height
        {
            get
            {
                return this._height;
            }
            set
            {
                this._height = value;
            }
        }

        public override void WriteTo(JceOutputStream _os)
        {
            // Tags 0, 1 and 2 here must match those read back in ReadFrom; swapping any two would
            // mix up index, width and height.
            _os.Write(index, 0);
            _os.Write(width, 1);
            _os.Write(height, 2);
        }

        /// <summary>
        /// 显示器信息数据解析拷贝
        /// </summary>
        public override void ReadFrom(JceInputStream _is)
        {
            // Each field is read as not required (false), and its current value is passed along
            // with the tag.
            index = _is.Read(index, 0, false);
            width = _is.Read(width, 1, false);
            height = _is.Read(height, 2, false);
        }

        /// <summary>
        /// 显示器信息字段
        /// </summary>
        public string desplayInfo
        {
            get
            {
                // Joins the fields as prefix, index, colon, width, asterisk and height; for
                // example, index 1, width 1920 and height 1080 give the prefix followed by
                // "1:1920*1080".
                return "显示器 " + this.index.ToString() + ":" + this.width.ToString() + "*" + this.height.ToString();
            }
        }
    }
}
