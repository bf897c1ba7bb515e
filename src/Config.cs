/*
 * Holds shared names and values for the racing code: string keys for Messenger broadcasts, a cost
 * value, enums for race state, game mode and sector, and a list of folder names. A key only links
 * code when sender and listener pass the same string, as the lap trigger does when it broadcasts
 * LAP_CHECK_MESSAGE with 1 and the lap timer, listening for it, re-arms its next lap.
 */
using UnityEngine;

/// <summary>
/// Derives from Config_Player, which adds nothing, so Config is a MonoBehaviour; the static members
/// need no instance, but saveFolders does.
/// </summary>
public class Config : Config_Player
{
	/// <summary>
	/// The string value, not the field name, is the broadcast key, so two fields holding the same
	/// value would reach the same listeners.
	/// </summary>
	public static string START_RACE_MESSAGE = "START_RACE_MESSAGE";
	public static string LAP_MESSAGE = "LAP_MESSAGE";
	public static string END_RACE_MESSAGE = "END_RACE_MESSAGE";
	public static string QUIT_RACE_MESSAGE = "QUIT_RACE_MESSAGE";
	/// <summary>
	/// The value differs from the field name, so code that passes the literal "DONE_RACE_MESSAGE"
	/// instead of this field would not match.
	/// </summary>
	public static string DONE_RACE_MESSAGE = "DONE_RACE_EVENT_MESSAGE";
	public static string PAUSE_TIME_MESSAGE = "PAUSE_TIME_MESSAGE";
	public static string UN_PAUSE_TIME_MESSAGE = "UN_PAUSE_TIME_MESSAGE";
	public static string LAP_CHECK_MESSAGE = "LAP_CHECK_MESSAGE";
	public static string START_END_LAP_MESSAGE = "START_END_LAP_MESSAGE";
	public static string SECTOR_1_LAP_MESSAGE = "SECTOR_1_LAP_MESSAGE";
	public static string SECTOR_2_LAP_MESSAGE = "SECTOR_2_LAP_MESSAGE";
	public static string DISPLAY_RESULTS_MESSAGE = "DISPLAY_RESULTS_MESSAGE";
	public static string DISPLAY_RESULTS_INDIVIDUAL_MESSAGE = "DISPLAY_RESULTS_INDIVIDUAL_MESSAGE";
	public static string START_END_PARAM_MESSAGE = "START_END_PARAM_MESSAGE";
	public static string CONFIGURE_AI_RACE_SCRIPTS_MESSAGE = "CONFIGURE_AI_RACE_SCRIPTS_MESSAGE";
	public static string LIST_VEHICLES_MESSAGE = "LIST_VEHICLES_MESSAGE";
	public static string RESET_VEHICLE_ON_TRACK = "RESET_VEHICLE_ON_TRACK";

	public static string START_RECORD = "START_RECORD";
	public static string STOP_RECORD = "STOP_RECORD";
	public static string SAVE_FASTEST_LAP_GHOST = "SAVE_FASTEST_LAP_GHOST";

	public static string DISPLAY_RESULTS_TIMETRIAL = "DISPLAY_RESULTS_TIMETRIAL";

	public static string SET_CHAMPIONSHIP_POINTS = "SET_CHAMPIONSHIP_POINTS";
	public static string ORDER_CHAMPIONSHIP_POINTSL_MESSAGE = "ORDER_CHAMPIONSHIP_POINTSL_MESSAGE";
	public static string QUIT_CHAMPIONSHIP_RACE_MESSAGE = "QUIT_CHAMPIONSHIP_RACE_MESSAGE";


	public static string SET_CAREER_CHAMPIONSHIP_POINTS = "SET_CAREER_CHAMPIONSHIP_POINTS";
	public static string ORDER_CAREER_CHAMPIONSHIP_POINTSL_MESSAGE = "ORDER_CAREER_CHAMPIONSHIP_POINTSL_MESSAGE";
	public static string QUIT_CAREER_CHAMPIONSHIP_RACE_MESSAGE = "QUIT_CAREER_CHAMPIONSHIP_RACE_MESSAGE";

	public static string UNFREEZE_CARS = "UNFREEZE_CARS";

	public static string PICKUP_COIN = "PICKUP_COIN";
	public static string DISPLAY_COINS_MESSAGE = "DISPLAY_COINS_MESSAGE";
	public static int LIVERY_COST = 1000;

	/// <summary>
	/// NULL is value 0, so a RACE_STATE field left unset reads as NULL.
	/// </summary>
	public enum RACE_STATE
	{
		NULL,
		RACE_START,
		RACE_END,
		RACE_LAP
	}

	/// <summary>
	/// None is value 4, so a GameModes field left unset defaults to TimeTrial, not None.
	/// </summary>
	public enum GameModes
	{
		TimeTrial,
		SingleRace,
		Championship,
		Career,
		None,
		TwoDimentional
	}

	/// <summary>
	/// Eight names at indices 0 to 7; reading index 8 or above throws IndexOutOfRangeException.
	/// </summary>
	public string[] saveFolders = new string[] { "USA", "KOREA", "RUSSIA", "CANADA", "HUNGARY", "JAPAN", "BAHRAIN", "ABU_DHABI" };

	public enum SAVE_FOLDER_NAME
	{
		RUSSIA = 0,
		SECOND_SECTOR,
		THIRD_SECTOR
	}

	/// <summary>
	/// Values run 0, 1, 2, so a SECTOR cast to int can index a three-entry array directly.
	/// </summary>
	public enum SECTOR
	{
		FIRST_SECTOR = 0,
		SECOND_SECTOR,
		THIRD_SECTOR
	}
}
