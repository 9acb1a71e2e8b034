/*
 * Static state shared across objects: a player count that defaults to 2, and the playTime flag
 * that gates input.
 */
using UnityEngine;

public class Properties
{
    public static int playerNumber = 2;
    public static bool playTime;
}
