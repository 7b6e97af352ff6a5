/*
 * Holds a multiline text note edited in the Inspector, with no runtime behavior.
 */
using UnityEngine;

public class Comment : MonoBehaviour
{
    [SerializeField, TextArea]
    private string comment;
}
