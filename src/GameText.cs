/*
 * Holds the user-facing English strings that other classes read by name. Most are static fields
 * that can be reassigned at run time. The loading text and the joystick prompts are compile-time
 * constants.
 */
using UnityEngine;

public class GameText {
	public static string TXT_PLAYER = "Player";
	public static string TXT_YOU_WIN = "You Win";
	public static string TXT_YOU_LOSE = "You Lose";
	public static string TXT_DRAW = "Draw";
	public static string TXT_WHITE_WINS = "White Wins";
	public static string TXT_BLACK_WINS = "Black Wins";
	/// <summary>
	/// A format string whose {0} slot is filled with the number of turns before the draw.
	/// </summary>
	public static string TXT_NOTIFY_SAME_TRICK = "Kings move any distance in {0} turns then the game is drawn";
	
	public static string TXT_EXIT_GAME = "Do you want to exit game?";
	public static string TXT_CONTINUE = "You have unfinished game. Do you want to continue?";
	
	public static string TXT_RATE_US = "We need to hear from you! 5-Star ratings from you help us provide free update.";
	public static string TXT_INVITE_CONTENT = "This checkers game is awesome!! Let's play it together http://checkers.example/invite";
	public static string TXT_INVITE_TITLE = "Do you like checkers?";

	/// <summary>
	/// A const, so GameInit.Awake always shows this built-in text.
	/// </summary>
	public const string TXT_LOADING = "Loading...";

	public static string TXT_EMAIL_CONTENT = "I would like to report...";
	public static string TXT_EMAIL_TITLE = "Report bugs";
	
	/// <summary>
	/// Prompts for pairing one or two joysticks before play.
	/// </summary>
	public const string TXT_JOY1_PRESS_A = "Joystick 1 press A";
	public const string TXT_JOY2_PRESS_A = "Joystick 2 press A";
	public const string TXT_ONE_JOY = "Use only one joystick";
	public const string TXT_JOY1_READY = "Joystick 1 ready";
	public const string TXT_JOY2_READY = "Joystick 2 ready";
}
