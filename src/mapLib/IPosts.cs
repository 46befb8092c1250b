/*
 * Contract for a post collection read from XML: lookup by id, counts, per-level refresh and the
 * active post.
 */
using System.Xml;
using utils;

namespace mapLib
{
    public interface IPosts
    {
        XmlNode xml{ get; set;}
        void addPost(int postId, int mapId);
        Post GetPost(int postId);
        int length { get; }
        int xmlPostCount { get; }
        XmlNode getPostXml(int post);
        void updatePosts(int userLevel);
        Post activePost { get; }
    }

  
}
