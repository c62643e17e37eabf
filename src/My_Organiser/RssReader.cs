/*
 * Downloads a feed on a background thread and turns its entries into RssMessage values in list.
 * startParseRss resets isDone, isError and list, then starts a new thread running getAndParseXml;
 * a caller polls checkIfDone and afterwards reads list and isError. getAndParseXml works out the
 * encoding, loads the XML, gathers title, link, description and date nodes by tag name across the
 * whole document, and pairs them with the items by index. Text has tags and a few character
 * references removed, and dates are cut before the time.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Xml;
using System.Net;

namespace My_Organiser
{
    /// <summary>
    /// All four fields are trimmed text taken from the feed.
    /// </summary>
    public struct RssMessage
    {
        public String mLink;
        public String mDate;
        public String mText;
        public String mTitle;
    }

    public class RssReader
    {
        public String mUrl;
        public String mName;
        /// <summary>
        /// The value "-1" asks getAndParseXml to detect the encoding and store it here.
        /// </summary>
        public String mEncode;
        public ThreadStart mThrStart;
        public Thread mThread;

        public List<RssMessage> list = new List<RssMessage>();
        public bool mIsShow = true;
        public int startPos =-1 ;
        public int endPos = -1;
        public bool isDone = false;
        public bool isError = false;
        public RssReader(String url, String name, String encode)
        {
            mName = name;
            mUrl = url;
            mEncode = encode;
            // The thread is created but not started; startParseRss replaces it with a fresh one
            // each time.
            mThrStart = new ThreadStart(this.getAndParseXml);
            mThread = new Thread(mThrStart);
        }

        public void startParseRss()
        {
            isDone = false;
            isError = false;
            // Clearing before the thread starts makes a refresh replace the entries rather than
            // add to them.
            list.Clear();
            try
            {
                mThrStart = new ThreadStart(this.getAndParseXml);
                mThread = new Thread(mThrStart);
                mThread.Start();
                
            }
            catch(Exception e)
            {
                Log.getInstance.addLog("startParseRss(): " + e.ToString());
            }

        }

        /// <summary>
        /// Returns true once the worker has finished, whether it succeeded or failed; isError tells
        /// which.
        /// </summary>
        public bool checkIfDone()
        {
            if (isDone == false)
                return false;
            return true;
        }

        public void getAndParseXml()
        {
            WebClient wc = new WebClient();

            startPos=-1 ;
            endPos=-1;
            String rssXml ="";

            try
            {

            
            // The feed is fetched once as is, the value in quotes after "encoding" in the XML
            // declaration (up to the first "?>") is taken, or UTF-8 when there is none, and the
            // feed is fetched again with that encoding. mEncode keeps the result, so later
            // refreshes skip this first fetch.
            if (mEncode == "-1")
            {
                
            
            rssXml = wc.DownloadString(mUrl);
            // The search covers only the text before the first "?>"; when there is none, Math.Max
            // gives a count of 0, nothing is found and UTF-8 is used.
            int pos = rssXml.IndexOf("encoding", 0, Math.Max(rssXml.IndexOf("?>"), 0));
            string enc = "utf-8";
            if (pos != -1)
            {
            int firstPos = rssXml.IndexOfAny(new char[] { '"', '\'' }, pos);
            // The closing quote must be the same character as the opening one, so encoding='x' and
            // encoding="x" both work.
            int endPos = rssXml.IndexOf(rssXml[firstPos], firstPos +1) ;
            enc = rssXml.Substring(firstPos + 1, (endPos - firstPos-1));
            }
            mEncode = enc;
            wc.Encoding = Encoding.GetEncoding(mEncode);
            }
            else
            {
                wc.Encoding = Encoding.GetEncoding(mEncode);
            }

            rssXml = wc.DownloadString(mUrl);

            XmlDocument xml = new XmlDocument();
            // With no resolver, external DTDs and entities are not fetched while loading.
            xml.XmlResolver = null;
            xml.LoadXml(rssXml);

            List<XmlNode> itemNodeXmlList = this.convertXmlNodeList(xml.GetElementsByTagName("item"));
            List<XmlNode> contentEncodedList = this.convertXmlNodeList(xml.GetElementsByTagName("content"));
            // The channel's own title is collected too. With 3 items there are 4 titles; reversed,
            // indexes 0 to 2 are the item titles and index 3 is the channel's, which the loop
            // never reads. Links and descriptions line up the same way.
            List<XmlNode> titleList = this.convertXmlNodeList(xml.GetElementsByTagName("title"));
            List<XmlNode> linkList = this.convertXmlNodeList(xml.GetElementsByTagName("link"));
            List<XmlNode> descriptionList = this.convertXmlNodeList(xml.GetElementsByTagName("description"));
            List<XmlNode> dateList = this.convertXmlNodeList(xml.GetElementsByTagName("pubDate"));
            List<XmlNode> publishedList = this.convertXmlNodeList(xml.GetElementsByTagName("published"));

            // Without item elements, content elements stand in as the entries.
            if (itemNodeXmlList.Count == 0)
                itemNodeXmlList = contentEncodedList;

            if (descriptionList.Count == 0)
                descriptionList = contentEncodedList;

            if (dateList.Count == 0)
                dateList = publishedList;

            // convertXmlNodeList reverses document order, so walking down from the top index adds
            // entries to list in document order. A list shorter than the item list makes an index
            // throw, which ends in the catch below.
            for (int i = itemNodeXmlList.Count-1; i >= 0; i--)
            {
                RssMessage rss = new RssMessage();

                rss.mTitle = titleList[i].InnerText.Trim();
                rss.mText = descriptionList[i].InnerText.Trim();
                
                int firstPos;
                int endPos;
                // Each pass removes the text from the first '<' to the next '>' after it, until no
                // '<' with a '>' after it is left.
                for(; ;)
                {
                firstPos = rss.mText.IndexOf('<');
                // With no '<', firstPos is -1 and the search starts at 0, but the check below
                // still stops the loop. For example, "a <b>x</b>" becomes "a x</b>" and then "a
                // x".
                endPos = rss.mText.IndexOf('>', firstPos + 1);
                if (firstPos != -1 && endPos != -1)
                {
                    rss.mText = rss.mText.Remove(firstPos, endPos - firstPos + 1).Trim();
                }
                else
                    break;
                }
                // These numeric references, left as literal text, become a plain dash, three dots
                // and straight double quotes.
                rss.mText = rss.mText.Replace("&#8212;", "-");
                rss.mText = rss.mText.Replace("&#8230;", "...");
                rss.mText = rss.mText.Replace("&#8221;", "\"");
                rss.mText = rss.mText.Replace("&#8220;", "\"");
                // Each line break becomes "\r\n", then a doubled one collapses to one, so a blank
                // line goes.
                rss.mText = rss.mText.Replace("\n", "\r\n");
                rss.mText = rss.mText.Replace("\r\n\r\n", "\r\n");



                rss.mLink = linkList[i].InnerText.Trim();
                rss.mDate = dateList[i].InnerText.Trim();


                int pos = 0;
                // Everything from two characters before the first ':' is removed, so a value
                // ending in "12:30:00 GMT" loses the whole time. A ':' at position 0 or 1 gives a
                // negative start, which throws into the catch.
                int pos2 = rss.mDate.IndexOf(":", pos);
                if(pos2 !=-1)
                    rss.mDate = rss.mDate.Remove(pos2 -2 , (rss.mDate.Length  - (pos2 -2)));
                rss.mDate = rss.mDate.Trim();


                list.Add(rss);

            }


            // Set only after every entry has been added, so a poller never sees a partly filled
            // list as done.
            isDone = true;
            }
            catch (Exception e)
            {           
                Log.getInstance.addLog("getAndParseXml: " + e.ToString());
                // Failure also counts as done, so a poller stops waiting and checks isError.
                isDone = true;
                isError = true;
            }
        }

 
        /// <summary>
        /// Inserting each node at the front returns the nodes in reverse document order.
        /// </summary>
        public List<XmlNode> convertXmlNodeList(XmlNodeList nodeList)
        {
            List<XmlNode> nodes = new List<XmlNode>();
            for (int i = 0; i < nodeList.Count; i++)
                nodes.Insert(0, nodeList[i]);
            return nodes;
        }
    }
}
