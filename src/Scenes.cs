/*
 * Holds scene names as string constants so code can refer to each scene through one shared
 * identifier.
 */
using UnityEngine;

public class Scenes {
	public const string app = "app";
	public const string menu = "menu";
	public const string game = "game";
	public const string intro = "intro";
	public const string shop = "shop";
	public const string buildingupgrade = "buildingupgrade";
	public const string worldmap = "worldmap";
};
