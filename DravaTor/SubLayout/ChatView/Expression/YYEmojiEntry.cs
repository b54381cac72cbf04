/*
 * Holds the emoji catalogue: YYEmojiSource is a lazily created shared instance whose Initialize
 * parses an XML resource on a worker thread into YYEmojiEntry items, each with an image uri, a
 * code Tag and a text emojiTag. EmojiList stays null until LoadResource starts, and readers such
 * as formatSkTextUseEmojiTag and EmojiViewModel use it directly.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.IO;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight;

namespace DravaTor.SubLayout.ChatView.Expression
{
    /// <summary>
    /// Emoji ViewModel
    /// </summary>
    public class YYEmojiEntry
    {
        public YYEmojiEntry()
        {
        }

        public string uri
        {
            get;
            set;
        }

        public string Tag
        {
            get;
            set;
        }

        public string emojiTag
        {
            get;
            set;
        }
    }

    public class YYEmojiSource
    {
        public List<YYEmojiEntry> EmojiList;
        private static YYEmojiSource instance;
        public static YYEmojiSource Instance()
        {
            if (instance == null)
            {
                instance = new YYEmojiSource();
            }
            return instance;
        }

        public void Initialize()
        {
            try
            {
                System.Threading.Tasks.Task.Run(new Action(() =>
                {
                    LoadResource();
                }));
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Chat text for a place that shows no pictures (the audience's bullets): each emoji code
        /// ("/{dx") becomes its text form ("{\/大笑}").
        /// </summary>
        public string formatSkTextUseEmojiTag(string text)
        {
            // A null list leaves the text unchanged, and replacements run in list order over the
            // already-replaced text.
            foreach (YYEmojiEntry e in EmojiList ?? new List<YYEmojiEntry>())
            {
                text = text.Replace(e.Tag, e.emojiTag);
            }
            return text;
        }

        private void LoadResource()
        {
            try
            {
                // The list is assigned before parsing, so after any exception, which is swallowed
                // below, it is non-null but holds only the entries read so far.
                EmojiList = new List<YYEmojiEntry>();
                MemoryStream ms = new MemoryStream();
                StreamWriter sw = new StreamWriter(ms);
                // The resource is text; writing it through StreamWriter into a MemoryStream lets
                // XDocument.Load read it as a stream, and an empty resource leaves ms empty and
                // ends with an empty list.
                sw.Write(Properties.Resources.smile);
                sw.Flush();
                if (ms.Length == 0)
                    return;
                ms.Seek(0, SeekOrigin.Begin);
                var doc = XDocument.Load(ms);
                var emoji = doc.Root;

                // Each child element of the root becomes one entry; a missing attribute casts to
                // null, and the file attribute is appended to the fixed pack uri prefix.
                foreach (var e in emoji.Elements())
                {
                    YYEmojiEntry data = new YYEmojiEntry
                    {
                        uri = @"pack://application:,,,/../Resources/Images/emoji/" + (string)e.Attribute("file"),
                        Tag = (string)e.Attribute("tag"),
                        emojiTag = (string)e.Attribute("emojiTag")
                    };
                    EmojiList.Add(data);
                }
            }
            catch (Exception)
            {

            }
        }
    }
}
