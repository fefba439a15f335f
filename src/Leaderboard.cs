/*
 * Plain holders for a user's score and, per leaderboard, the player's entry plus friends and world
 * lists, which start empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class Score
{
	/// <summary>
	/// Id do usuario no facebook
	/// </summary>
	public string UserName;

	public int Value;

	public Score ()
	{
		UserName = string.Empty;
		Value = 0;
	}
}

public class Leaderboard
{
	public Score PlayerScore;
	public List<Score> FriendsLeaderboard = new List<Score> ();
	public List<Score> WorldLeaderboard = new List<Score> ();
}
