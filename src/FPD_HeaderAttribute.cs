/*
 * Attribute holding a header label and spacing values for an inspector drawer; the integer
 * addHeight argument is stored in the float Height.
 */
using UnityEngine;

public class FPD_HeaderAttribute : PropertyAttribute
{
    public string HeaderText;
    public float UpperPadding;
    public float BottomPadding;
    public float Height;


    public FPD_HeaderAttribute(string headerText, float upperPadding = 0, float bottomPadding = 2f, int addHeight = 2)
    {
        HeaderText = headerText;
        UpperPadding = upperPadding;
        BottomPadding = bottomPadding;
        Height = addHeight;
    }
}
