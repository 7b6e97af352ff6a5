/*
 * Base panel component whose virtual Show and Hide methods do nothing here and can be overridden.
 */
using UnityEngine;

public class UIPanelAnimation : MonoBehaviour
{
    void Start()
    {
        
    }

    
    void Update()
    {
        
    }

    public virtual void ShowAnimation(float animDuration)
    {

    }

    public virtual void HideAnimation(float animDuration)
    {

    }
}
