/*
 * Static helpers for NGUI cameras. One turns multi-touch on or off for every UICamera in
 * CameraSet's list; the others keep a counter that disables input on the camera registered as "UI"
 * while any caller has switched it off.
 */
using UnityEngine;
using System.Collections.Generic;
using Engine.Common;

namespace Engine.Platforms.Unity
{
    /// <summary>
    /// UI関連のカメラをまとめてきれいなコード化です
    /// </summary>
    public class UICameraSet : Singleton<UICameraSet>
    {
        private UICameraSet() { }

        public static void EnableMultiTouch( bool enable )
        {
            List<Camera> list = CameraSet.List();
            foreach ( Camera c in list ) 
            {
                UICamera uicamera = c.GetComponent<UICamera>();
                if ( null != uicamera ) 
                {
                    uicamera.allowMultiTouch = enable;
                }
            }
        }

        /// <summary>
        /// Count of outstanding EnableUI(false) calls; input is on only at 0. Two disables followed
        /// by one enable leave it off.
        /// </summary>
        static int _uiStack = 0;
        public static bool isEnable
        {
            get
            {
                return 0 == _uiStack;
            }
        }

        public static void EnableUI( bool enable ) 
        {
            if ( enable ) 
            {
                // Surplus enables never push the count below 0.
                if ( 0 < _uiStack ) 
                {
                    --_uiStack;
                }
            } 
            else 
            {
                ++_uiStack;
            }

            UICamera uicamera = CameraSet.Fetch("UI").GetComponent<UICamera>();
            if ( null != uicamera ) 
            {
                uicamera.enabled = ( 0 == _uiStack );
            }
        }

        /// <summary>
        /// Drops every outstanding disable at once and turns the UI camera back on.
        /// </summary>
        public static void ForceEnable()
        {
            _uiStack = 0;
            UICamera uicamera = CameraSet.Fetch("UI").GetComponent<UICamera>();
            if ( null != uicamera ) 
            {
                uicamera.enabled = true;
            }
        }
    }
}
