/*
 * Holds button descriptions (TypeButtonData) and a base container for BaseTypeButton children.
 * Awake copies the serialized button array into a list. Init, SetFocus and OnTapChildButton are
 * empty virtual hooks for subclasses to fill in.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Scene.UI
{	
	public class TypeButtonData
	{
		public int index;
		public string name;
		public bool enable;
		public Action<int> onTap;
		public object data;
	}	

	public class BaseButtonContainer : MonoBehaviour
	{	
		public BaseTypeButton[] _buttons;
		public Action<int> onChangeFocusIndex;
		protected int _focusIndex;
		protected List<BaseTypeButton> _list;

		protected virtual void Awake()
		{
			_list = new List<BaseTypeButton>();
			foreach(var button in _buttons)
			{
				_list.Add(button);
			}
		}

		public virtual void Init(List<TypeButtonData> list, int focusIndex = -1)
		{

		}

		public virtual void SetFocus(int focusIndex)
		{

		}

		protected virtual void OnTapChildButton(int index)
		{}

	}
}
