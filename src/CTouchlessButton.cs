/*
 * A button that joins single-touch handling yet declines every touch: begin returns false, while
 * move and end only write a debug log line.
 */
using System;
using UnityEngine;

public class CTouchlessButton : FButton, FSingleTouchableInterface
{
    public CTouchlessButton(string upElementName, string downElementName, string soundName) : base(upElementName, downElementName, soundName)
    {
        Debug.Log("touchless constr");
       
    }

    public Boolean HandleSingleTouchBegan(FTouch touch)
    {
        Debug.Log("touchless");
        return false;
    }

    public void HandleSingleTouchMoved(FTouch touch)
    {
        Debug.Log("touchless");
    }

    public void HandleSingleTouchEnded(FTouch touch)
    {
        Debug.Log("touchless");
    }

}
