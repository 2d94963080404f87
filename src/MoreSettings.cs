/*
 * Button handlers that each play the click sound and then open the store search page, share an
 * invite text, or show achievements; when the player is not yet authenticated, the achievements
 * handler starts sign-in instead.
 */
using UnityEngine;

public class MoreSettings : MonoBehaviour {
	public void MoreGames() {
		Game.instance.GetSoundManager().playAudioClip(SoundManager.SoundType.CLICK);
		
		Application.OpenURL("market://search?q=pub:ExampleStudio");
	}

	public void InviteFriend() {
		Game.instance.GetSoundManager().playAudioClip(SoundManager.SoundType.CLICK);
		
		dml.Native.ShareText(GameText.TXT_INVITE_CONTENT, GameText.TXT_INVITE_TITLE, "Share");
	}

	public void Achievement() {
		Game.instance.GetSoundManager().playAudioClip(SoundManager.SoundType.CLICK);
		
		if (dml.GameSocial.IsAuthenticated()) {
			dml.GameSocial.ShowAchievements();
		} else {
			GameSocialController.CallGSAuthenticate();
		}
	}
}
