/*
 * Popup with a name label and a detail label that pops in and out by tweening its scale over 0.1
 * seconds.
 */
using UnityEngine;
using System;

using Engine.Platforms.Unity;
using DG.Tweening;

namespace Game.Scene.UI
{
	public class ToolTip : MonoBehaviour
	{
	    [SerializeField] UILabel _name;
	    [SerializeField] UILabel _detail;

		[SerializeField] GameObject _window;

		private int _slot;
		private Tweener _tween = null;

	    public ToolTip(){}
	    public void Set( int slot, string name, string detail)
	    {
			_slot = slot;
			_name.text = name;
			// Converts the two-character sequence backslash-n into a real line break.
			_detail.text = detail.Replace("\\n", "\n");

			// Only slots 0 and 1 have fixed positions; any other slot leaves the current position
			// unchanged.
			switch( _slot )
			{
			case 0:
				transform.localPosition = new Vector3(200, -460, 0);
				break;
			case 1:
				transform.localPosition = new Vector3(200, -540, 0);
				break;
			}
	    }

	    void Start()
	    {
	        
	    }
	    
	    // Update is called once per frames
	    void Update()
	    {
	        
	    }

        public void SetActive(bool enable)
        {
			if( _tween != null )
			{
				// Kill(false) stops a running tween without jumping to its end, so its OnComplete
				// does not run; a hide interrupted by a show never deactivates the object.
				_tween.Kill(false);
				_tween = null;
			}

			if( enable )
            {
				// OnStart reactivates the object as the scale grows from 0, and OnComplete snaps
				// the scale to exactly one.
				_tween = DOTween.To(  (float pNewValue)=>
				                   {
										gameObject.transform.localScale = new Vector3(pNewValue, pNewValue, 1f);
				                   }, 0f, 1f	, 0.100f 
				).OnStart(()=>gameObject.SetActive(enable)).OnComplete(()=>{gameObject.transform.localScale = Vector3.one;}
				);
            }
			else
			{
				_tween = DOTween.To(  (float pNewValue)=>
				                   {
										gameObject.transform.localScale = new Vector3(pNewValue, pNewValue, 1f);
				                   }, 1f, 0f	, 0.100f 
				).OnComplete(()=>gameObject.SetActive(enable)
				);
			}
        }
	}
}
