/*
 * Holds three height reference transforms and has no behaviour of its own.
 */
using UnityEngine;

public class Follower : MonoBehaviour
{
    public Transform _aquamanHeight;
    public Transform _waterHeight;

    public Transform _groundHeight;

}
