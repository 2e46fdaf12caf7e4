/*
 * Extension that turns a UICamera's input handling on or off by enabling or disabling the
 * component.
 */
using UnityEngine;

static class UICameraExtension
{
    public static void setEnableAllInteractions( this UICamera camera, bool enable ) 
    {
        camera.enabled = enable;
    }
}
