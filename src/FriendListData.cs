/// <summary>
/// Plain data record for one friend entry: level, icon address, name, id, score and gender.
/// </summary>
public class FriendListData{
	public int level;
    public string iconUrl;
    public string name;
    public string id;
    public int score;
    public string gender;
}
