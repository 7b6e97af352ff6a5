/*
 * Stores one pending buff in PlayerPrefs as its enum integer, so it persists between sessions.
 * UseBuff passes the stored value to subscribers of useBuff, then clears it to 0, which is none.
 */
using System;
using UnityEngine;

public enum buffType
{
    none,
    speedUp,
    vertigo,
    autoChange
}

public class BuffManager : MonoBehaviour
{
    public static BuffManager instance;

    public System.Action<buffType> useBuff;

    private const string buffKey = "BUFFKEY";

    /// <summary>
    /// Indexed by the buffType integer, so the order must match the enum: 0 none, 1 speedUp, 2
    /// vertigo, 3 autoChange.
    /// </summary>
    public Sprite[] icons;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    public void ReceiveBuff(buffType type)
    {
        PlayerPrefs.SetInt(buffKey, (int)type);
    }

    public void UseBuff()
    {
        useBuff?.Invoke(GetBuffData());
        PlayerPrefs.SetInt(buffKey, 0);
    }

    public void ResetBuff()
    {
        PlayerPrefs.SetInt(buffKey, 0);
    }

    public Sprite GetBuffIcon()
    {
        return icons[(int)GetBuffData()];
    }

    public Sprite GetBuffIcon(buffType type)
    {
        return icons[(int)type];
    }

    public buffType GetBuffData()
    {
        return (buffType)PlayerPrefs.GetInt(buffKey, 0);
    }
}
