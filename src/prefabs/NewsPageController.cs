/*
 * Fills the news window each time it is enabled: a group-war story, hall-of-fame entries and the
 * latest news article, all from one GetNewsData request. A placeholder stays visible until a
 * non-empty article arrives. The article's HTML is read chunk by chunk with HTMLparser and turned
 * into Unity rich-text markup. Text is collected and flushed into a text prefab whenever an img
 * tag appears, so text blocks and images are added under newsContent in document order. The parser
 * state fields track open spans, list numbering and the current link, and CreateNews resets them
 * before each parse.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text.RegularExpressions;
using Majestic12;
using UnityEngine;
using UnityEngine.UI;
using drataVio;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models.profiles;

namespace prefabs
{
    public class NewsPageController : FullscreenWindow
    {
        /// <summary>
        /// Maps CSS font-size keywords to rich-text size values. A keyword missing from this map
        /// throws in Parse, and UpdateData catches and logs that exception.
        /// </summary>
        private static readonly Dictionary<string, int> FONT_SIZES = new Dictionary<string, int>
        {{"xx-small", 15},
         {"x-small",  20},
         {"small",    25},
         {"medium",   30},
         {"large",    35},
         {"x-large",  40},
         {"xx-large", 45}};

        public Text gwDate;
        public Text gwStory;
        public GameObject newsDummy;
        public GameObject newsContainer;
        public Text newsHeader;
        public Text newsDate;
        public GameObject newsContent;
        public NewsHofEntry[] hofEntries;
        public GameObject noWantedPlayers;
        public Text textPrefab;
        public NewsImage imagePrefab;
        /// <summary>
        /// _spanCount is the depth of currently open span tags. _parsingColored and _parsingSized
        /// record the depth at which a color or size tag was opened, or -1 when none is open, so a
        /// closing span only closes the markup its own opening span added.
        /// </summary>
        private int _spanCount;
        private bool _parsedListIsNumbered;
        /// <summary>
        /// Timestamp of the last article rendered. SetNews compares against it to skip rebuilding
        /// the same article.
        /// </summary>
        private DateTime? _lastParse;
        private int _parsingColored = -1;
        private int _parsingSized = -1;
        /// <summary>
        /// -1 outside any list, 0 right after an ol or ul opens, then incremented for each li, so
        /// inside an entry it is the entry's 1-based index.
        /// </summary>
        private int _parsingListEntry = -1;
        /// <summary>
        /// href of the anchor currently open. Images created while it is non-empty become clickable
        /// links, but text inside the anchor is not.
        /// </summary>
        private string _linkUrl = string.Empty;


        private void OnEnable()
        {
            newsDummy.SetActive(true);
            newsContainer.SetActive(false);

            // OnEnable runs on every enable, so the data is requested again each time the window
            // opens. The callback fills all three sections once the request completes.
            new GetNewsData().Run(result =>
            {
                SetGroupWarStory(result.groupWar);
                SetHofData(result.hofUsers);
                SetNews(result.news);
            });

            if (drataVio.models.Models.user.numUnreadNews > 0)
            {
                new MarkNewsRead().Run();
            }

        }

        private void SetGroupWarStory(GetNewsData.GroupWarStripped groupWarInfo)
        {
            gwDate.text = groupWarInfo.dtEnd.ToLocalTime().ToString("d");
            gwStory.text = drataVio.models.Models.i18n.Get("news.groupwar.story",
                "group1", groupWarInfo.winner.Bold(),
                "group2", groupWarInfo.loser.Bold(),
                "winner", groupWarInfo.winner.Bold(),
                "duration", Utilities.FormatTime(groupWarInfo.duration));
        }

        private void SetHofData(UserProfile[] users)
        {
            noWantedPlayers.SetActive(users.Length == 0);

            // Extra users beyond the available entries are dropped, and leftover entries are
            // hidden. For example, 1 user and 3 entries fills entry 0 and hides entries 1 and 2.
            int numUsers = Math.Min(users.Length, hofEntries.Length);
            int i;
            for (i = 0; i < numUsers; i++)
            {
                NewsHofEntry entry = hofEntries[i];
                entry.SetData(users[i]);
            }
            for (; i < hofEntries.Length; i++)
            {
                hofEntries[i].Hide();
            }
        }

        private void SetNews(GetNewsData.News news)
        {
            // An empty article leaves the placeholder showing.
            if (news.IsEmpty()) return;

            newsDummy.SetActive(false);
            newsContainer.SetActive(true);

            // When the timestamp matches, the content is already built, so the existing objects
            // are kept instead of being destroyed and recreated.
            if (_lastParse != null && _lastParse.Value == news.dt.Value)
            {
                return;
            }

            UpdateData(news);
        }
        
        public void OnGroupWarClick()
        {
            Fullscreen.Hide();
            Window.Show("groupWarRegistration");
        }

        public void OnHofClick()
        {
            Fullscreen.Hide();
            Window.Show("rankings.hof");
        }

        public void OnSocialLinkClick(string externalSiteName)
        {
            App.OpenExternalSite(externalSiteName);
        }

        private void UpdateData(GetNewsData.News news)
        {
            Clear();

            newsHeader.text = news.title;
            newsDate.text = news.dt.Value.ToLocalTime().ToString("d");
            // A failure while building the article, such as a missing img src, a non-numeric width
            // or an unknown font size, is logged. Anything created before the failure stays on
            // screen.
            try
            {
                CreateNews(news.message);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }

            // Set even after a logged failure, so the same article is not parsed again on the next
            // enable.
            _lastParse = news.dt.Value;
        }

        private void CreateNews(string html)
        {
            HTMLparser parser = new HTMLparser();
            parser.SetChunkHashMode(false);
            parser.bKeepRawHTML = true;
            parser.bDecodeEntities = true;
            parser.bDecodeMiniEntities = true;
            // Whitespace compression is also read back in Parse, where whitespace-only text chunks
            // are dropped while this flag is set.
            parser.bCompressWhiteSpaceBeforeTag = true;
            parser.Init(html);
            // A parse aborted earlier may have left list, span and link state behind.
            _spanCount = 0;
            _parsingColored = -1;
            _parsingSized = -1;
            _parsingListEntry = -1;
            _linkUrl = string.Empty;

            string text = string.Empty;
            HTMLchunk chunk;
            while ((chunk = parser.ParseNext()) != null)
            {
                // An image breaks the text flow: pending text is flushed first so the image
                // appears after it in order.
                if (chunk.sTag == "img")
                {
                    if (text != string.Empty)
                    {
                        CreateText(text);
                        text = string.Empty;
                    }
                    CreateImageFromChunk(chunk);
                }
                else
                {
                    text += Parse(parser, chunk);
                }
            }

            if (text != string.Empty)
            {
                CreateText(text);
            }
        }

        private void Clear()
        {
            foreach (Transform child in newsContent.transform)
            {
                Destroy(child.gameObject);
            }
        }

        private void CreateText(string text)
        {
            // Any run of leading newlines, including none, becomes exactly one, and runs of three
            // or more become two. For example, "\n\n\nA\n\n\n\nB" becomes "\nA\n\nB".
            text = Regex.Replace(text, "^([\n]*)", "\n");
            text = Regex.Replace(text, "([\n]{3,})", "\n\n");
            Text obj = newsContent.AddInstance(textPrefab);
            obj.text = text;
        }

        private void CreateImage(string imageUrl, float width = -1, float height = -1)
        {
            NewsImage obj = newsContent.AddInstance(imagePrefab);
            // Passes the link that is open at this point, so an img inside an a tag opens that
            // tag's href.
            obj.SetImage(imageUrl, width, height, _linkUrl);
        }

        private void CreateImageFromChunk(HTMLchunk chunk)
        {
            StringDictionary attributes = GetAttributes(chunk);

            // The StringDictionary indexer returns null for a missing key, so both a missing src
            // and an empty one throw here.
            if (string.IsNullOrEmpty(attributes["src"]))
            {
                throw new ArgumentException("img src must not be empty");
            }

            string url = attributes["src"];
            // int.Parse throws on values such as "100px" or "50%". The exception reaches the catch
            // in UpdateData.
            int width = attributes.ContainsKey("width") ? int.Parse(attributes["width"]) : -1;
            int height = attributes.ContainsKey("height") ? int.Parse(attributes["height"]) : -1;
            CreateImage(url, width, height);
        }

        private string Parse(HTMLparser parser, HTMLchunk chunk)
        {
            string parsedText = string.Empty;
            string tag = chunk.sTag;
            switch (chunk.oType)
            {
                case HTMLchunkType.OpenTag:
                    // br emits a newline when it opens, while p emits one only when it closes.
                    if (tag == "br")
                    {
                        parsedText += "\n";
                    }
                    else if (tag == "a")
                    {
                        StringDictionary attributes = GetAttributes(chunk);
                        if (attributes.ContainsKey("href"))
                        {
                            _linkUrl = attributes["href"];
                        }
                    }
                    else if (tag == "strong")
                    {
                        parsedText += "<b>";
                    }
                    else if (tag == "em")
                    {
                        parsedText += "<i>";
                    }
                    else if (tag == "ol" || tag == "ul")
                    {
                        _parsingListEntry = 0;
                        _parsedListIsNumbered = tag == "ol";
                    }
                    else if (tag == "li")
                    {
                        // Before the first li, the counter reads 0, so text chunks directly inside
                        // ol or ul get no prefix.
                        _parsingListEntry++;
                    }
                    else if (tag == "span")
                    {
                        // Counted for every span, with or without a style, so the depth stays in
                        // step with the closing tags.
                        _spanCount++;
                        StringDictionary attributes = GetAttributes(chunk);
                        if (attributes.ContainsKey("style"))
                        {
                            if (attributes["style"].Contains("color"))
                            {
                                // The pattern needs the form "color: value;" with a space and a
                                // trailing semicolon, and Result throws when there is no match.
                                // For example, "color: #ff0000; font-size: large;" yields
                                // "<color=#ff0000><size=35>".
                                string color = Regex.Match(attributes["style"], "color: ([^;]*);").Result("$1");
                                parsedText += "<color=" + color + ">";
                                _parsingColored = _spanCount;
                            }
                            if (attributes["style"].Contains("font-size"))
                            {
                                string fontSize = Regex.Match(attributes["style"], "font-size: ([^;]*);").Result("$1");
                                parsedText += "<size=" + FONT_SIZES[fontSize] + ">";
                                _parsingSized = _spanCount;
                            }
                        }
                    }
                    break;

                case HTMLchunkType.CloseTag:
                    if (tag == "p")
                    {
                        parsedText += "\n";
                    }
                    else if (tag == "a")
                    {
                        _linkUrl = string.Empty;
                    }
                    else if (tag == "strong")
                    {
                        parsedText += "</b>";
                    }
                    else if (tag == "em")
                    {
                        parsedText += "</i>";
                    }
                    else if (tag == "ul" || tag == "ol")
                    {
                        _parsingListEntry = -1;
                    }
                    else if (tag == "li")
                    {
                        parsedText += "\n";
                    }
                    else if (tag == "span")
                    {
                        // Closes only the markup opened at this exact depth, so an inner unstyled
                        // span does not close an outer span's color.
                        if (_parsingColored == _spanCount)
                        {
                            parsedText += "</color>";
                            _parsingColored = -1;
                        }
                        if (_parsingSized == _spanCount)
                        {
                            parsedText += "</size>";
                            _parsingSized = -1;
                        }
                        _spanCount--;
                    }
                    break;

                case HTMLchunkType.Text:
                    // Whitespace-only chunks between tags are dropped, so they neither add text
                    // nor receive a list prefix.
                    if (parser.bCompressWhiteSpaceBeforeTag && chunk.oHTML.Trim().Length == 0)
                    {
                        break;
                    }
                    if (_parsingListEntry > 0)
                    {
                        // Example: the third li of an ol gets "  3. ", and any li of a ul gets "
                        // - ".
                        parsedText += "  " + (_parsedListIsNumbered ? _parsingListEntry + ". " : "- ");
                    }
                    parsedText += chunk.oHTML;
                    break;
            }
            return parsedText;
        }

        private static StringDictionary GetAttributes(HTMLchunk chunk)
        {
            StringDictionary attributes = new StringDictionary();
            if (chunk.iParams == 0)
            {
                return attributes;
            }
            for (int i = 0; i < chunk.iParams; i++)
            {
                // StringDictionary.Add throws on a duplicate key, and keys are compared
                // case-insensitively, so a repeated attribute makes the whole article fail.
                attributes.Add(chunk.sParams[i], chunk.sValues[i]);
            }
            return attributes;
        }

    }
}
