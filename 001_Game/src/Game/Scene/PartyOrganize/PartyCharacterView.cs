/*
 * One slot of a party display, holding its slot index, the character proxy shown in it and a tall
 * icon that is created on demand. Init stores the index, names the GameObject after it and
 * forwards press, tap and long-tap to the given callbacks. Long-tap also opens the character
 * detail view. UpdateData then shows the icon, or hides it when the proxy is null.
 */
using System;
using UnityEngine;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Game.Scene.Chara;
using Game.Model.Proxy;
using Game.Scene.UI;

namespace Game.Scene.PartyOrganize
{
	/// <summary>
	/// 編成キャラクター表示
	/// </summary>
	public class PartyCharacterView : InteractionView
	{
		/// <summary>
		/// UserCharacterProxy
		/// </summary>
		public UserCharacterProxy userCharacterProxy
		{
			get
			{
				return _userCharacterProxy;
			}
		}

		/// <summary>
		/// サムネイル
		/// </summary>
		public CharacterIconTallView thumbnail
		{
			get
			{
				// The icon is made on first access as a child of this object, drawn one depth
				// above it, with its input transferred to this view.
				if( null == _thumbnail )
				{
					_thumbnail = CharacterIconTallView.Create(this.gameObject);
					_thumbnail.inputTransfer = this;
					_thumbnail.DepthOffset(this.depth + 1);
				}
				return _thumbnail;
			}
		}

		public int index
		{
			get
			{
				return _index;
			}
		}

		/// <summary>
		/// Does nothing when no tap sprite is assigned in the prefab.
		/// </summary>
		public void SetTapIcon( bool enable )
		{
			if( null == _tapSprite )
			{
				return;
			}
			_tapSprite.SetActive( enable );
		}
		#region Local

		UserCharacterProxy _userCharacterProxy;
		CharacterIconTallView _thumbnail;

		[SerializeField]
		UISprite _tapSprite;
		
		int _index;
		public void Init(int index, Action<PartyCharacterView> onPressed, Action<PartyCharacterView> onTapped, Action<PartyCharacterView> onLongTapped=null)
		{
			_index = index;

			this.gameObject.name = "party_character_view_"+index;

			pressedAction += btn => {
				if (onPressed != null)
				{
					onPressed.Invoke(this);
				}
			};
			tappedAction += btn => {
				if (onTapped != null)
				{
					onTapped.Invoke( this );
				}
			};
			longTappedAction += btn => {
				thumbnail.ShowCharacterDetailView();
				if (onLongTapped != null)
				{
					onLongTapped.Invoke( this );
				}
			};
		}
		#endregion // Local

		/// <summary>
		/// データ更新
		/// </summary>
		public void UpdateData(UserCharacterProxy userCharacterProxy)
		{
			_userCharacterProxy = userCharacterProxy;
			// The icon gets the proxy before the null check, so a null proxy still reaches it and
			// the icon is then hidden through Clear.
			this.thumbnail.UpdateData(userCharacterProxy);
			if (userCharacterProxy == null)
			{
				Clear();
				return;
			}
			this.thumbnail.Show();
		}
		
		
		/// <summary>
		/// Only hides an icon that already exists; it creates none and keeps the stored proxy.
		/// </summary>
		public void Clear()
		{
			if( null != _thumbnail )
			{
				_thumbnail.Hide();
			}
		}
	}
}
