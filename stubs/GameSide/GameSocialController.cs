// Stand-in for the maker's sign-in controller (the game-services plugin), which can't be had here.
// As in Unity, it is compiled with the game's scripts, since it hands the signed-in player to the
// game's Game. The player comes from settings: CHECKERS_PLAYER_NAME and CHECKERS_PLAYER_PICTURE
// (a URL); without a name nobody is signed in.
using System;
using UnityEngine;

public static class GameSocialController
{
	public static void CallGSAuthenticate()
	{
		string name = Environment.GetEnvironmentVariable("CHECKERS_PLAYER_NAME");
		if (string.IsNullOrEmpty(name)) {
			Debug.Log("device: sign-in failed, no player");
			return;
		}
		dml.GameSocial._Player = name;
		Game.instance._P1NameGS = name;
		Game.instance.UpdateP1Data();
		string picture = Environment.GetEnvironmentVariable("CHECKERS_PLAYER_PICTURE");
		if (!string.IsNullOrEmpty(picture)) {
			Game.instance.LoadUserImage(picture);
		}
	}
}
