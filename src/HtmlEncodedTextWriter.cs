/*
 * Writes XML whose string content is HTML-encoded and then emitted raw, bypassing the base
 * writer's own escaping.
 */
using System.IO;
using System.Xml;

namespace Miravia.Application
{
    public class HtmlEncodedTextWriter : XmlTextWriter
    {
        public HtmlEncodedTextWriter(TextWriter w) : base(w) { }

        public override void WriteString(string text)
        {
            text = System.Net.WebUtility.HtmlEncode(text);
            WriteRaw(text);
        }
    }
}
