/*
 * Holds shared constants: integer codes for black and white pieces and kings, key names with
 * matching default values for saved settings, progress and counters, and numbered tutorial stages.
 */
using UnityEngine;

public class Const {

	public const int BLACK = 1;
	public const int WHITE = 2;
	public const int BLACK_KING = 5;
	public const int WHITE_KING = 6;

		/// <summary>
		/// These and the later string and int members are static fields rather than const, so they
		/// get their values at type initialization and can be reassigned at run time.
		/// </summary>
		public static string SAVE_GAME_AI = "SaveGameAI";
		public static string SAVE_GAME_PLAYER = "SaveGamePlayer";

		public static string AI_LEVEL = "AILevel";
		public static int AI_LEVEL_DEFAULT_VALUE = 2;

		public static string CHECKER = "Checker";
		/// <summary>
		/// With no initializer, this default is 0.
		/// </summary>
		public static int CHECKER_DEFAULT_VALUE;

		public static string MUSIC = "Music";
		public static int MUSIC_DEFAULT_VALUE = 1;

		public static string SOUND_EFFECTS = "Sound Effects";
        public static int SOUND_EFFECTS_DEFAULT_VALUE = 1;

		public static string VIBRATION = "Vibration";
		public static int VIBRATION_DEFAULT_VALUE = 1;

		public static string ENDGAMES = "EndGames";
		public static string RATEUS = "RateUs";
		public static string PLAYED_AI = "PlayedAI";
		public static string WINED_AI = "WinedAI";

		public static string UNDO1000 = "Undo1000";
		public static string TWO_DRAW10 = "TwoDraw10";
		public static string TWO100 = "Two100";
		public static string AIHARD10 = "AIHard10";

		public static string SHOW_NUMBER = "ShowNumber";

	public static string MAK_THEME = "MakTheme";
	public static int MAK_THEME_DEFAULT = 0;

	/// <summary>
	/// Key for the ownership string of '0'/'1' flags, one character per theme index, which
	/// ConfirmBuyMak reads and rewrites.
	/// </summary>
	public static string MAK_OWN = "MakOwn";

	public static string UNDO_FREE = "UndoFree";
	public static int UNDO_FREE_DEFAULT = 0;

	public static string POINT = "Point";
	public static int POINT_DEFAULT = 0;
	public static int POINT_UNDO = -2;

	public static string FACEBOOK_LOGIN = "FacebookLogin";
	public static int FACEBOOK_LOGIN_DEFAULT = 0;
	public static int FACEBOOK_LOGIN_REQUEST = 1;
	public static int FACEBOOK_LOGIN_SKIP = 2;
	public static string FACEBOOK_PERM = "";

	public static string TUTORIAL = "Tutorial";
	/// <summary>
	/// Left uninitialized, so it is 0, one below TUT_SAME_TRICKS.
	/// </summary>
	public static int TUT_NONE;
	public static int TUT_SAME_TRICKS = 1;
	public static int TUT_EAT_IT_ALL = 2;
	public static int TUT_WHO_PLAY_FIRST = 3;
}
