/*
 * Keeps the posts of one map in a list indexed by post id, filled in as posts are added. Each post
 * is built from its node in the map XML.
 */
using System.Collections.Generic;
using System.Xml;
using Engine;
using Zenject;
using app;
using utils;

namespace mapLib
{
    public class Posts : IPosts
    {
        private readonly PostFactory _postFactory;
        private readonly ILog _log;
        private List<Post> _posts;

        private int _xmlPostCount; //количество ВСЕХ постов в карте по xml
        private XmlNode _xml;

        [Inject]
        private Models.IMUser _user;
        
        public Posts(
            PostFactory postFactory,
            ILog log)
        {
            _postFactory = postFactory;
            _log = log;
        }

        public XmlNode xml
        {
            get { return _xml; }
            set
            {
                _xml = value;
                // The child count becomes the bound that getPostXml checks and the initial list
                // size that addPost uses.
                _xmlPostCount = xml.ChildNodes.Count;
            }
        }

        public int length
        {
            get
            {
                if (_posts == null) return 0;
                return _posts.Count;
            }
        }

        public int xmlPostCount
        {
            get { return _xmlPostCount;}
        }

        public Post activePost
        {
            get
            {
                if (_posts == null) return null;
                // Returns the first non-null post marked active, or null.
                return _posts.Find(x => x != null && x.isActived);
            }
        }

        public Post GetPost(int postId)
        {
            return _posts.Find(p => p != null && p.Id == postId);
        }

        public void addPost(int postId, int mapId)
        {
            // The list is created on first use, padded with one null per XML post, and then padded
            // further if postId lies beyond that. For example, 3 XML posts and addPost(5) give six
            // slots with only index 5 filled. Adding a post id twice replaces the earlier post.
            if (_posts == null)
            {
                _posts = new List<Post>();
                for (int i = 0; i < _xmlPostCount; i++)
                {
                    _posts.Add(null);
                }
            }

            Post post = new Post(postId, getPostXml(postId), _log);
            while (_posts.Count <= postId)
            {
                _posts.Add(null);
            }
            _posts[postId] = post;

            updatePosts(_user.level);
        }

        public XmlNode getPostXml(int post)
        {
            if (post >= xmlPostCount) return null;
            // Returns a clone of the child whose id attribute equals post, and null for ids at or
            // above the XML post count.
            return XmlDataAdapter.findChild(xml, x => XmlDataAdapter.attrAsInt(x, "id") == post).Clone();
        }

        public void updatePosts(int userLevel)
        {
        }
    }
}
