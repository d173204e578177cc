/*
 * Holds the global game state flag and tuning values as static fields, shared by all scripts.
 */
using UnityEngine;

public class Static: MonoBehaviour
{
    public static int STATE_MENU = 0;
    public static int STATE_RUN = 1;

    public static int gameState = STATE_MENU;
	
	public static int MINEDROP_DISTANCE = 30;
    public static float MINEDROP_TIME = 1f;

	public static float LINE_SIZE = 4.5f;

}
