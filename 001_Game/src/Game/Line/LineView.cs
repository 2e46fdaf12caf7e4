/*
 * Runs a dialogue script on screen. Show splits the text into sentences through SentenceFactory.
 * An opening Transit then fades in the backdrop, slides in the header and footer, and runs each
 * command's Prepare in turn before the first line appears. Each NextLine either adds a
 * LineItemView at the bottom while pushing earlier rows up, or executes a command and flags the
 * next sentence to follow at once. Lines advance on tap, on a long-press repeat, on the auto timer
 * or through the skip flag. Only a tap after the last sentence starts the closing Transit, which
 * runs Cleanup and then the completion delegate.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Game.Line.Internal;
using UnityEngine;

namespace Game.Line {
	
	public class LineView : InteractionView {

		[SerializeField] float					_addScrollDuration = 0.25f;									//!< スクロール追加時間

		List<LineItemView>						_instanceList;												//!< 生成インスタンスリスト
		List<LineSentence>						_sentenceList;												//!< センテンスリスト
		/// <summary>
		/// Index of the next sentence NextLine will handle. It equals the list count once the
		/// script is exhausted.
		/// </summary>
		int										_currentPtr = 0;											//!< 処理中リスト位置
		[SerializeField] Transform				_headerContainer = null;									//!< ヘッダーコンテナへの参照
		[SerializeField] Transform				_footerContainer = null;									//!< フッターコンテナへの参照
		[SerializeField] InteractionView		_NextIcon = null;											//!< NEXTアイコンへの参照
		[SerializeField] InteractionView		_AutoButton = null;											//!< オート設定ボタンへの参照
		[SerializeField] InteractionView		_SkipButton = null;											//!< スキップボタンへの参照
		[SerializeField] InteractionView		_LogHideButton = null;
		[SerializeField] Transform				_container = null;											//!< コンテナへの参照
		[SerializeField] UISprite				_bgSprite = null;											//!< 背景スプライトへの参照
		[SerializeField] AnnoyingScrollView		_scroll = null;												//!< スクロールビューへの参照
		Action									_onComplete;												//!< 終了時デリゲート
		float									_autoCount = 0f;											//!< オートカウント
		bool									_auto = false;												//!< オートモードが動いているかどうかのフラグ

		/// <summary>
		/// Set by commands and by lines marked skip. Update consumes it only while _progressEnable
		/// is true, so a skip line advances once its slide-in has finished.
		/// </summary>
		bool									_skipThisLine = false;
		[SerializeField] float					_autoInterval = 1f;											//!< オートモードでの会話間隔
		int										_recentHeight;												//!< 最終高さ
		bool									_show = true;												//!< 表示フラグ
		/// <summary>
		/// Cleared while a new row slides in. It gates taps and the skip flag, but the hold and
		/// auto paths in Update call NextLine regardless.
		/// </summary>
		bool									_progressEnable = true;										//!< 処理可能状態
		/// <summary>
		/// How far the previous row's total height exceeds its balloon height. It is subtracted
		/// when the next line continues the same speaker.
		/// </summary>
		int										_rollUpMargin = 0;

		/// <summary>
		/// Previous spoken line. It starts with null fields, so the first real speaker gets a
		/// portrait.
		/// </summary>
		Internal.SerifSentence 					_recent = new Internal.SerifSentence();

		[SerializeField] float					_holdInterval = 0.25f;										//!< 長押し進行間隔
		float									_holdCount = 0f;											//!< 長押しカウント
		bool									_holding = false;											//!< 長押し中フラグ

		public bool			auto {
			get {
				return _auto;
			}
			set {
				_auto = value;
				// String.Replace swaps every occurrence, so "auto_off" becomes "auto_on". A name
				// already in the target state stays unchanged.
				if( auto ) {
					_AutoButton.GetComponent<UISprite>().spriteName = _AutoButton.GetComponent<UISprite>().spriteName.Replace( "_off", "_on" );
				} else {
					_AutoButton.GetComponent<UISprite>().spriteName = _AutoButton.GetComponent<UISprite>().spriteName.Replace( "_on", "_off" );
				}
			}
		}


		void Awake() {

			// なぜかAwakeでないと動かない。
			_NextIcon.tappedAction += _NextIcon_TappedAction;
			_AutoButton.tappedAction += _AutoButton_TappedAction;
			_SkipButton.tappedAction += _SkipButton_TappedAction;
			_LogHideButton.tappedAction += _LogHideButton_TappedAction;
		}
		

		void Update() {

			if( _progressEnable ) {

				// スキップ
				if( _skipThisLine ) {
					// Cleared before NextLine is called, because a command inside NextLine may set
					// it again to chain the following sentence on the next frame.
					_skipThisLine = false;
					NextLine();
				}
			}

			if( _holding ) {
				_holdCount += Time.deltaTime;
				// Repeats every _holdInterval while the press is held. Subtracting keeps the
				// remainder: with an interval of 0.25, a count of 0.3 advances once and leaves
				// 0.05.
				if( _holdInterval < _holdCount ) {
					_holdCount -= _holdInterval;
					NextLine();
				}
			} else {

				if( _auto ) {
					_autoCount += Time.deltaTime;
					// NextLine resets _autoCount, except once the script is exhausted, so auto
					// mode never ends the dialogue; a tap is needed for that.
					if( _autoInterval < _autoCount ) {
						NextLine();
					}
				}
			}
		}

		#region Interactions

		void _NextIcon_TappedAction( Engine.Platforms.Unity.NGUI.InteractionView obj ) {
			// A tap while scrolled up only returns to the newest row; the next tap advances the
			// script.
			if( _scroll.onBottom ) {

				OnTapped();
			} else {

				_scroll.ToBottom();
			}
		}

		void _AutoButton_TappedAction( Engine.Platforms.Unity.NGUI.InteractionView obj ) {
			auto = !_auto;
		}

		void _SkipButton_TappedAction( Engine.Platforms.Unity.NGUI.InteractionView obj ) {

			// Invokes the completion delegate directly, without the closing Transit, so no Cleanup
			// runs on this path.
			if( null != _onComplete )
				_onComplete();
		}

		void _LogHideButton_TappedAction(InteractionView obj) {
			// Hiding the log also stops auto mode. While the log is hidden, NextLine returns early
			// because the container is inactive.
			auto = false;
			_show = !_show;

			_headerContainer.gameObject.SetActive( _show );
			_container.gameObject.SetActive( _show );
			_bgSprite.gameObject.SetActive( _show );
			// Only active footer widgets are visited. The hide button stays enabled and just swaps
			// its sprite between _on and _off, which requires it to be a UISprite.
			foreach( var widget in _footerContainer.GetComponentsInChildren<UIWidget>( false ) ) {

				if( widget.gameObject == _LogHideButton.gameObject ) {
					if( _show ) {
						((UISprite)widget).spriteName = ((UISprite)widget).spriteName.Replace( "_on", "_off" );
					} else {
						((UISprite)widget).spriteName = ((UISprite)widget).spriteName.Replace( "_off", "_on" );
					}
				} else {
					widget.enabled = _show;
				}
			}
		}

		#endregion

		public void			Show( string input, Action on_complete ) {

			// Empty input completes at once, without building any view state.
			if( string.IsNullOrEmpty( input ) ) {
				on_complete();
				return;
			}

			_onComplete		= on_complete;
			_instanceList	= new List<LineItemView>();
			_sentenceList	= new List<LineSentence>();
			_currentPtr		= 0;

			// 改行コード削除
			input = input.Replace( "\r", string.Empty );

			// 行で分割
			var split = input.Split( new char[] { '\n' }, System.StringSplitOptions.RemoveEmptyEntries );
			// RemoveEmptyEntries drops blank lines, but whitespace-only lines still reach the
			// factory. There they become SerifSentences that log a parse error.
			for( int i = 0; i < split.Length; i++ ) {

				// 空欄は無視
				if( string.IsNullOrEmpty( split[i] ) )
					continue;

				// 分割した行をセリフと命令に分類する。					
				_sentenceList.Add( Internal.SentenceFactory.Create( split[i] ) );
			}

			// 初期化
			_bgSprite.alpha = 0f;

			// These match the start values of the opening Transit, so the header and footer begin
			// 150 units out from their rest positions.
			_headerContainer.LocalPositionY( 150 );
			_footerContainer.LocalPositionY( -150 );

			// トランジットインで、最初のセリフを実行。
			StartCoroutine( Transit( true, delegate() {
				NextLine();
			} ) );
		}

		IEnumerator			Transit( bool show, Action on_complete ) {

			// 幕表示
			var complete = false;
			// All three tweens last 0.5 s and start together, so awaiting only the last one's
			// OnComplete covers all of them.
			DOTween.To(
				pNewValue => { _bgSprite.alpha = pNewValue; },
				! show ? 0.5f : 0f,
				! show ? 0f : 0.5f,
				0.5f
			).SetEase( Ease.Linear );

			// ウィンドウ表示
			DOTween.To(
				pNewValue => { _scroll.alpha = pNewValue; },
				! show ? 1f : 0f,
				! show ? 0f : 1f,
				0.5f
			).SetEase( Ease.Linear );

			// ヘッダーとフッター登場
			DOTween.To(
				pNewValue => {
					_headerContainer.LocalPositionY( pNewValue );
					_footerContainer.LocalPositionY( - pNewValue );
				},
				! show ? 0 : 150,
				! show ? 150 : 0,
				0.5f
			).SetEase( Ease.OutQuad )
			.OnComplete( () => complete = true );

			while( ! complete )
				yield return null;

			// Yielding each Prepare enumerator nests it in this coroutine. Cue sheets therefore
			// load one after another, and the first line waits for all of them.
			if( show ) {
				// ロードの必要なシーケンスを実行しておく。
				foreach( var sentence in _sentenceList ) {

					// コマンド系のときはロードを実行する。
					if( sentence is CommandSentence )
						yield return ( sentence as CommandSentence).Prepare();
				}
			} else {
				// 終了時にアンロードする。
				foreach( var sentence in _sentenceList ) {

					// コマンド系のときはアンロードを実行する。
					if( sentence is CommandSentence )
						( sentence as CommandSentence).Cleanup();
				}
			}

			// On open this runs after loading has finished; on close it runs after every Cleanup.
			on_complete();
		}

		// 次の行へ
		void		NextLine() {
			// Returns early while the log is hidden, so no path advances the script during that
			// time.
			if( ! _container.gameObject.activeSelf )
				return;

			// 行数チェック
			if( _sentenceList.Count <= _currentPtr )
				return;

			// スクロールを一番下にする。
			if( 0 < _instanceList.Count ) {
				// Snaps the view to the newest row before adding another, once at least one row
				// exists.
				_scroll.ToBottom();
			}

			// セリフか命令で振り分け
			if( _sentenceList[_currentPtr] is Internal.SerifSentence ) {

				// セリフ
				var sentence = _sentenceList[_currentPtr] as Internal.SerifSentence;

				// Blocks taps and skips until this row's slide-in completes.
				_progressEnable = false;

				_skipThisLine = sentence.isSkip;

				var item = LineItemView.Create();

				item.transform.ResetTo( _container );

				// A portrait is requested only when the actor changes. An empty model name makes
				// LineItemView leave it out.
				item.Show(
					// モデル（セリフの話者が変わる場合のみ指定。）
					_recent.actor != sentence.actor ? sentence.actor : string.Empty,
					// 名前
					sentence.name,
					// セリフ
					sentence.message,
					// 表情
					sentence.emo,
					// 右左指定
					sentence.side == Internal.Side.LEFT ? true : false
				);

				var item_height = (int)item.maxHeight;
				var move_height = item_height;

				// 最後のセリフが同じ人なら連続表示にする。
				if( _recent.actor == sentence.actor && _recent.side == sentence.side ) {
					// Same speaker on the same side: rows rise by the balloon height minus the
					// previous portrait overhang. Example: a previous row 230 tall with a 130
					// balloon gives a margin of 100, so a new 130 balloon moves rows up by 30.
					item_height = (int)item.messageHeight;
					move_height = item_height - _rollUpMargin;
				}
				
				// 既存のセリフボックスを少し上げる
				for( int i = 0; i < _instanceList.Count; i++ ) {

					_instanceList[i].transform.DOLocalMoveY( _instanceList[i].transform.localPosition.y + move_height, _addScrollDuration, true ).SetEase( Ease.OutQuad );
				}
				
				// インスタンスを、コンテナの一番下から表示する。
				_instanceList.Add( item );
				// A new row starts at -533 - 2h and rises to -533 + h. For h = 130 that is from
				// -793 to -403.
				item.transform.localPosition = new Vector3( 0f, - 533 - item_height * 2, 0f );
				item.transform.DOLocalMoveY( - 533 + item_height, _addScrollDuration, true ).SetEase( Ease.OutQuad ).OnComplete( () => {
					_progressEnable = true;
				} );
				
				_recent = sentence;
				_recentHeight = move_height;
				// Taken from this row so that the next continuation line can subtract it.
				_rollUpMargin = (int)( item.maxHeight - item.messageHeight );

			} else if( _sentenceList[_currentPtr] is Internal.CommandSentence ) {

				// 命令
				var sentence = _sentenceList[_currentPtr] as Internal.CommandSentence;

				sentence.Execute();

				// 再突入一回目でNextが送られることがあるみたいなので。
				_progressEnable = true;
				// Makes Update run the following sentence on the next frame, so consecutive
				// commands execute one per frame without a tap.
				_skipThisLine = true;
			}

			// 処理位置を進める。
			_currentPtr++;

			// Every advance restarts the auto wait from zero.
			_autoCount = 0f;

			if( _sentenceList.Count <= _currentPtr ) {

				// Stops the long-press repeat once nothing is left to show.
				_holding = false;
			}
		}

		#region Attach to InteractionView

		protected override void OnTapped() {

			if( ! _progressEnable )
				return;

			// Past the last sentence, a tap starts the closing Transit instead. _progressEnable
			// stays false, so later taps are ignored.
			if( _currentPtr < _sentenceList.Count ) {
				NextLine();
			} else {
				_progressEnable = false;
				StartCoroutine( Transit( false, () => {

					// 最終行
					if( null != _onComplete )
						_onComplete();
					// Cleared so that the delegate cannot run twice from this path.
					_onComplete = null;

				} ) );
			}
		}

		// 長押し開始の判定
		protected override void OnLongTapped() {
			_holding = true;
		}

		// 長押し開始がされていてかつ指を離した時
		protected override void OnReleased() {
			_holding = false;
		}

		protected override void OnBeginDrag( Vector2 delta ) {
			// Dragging the log cancels both hold-to-advance and auto mode.
			_holding = false;
			auto = false;
		}

		protected override void OnDragging( Vector2 delta ) {
			
		}
	
		protected override void OnEndDrag( Vector2 delta ) {
			
		}

		#endregion
	}
}
