/*
 * Shared ad placement keys passed to ADManager through WBManager; each value equals its field
 * name. The fields are mutable statics, so any assignment changes the key everywhere.
 */
using UnityEngine;

public static class WbVideoStr
{
    public static string banner = "banner";
    public static string mini_video = "mini_video";
    public static string load_msg = "load_msg";
    public static string level_win = "level_win";
    public static string level_fail = "level_fail";
    public static string game_out = "game_out";
    public static string gift_mfzs = "gift_mfzs";
    public static string buff_mfzs = "buff_mfzs";
    public static string skin_mfzs = "skin_mfzs";
    public static string double_mfzs = "double_mfzs";
    public static string dj_mfzs = "dj_mfzs";
    public static string mission_mfzs = "mission_mfzs";
    public static string shop_mfzs = "shop_mfzs";
}
