/*
 * Holds shared string names as compile-time constants, grouped by prefix into tags, a material
 * name, input names, animation names and scene names; nothing is computed or stored at run time.
 */
using UnityEngine;

public class Constants {
	public const string WALL_TAG = "Wall";
	public const string GRASS_TAG = "Grass";
	public const string WATER_TAG = "Water";
	public const string GONG_TAG = "Gong";
	public const string WAVE_TAG = "Wave";
	public const string PIG_TAG = "Pig";
	public const string TILE_TAG = "Tile";
	public const string AREA_TAG = "Area";
	public const string CHARACTER_TAG = "Character";
	public const string SCENE_MANAGER_TAG = "SceneManager";
	public const string NINJA_DETAIL_COLOR = "NinjaDetailsMaterial";
	/// <summary>
	/// The input values differ in capitalisation ("dPadHorizontal", "JoystickShow", "keyboardUp"),
	/// so each must be kept exactly as written.
	/// </summary>
	public const string DPAD_HORIZONTAL = "dPadHorizontal";
	public const string DPAD_VERTICAL = "dPadVertical";
	public const string JOYSTICK_SHOW = "JoystickShow";
	public const string KEYBOARD_UP = "keyboardUp";
	public const string KEYBOARD_DOWN = "keyboardDown";
	public const string KEYBOARD_RIGHT = "keyboardRight";
	public const string KEYBOARD_LEFT = "keyboardLeft";
	/// <summary>
	/// ANIM_GONG has the same value as GONG_TAG, "Gong", but is a separate constant, so changing
	/// one leaves the other unchanged.
	/// </summary>
	public const string ANIM_GONG = "Gong";
	public const string ANIM_DEAD = "Dead";
	public const string ANIM_RUN = "Run";
	public const string ANIM_DISAP = "Disap";
	public const string ANIM_FALL = "Fall";
	/// <summary>
	/// The scene constants are plain names with no build index attached.
	/// </summary>
	public const string GAME_SCENE = "GameFinal";
	public const string CREDITS_SCENE = "Credits";
	public const string MENU_SCENE = "MenuTest";
}
