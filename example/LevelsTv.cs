// The TV levels' own parts (MenuLandscape, GameLandscape, GameLandscape2).
using UnityEngine;

public static partial class Levels {
	static void BuildTvAILevels(GameObject panelAI) {
	}

	static void BuildTvMenu(SceneMenu menu, GameObject panelMenu) {
	}

	static void BuildTvGame(SceneGame scene, BoardScript board, GameObject area) {
	}
}
