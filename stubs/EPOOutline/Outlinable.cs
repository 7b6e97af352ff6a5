// Stand-in for the EPO Outline package (EPOOutline), written for this project's scripts:
// an outline is drawn while the component is enabled; here nothing is drawn.
using UnityEngine;

namespace EPOOutline
{
    public class Outlinable : MonoBehaviour
    {
    }
}
