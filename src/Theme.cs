/*
 * Plain component holding four inspector fields: two fog settings and two object references.
 */
using UnityEngine;

public class Theme : MonoBehaviour
{
    public float FogDensity;
    public Color FogColor;
    public GameObject BadGuy;
    public GameObject GlobalTheme;
}
