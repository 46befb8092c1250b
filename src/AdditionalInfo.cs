/*
 * Global static settings: kitchen and clients path strings in lite, full and current variants, the
 * XML names for kitchen, clients and map, and four integer animation codes.
 */
using UnityEngine;

public static class AdditionalInfo {

	public static string liteKitchenPath;
	public static string fullKitchenPath;
	public static string currentKitchenPath;

	public static string liteClientsPath;
	public static string fullClientsPath;
	public static string currentClientsPath;

	public static string XML_KITCHEN_NAME = "kitchen";
	public static string XML_CLIENTS_NAME = "clients";
	public static string XML_MAP_NAME = "map";

	public static int ANIMATIONS_MAP_ON = 10;
	public static int ANIMATIONS_MAP_OFF = 11;
	public static int ANIMATIONS_GAME_ON = 12;
	public static int ANIMATIONS_GAME_OFF = 13;

}
