/*
 * Singleton exposing two build flags and a lazily resolved channel. The channel property asks
 * CoreManager on first read, caches the mapped Channel value and returns the cache afterwards.
 */
using UnityEngine;
using Wb.Extend;

public class WBChannel : MonoBehaviour
{
    public static WBChannel Instance;

    /// <summary>
    /// When set, WBManager shows the GM button in Start.
    /// </summary>
    [Header("是否测试版本")]
    public bool isTest;

    /// <summary>
    /// When set, WBManager grants reward videos without showing an ad and keeps the push item
    /// hidden.
    /// </summary>
    [Header("是否评测包")]
    public bool isPingCe;

    private bool setChannel;

    private Channel _channel;

    public Channel channel
    {
        get
        {
            if (!setChannel)
            {
                _channel = CheckChannel();
                setChannel = true;
                return _channel;
            }
            else
            {
                return _channel;
            }
        }
    }

    /// <summary>
    /// Each branch queries the channel string again; matching is exact and case-sensitive, and any
    /// unlisted string maps to Channel.normal.
    /// </summary>
    Channel CheckChannel()
    {
        if (Obdatec.CoreManager.Instance.GetChannel() == "oppo")
        {
            return Channel.oppo;
        }
        else if (Obdatec.CoreManager.Instance.GetChannel() == "vivo")
        {
            return Channel.vivo;
        }
        else if (Obdatec.CoreManager.Instance.GetChannel() == "huawei")
        {
            return Channel.huawei;
        }
        else if (Obdatec.CoreManager.Instance.GetChannel() == "common")
        {
            return Channel.common;
        }
        else if (Obdatec.CoreManager.Instance.GetChannel() == "sucai")
        {
            return Channel.sucai;
        }
        else if (Obdatec.CoreManager.Instance.GetChannel() == "opposd")
        {
            return Channel.opposd;
        }
        else
        {
            return Channel.normal;
        }
    }

    void Awake()
    {
        if (Instance == null)
            Instance = this;
    }
}
