// Stand-in of TextMesh Pro: TMP_TextInfo and TMP_LinkInfo, the links found in the <link="id">...</link> tags of a text.
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace TMPro
{
    public struct TMP_LinkInfo
    {
        internal string linkId;
        /// <summary>Characters shown between the tags (other rich-text tags inside not counted).</summary>
        public int characterCount;
        public string GetLinkID() { return linkId; }
    }

    public class TMP_TextInfo
    {
        static readonly Regex linkTag = new Regex("<link(?:=\"([^\"]*)\"|=([^>]*))?>(.*?)</link>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        static readonly Regex anyTag = new Regex("<[^>]*>");

        public TMP_LinkInfo[] linkInfo;
        public int linkCount { get { return linkInfo.Length; } }

        public TMP_TextInfo(string text)
        {
            var links = new List<TMP_LinkInfo>();
            foreach (Match m in linkTag.Matches(text ?? ""))
                links.Add(new TMP_LinkInfo { linkId = m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value, characterCount = anyTag.Replace(m.Groups[3].Value, "").Length });
            linkInfo = links.ToArray();
        }
    }
}
