/*
 * Zenject factory that builds a Post from an int and an XmlNode.
 */
using System.Xml;
using Zenject;

namespace mapLib
{
    public class PostFactory : Factory<int, XmlNode, Post>
    {
    }
}
