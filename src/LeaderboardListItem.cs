/*
 * A leaderboard row prefab that loads the textures for its child images and shows a rank, a player
 * name and a point total.
 */
using UnityEngine;

public class LeaderboardListItem : MonoBehaviour {
	
	public SpriteText PlayerNameSpriteText;
	public SpriteText PlayerRankSpriteText;
	public SpriteText PlayerPointsSpriteText;

    void Awake()
    {
		TextureManager texMan = TextureManager.Instance;

        // The prefab needs children named "Button" and "SilverLine". Their textures are loaded
        // when the row wakes up.
        Transform buttonTf = transform.FindChild("Button");
		texMan.LoadTextureForGameObject(buttonTf.gameObject);

        Transform silverLineTf = transform.FindChild("SilverLine");
		texMan.LoadTextureForGameObject(silverLineTf.gameObject);
    }
	
	public void Initialize(int rank, string name, int points)
	{
		SetRank(rank);
		SetPlayerName(name);
		SetPoints(points);
	}

	public void SetPlayerName(string name)
	{
		PlayerNameSpriteText.Text = name;
	}

	public void SetRank(int rank)
	{
		PlayerRankSpriteText.Text = ""+rank;
	}

	public void SetPoints(int points)
	{
		// A value of 1200 shows as "1200 Points".
		PlayerPointsSpriteText.Text = ""+points + " Points";
	}
}
