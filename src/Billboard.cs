/*
 * Turns the object to the main camera's rotation each LateUpdate, but only while its renderer, or
 * any child renderer when it has none, is visible to any camera.
 */
using UnityEngine;

public class Billboard : MonoBehaviour
{
    Renderer[] childRenderers;

    void Start()
    {
        // Children are gathered only when there is no own renderer, which is the case IsVisible
        // later falls back to.
        if(renderer == null)
        {
            childRenderers = GetComponentsInChildren<Renderer>();
        }
    }

    public bool IsVisible
    { 
        get
        {
            if(renderer != null)
            {
                return renderer.isVisible;
            }
            else
            foreach(var child in childRenderers)
            {
                if(child.isVisible)
                {
                    return true;
                }
            }

            return false;
        }
    }

    void LateUpdate()
    {
        if(IsVisible)
        {
            transform.rotation = Camera.main.transform.rotation;
        }
    }
}
