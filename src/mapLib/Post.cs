/*
 * Holds one map post: its id, its XML node and whether the user's level has unlocked it.
 */
using System;
using System.Xml;
using Engine;
using utils;

namespace mapLib
{
    public class Post
    {
        private readonly int _id;
        private readonly XmlNode _xml;
        private readonly ILog _log;
        public bool isActived { get; private set; }

        public int Id
        {
            get { return _id; }
        }

        public Action OnUpdated;

        public Post(int id, XmlNode xml, ILog log)
        {
            _id = id;
            _xml = xml;
            _log = log;
        }
        
        public void update(int xmlPostCount, int userLevel, int userPostBlockLevel)
        {
            // A post is active only if its id is within the XML post count, its node exists and
            // userLevel is at least the node's level attribute. For example, level="10" with
            // userLevel 12 is active. A missing or non-numeric attribute throws. OnUpdated fires
            // in every case.
            if (_id < xmlPostCount && _xml != null)
            {
                int postOpenLevel = int.Parse(_xml.Attributes["level"].Value);
                isActived = userLevel >= postOpenLevel;
            }
            else
            {
                isActived = false;
            }
            WindowModelHelper.Call(OnUpdated);
        }

        public int GetPrice()
        {
            return utils.XmlDataAdapter.attrAsInt(_xml, "price");
        }
    }
}
