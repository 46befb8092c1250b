/*
 * Declares an empty class in the Server namespace, with no members.
 */
using LitJson;

namespace Server
{
    public class SBaseTypes
    {
    }
}
