/*
 * first_name and last_name are set-only while firstname and lastname are get-only, so names are
 * written and read through different members.
 */
namespace Social
{
    public interface ISocialUserData
    {
        string id { get; set; }
        string name { get; set; }
        string first_name { set; }
        string firstname { get; }
        string last_name { set; }
        string lastname { get; }
        string locale { get; set; }
        string gender { get; set; }
        string birthday { get; set; }
        string imageUrl { get; set; }
        string bigImageUrl { get; set; }
        bool installed { get; set; }
    }
}
