using UnityEngine;

/// <summary>
/// A player met on the leaderboards, with the avatar downloaded for him.
/// </summary>
public class GCFriend
{
	public string id;
	public string alias;
	public string avatarUrl;
	public string avatarPath;	// local copy of the avatar
	public Texture2D avatar;

	public GCFriend()
	{
	}

	public GCFriend(string id, string alias, string avatarUrl)
	{
		this.id = id;
		this.alias = alias;
		this.avatarUrl = avatarUrl;
	}
}
