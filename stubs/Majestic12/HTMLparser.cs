// Stands in for the Majestic12 HTML parser (HTMLparser, HTMLchunk, HTMLchunkType); hands on to
// HtmlAgilityPack and gives the document's chunks out in document order: an open tag with its
// params, the text and tags inside it, then its close tag (none for void or self-closed elements).
// Comments are skipped.
using System.Collections.Generic;
using System.Linq;
using HtmlAgilityPack;

namespace Majestic12
{
    public enum HTMLchunkType { Text = 0, OpenTag = 1, CloseTag = 2 }

    public class HTMLchunk
    {
        public HTMLchunkType oType;
        // Lower-case tag name; empty for text.
        public string sTag = string.Empty;
        public int iParams;
        public string[] sParams = new string[0];
        public string[] sValues = new string[0];
        // The text of a text chunk.
        public string oHTML;
    }

    public class HTMLparser
    {
        public bool bKeepRawHTML;
        public bool bDecodeEntities;
        public bool bDecodeMiniEntities;
        public bool bCompressWhiteSpaceBeforeTag;

        private IEnumerator<HTMLchunk> _chunks;

        // Params always come as the sParams/sValues arrays here.
        public void SetChunkHashMode(bool hashMode) { }

        public void Init(string html)
        {
            var doc = new HtmlDocument();
            doc.LoadHtml(html);
            _chunks = Walk(doc.DocumentNode).GetEnumerator();
        }

        public HTMLchunk ParseNext()
        {
            return _chunks.MoveNext() ? _chunks.Current : null;
        }

        private IEnumerable<HTMLchunk> Walk(HtmlNode parent)
        {
            foreach (var node in parent.ChildNodes)
            {
                if (node.NodeType == HtmlNodeType.Text)
                {
                    yield return new HTMLchunk { oType = HTMLchunkType.Text, oHTML = Decode(((HtmlTextNode) node).Text) };
                }
                else if (node.NodeType == HtmlNodeType.Element)
                {
                    var attributes = node.Attributes.ToList();
                    yield return new HTMLchunk {
                        oType = HTMLchunkType.OpenTag,
                        sTag = node.Name,
                        iParams = attributes.Count,
                        sParams = attributes.Select(a => a.Name).ToArray(),
                        sValues = attributes.Select(a => Decode(a.Value)).ToArray()
                    };
                    foreach (var chunk in Walk(node)) yield return chunk;
                    if (node.EndNode != null && node.EndNode != node)
                        yield return new HTMLchunk { oType = HTMLchunkType.CloseTag, sTag = node.Name };
                }
            }
        }

        private string Decode(string text)
        {
            return bDecodeEntities ? HtmlEntity.DeEntitize(text) : text;
        }
    }
}
