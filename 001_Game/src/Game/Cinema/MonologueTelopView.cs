/*
 * Shows a multi-line monologue caption whose lines fade in one after another on a schedule, then
 * fades them all out. Show parses the input into timed lines and queues ShowTask on the caller's
 * TaskExecutor. ShowTask advances a shared clock each frame, fades in every line whose start time
 * has passed, and rebuilds the label text with per-line colour tags until all lines are opaque.
 * Close queues HideTask, which stops the show task, fades every line out together and destroys the
 * object; Kill destroys it at once. Show must run before Skip, Close or Kill, because they use the
 * lines and executor it stores.
 */
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Engine.Common;
using System.Collections;
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace Game.Cinema
{
	/// <summary>
	/// モノローグ | 文字テロップ
	/// </summary>
	public class MonologueTelopView : InteractionView
	{
		[UnityEngine.SerializeField]
		UILabel _label;

		[UnityEngine.SerializeField]
		UISprite _bg;

		/// <summary>
		/// ウェイトリスト
		/// </summary>
		List<float> _waitList;

		/// <summary>
		/// ライン
		/// </summary>
		List<MonologueTelopLine> _lines;

		/// <summary>
		/// スピード
		/// </summary>
		float _speed = 1.0f;

		/// <summary>
		/// スピード
		/// </summary>
		public float speed { set { _speed = value; } }

		/// <summary>
		/// タスクエグゼキュータ
		/// </summary>
		TaskExecutor _te;

		/// <summary>
		/// 時間
		/// </summary>
		float _time;

		/// <summary>
		/// 表示タスク
		/// </summary>
		ITask _showTask;
		
		/// <summary>
		/// 非表示タスク
		/// </summary>
		ITask _hideTask;

		/// <summary>
		/// 表示完了イベント
		/// </summary>
		public event Action<MonologueTelopView> onShowComplete;

		/// <summary>
		/// 非表示完了イベント
		/// </summary>
		public event Action<MonologueTelopView> onHideComplete;

		/// <summary>
		/// フェードの時間
		/// </summary>
		float _fadeDuration;

		/// <summary>
		/// バックグラウンド表示の有無
		/// </summary>
		bool _showBackground;

		/// <summary>
		/// 生成
		/// </summary>
		public static MonologueTelopView Create()
		{
			// Loads the prefab from Resources on each call and returns a new instance, which still
			// needs Show to receive its text.
			MonologueTelopView prefab = Resources.Load<MonologueTelopView>("Cinema/MonologueTelop");
			MonologueTelopView view = Instantiate(prefab);
			return view;
		}

		/// <summary>
		/// 表示の開始
		/// </summary>
		/// <param name="te">TaskExecutor</param>
		/// <param name="input">テキスト【\nは改行】【+後に数字はウェイト】</param>
		/// <param name="height_pos">高さ</param>
		/// <param name="align">行詰め 左(-1) 中央(0) 右(1)</param>
		/// <param name="fade_duration">フェードの時間</param>
		/// <param name="default_nextline_duration">次の行を表示するまでの時間</param>
		/// <param name="background">バックグラウンド表示の有無</param>
		public void Show( TaskExecutor te, string input, float height_pos, int align, float fade_duration, float default_nextline_duration, bool background = false )
		{
			// The executor and line list are kept for ShowTask, Skip, Close, Kill and OnDestroy;
			// calling Show again replaces the line list.
			_te = te;
			_lines = new List<MonologueTelopLine>();

			// 行詰め指定
			if ( align < 0 )
			{
				// Any negative align means left and any positive align means right, so -5 and 3
				// behave like -1 and 1.
				_label.alignment = NGUIText.Alignment.Left;
			}
			else if ( 0 < align )
			{
				_label.alignment = NGUIText.Alignment.Right;
			}
			else
			{
				_label.alignment = NGUIText.Alignment.Center;
			}

			// 高さ指定
			_label.transform.localPosition += Vector3.up * height_pos;

			// フェードの時間指定
			_fadeDuration = fade_duration;

			// The background flag is read later, when ShowTask and HideTask run.
			_showBackground = background;

			// Running sum of the waits so far; each line's start time is the total before its own
			// wait is added. With a default of 1, "A+\nB+2.5\nC" gives start times 0, 1 and 3.5.
			float total_wait = 0;

			string[] split = input.Split( '\n' );
			for ( int i = 0; i < split.Length; ++i )
			{
				string main_text = string.Empty;
				float wait = 0;

				// Only the first '+' separates text from wait, so in "a+b+1" the text is "a" and
				// the wait "b+1" fails to parse, which falls back to the default.
				int p = split[ i ].IndexOf( '+' );
				if ( p < 0 )
				{
					// 末尾が指定されていなければ行自体にウェイトを記載しない
					main_text = split[ i ];
					// With no wait, the next line starts at the same time as this one and fades in
					// alongside it.
					wait = 0;
				}
				else if ( p == ( split[ i ].Length - 1 ) )
				{
					// 末尾にウェイトの記載があるならそれを使用する
					main_text = split[ i ].Substring( 0, p );
					wait = default_nextline_duration;
				}
				else
				{
					// 文字より後ろなら行の表示間隔に記載された秒数を使用する
					main_text = split[ i ].Substring( 0, p );
					string after_plus = split[ i ].Substring( p + 1 );
					
					// 取りうる可能性の最大数を初期値にしておく
					float after_plus_wait = default_nextline_duration;
					// The invariant culture makes "1.5" parse the same on every device locale; a
					// failed parse falls back to default_nextline_duration.
					if ( float.TryParse( after_plus, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out after_plus_wait ) )
					{
						wait = after_plus_wait;
					}
					else
					{
						wait = default_nextline_duration;
					}
				}

				// 合計時間積み上げ
				_lines.Add( new MonologueTelopLine( main_text, fade_duration, total_wait ) );

				total_wait += wait;
			}

			// Runs as a coroutine task, so it advances only while the caller's executor is being
			// executed.
			_showTask = new CoroutineTask( ShowTask() );
			_te.AddTask( _showTask );
		}

		/// <summary>
		/// 表示
		/// </summary>
		IEnumerator ShowTask()
		{
			bool comp = false;

			// バックグラウンドの表示有無
			if ( _showBackground )
			{
				// The background sits half a line spacing above the label.
				_bg.transform.localPosition = _label.transform.localPosition + Vector3.up * _label.spacingY / 2;

				// 空の行数分増やす
				DOTween.To( (pNewValue) =>
				{
					_bg.alpha = pNewValue / 2; 
					// The tween runs from 0 to 1 over the fade time, so alpha ends at 0.5 and
					// height at lines × (fontSize + spacingY) + 100. For example, 3 lines with
					// size 30 and spacing 10 give 220.
					_bg.height = (int)Mathf.Lerp( 0, _lines.Count * (_label.fontSize + _label.spacingY) + 100, pNewValue );
				}, 0, 1, _fadeDuration );
			}
			else
			{
				_bg.SetActive(false);
			}

			// 全文章の表示が完了するまで処理を繰り替えす
			while(comp == false)
			{
				// _speed scales both the fades and the start schedule, so a speed of 2 halves
				// every wait and every fade time.
				float delta_time = Time.smoothDeltaTime * _speed;
				_time += delta_time;
				string str = string.Empty;
				// Any line still fading in, or not yet started, clears this below. A line that has
				// not started but already has alpha 1, as after Skip, counts as done.
				comp = true;
				
				// 前テキストのアルファ
				float line_alpha = -1.0f;

				for ( int i = 0; i < _lines.Count; ++i )
				{
					if ( _lines[ i ].start < _time )
					{
						// 表示中
						comp &= _lines[ i ].Show( delta_time );
					}
					else if ( _lines[ i ].alpha < 1.0f )
					{
						// まだ表示が始まっていないものがあるため完了とはしない
						comp = false;
					}

					// 前行が同じアルファの場合は改行を一つ追加する
					if ( Mathf.Approximately( line_alpha, _lines[ i ].alpha ) )
					{
						// A line whose alpha matches the previous line gets no colour tag and
						// follows the earlier tag. The first line always gets a tag because the
						// starting value of -1 never matches.
						str += _lines[ i ].src + "\n";
					}
					else
					{
						// ToLine turns alpha 0.5 into 127 and yields "[ffffff7F]text\n".
						str += _lines[ i ].ToLine();
					}

					line_alpha = _lines[ i ].alpha;
				}

				// LastLine:Add20161108:追加された末尾の改行のみを取り除く
				str = str.TrimEnd( '\n' );

				// The TrimEnd above removes every trailing newline, so empty lines at the end of
				// the input also disappear.
				_label.text = str;
				yield return null;
			}

			// Raised once, after every line has reached full opacity.
			if ( onShowComplete != null )
			{
				onShowComplete( this );
			}

			yield break;
		}

		/// <summary>
		/// スキップ
		/// </summary>
		public void Skip()
		{
			// Setting every alpha to 1 makes ShowTask finish on its next frame.
			foreach ( MonologueTelopLine line in _lines )
			{
				line.alpha = 1.0f;
			}
		}

		void OnDestroy()
		{
			// Nothing was queued if Show never ran. Otherwise both tasks are removed, so the
			// executor does not keep stepping the coroutines of a destroyed view.
			if ( _te == null )
			{
				return;
			}
			_te.RemoveTask( _showTask );
			_te.RemoveTask( _hideTask );
		}

		/// <summary>
		/// 閉じる
		/// </summary>
		public void Close()
		{
			// Uses the executor stored by Show, so Show must be called first.
			_hideTask = new CoroutineTask( HideTask() );
			_te.AddTask( _hideTask );
		}

		/// <summary>
		/// 破棄
		/// </summary>
		public void Kill()
		{
			// Destroys the view immediately, with no fade-out and without raising onHideComplete.
			_te.RemoveTask( _showTask );
			_te.RemoveTask( _hideTask );
			Destroy( gameObject );
		}

		/// <summary>
		/// 表示消去
		/// </summary>
		IEnumerator HideTask()
		{
			// The input collider is turned off first. The show task is removed so it stops fading
			// lines in while they fade out.
			boxCollider.enabled = false;
			_te.RemoveTask( _showTask );
			
			// バックグラウンドの表示有無
			if ( _showBackground )
			{
				// 空の行数分減らす
				DOTween.To( (pNewValue) =>
				{
					_bg.alpha = pNewValue / 2; 
					_bg.height = (int)Mathf.Lerp( 0, _lines.Count * ( _label.fontSize + _label.spacingY ) + 100, pNewValue );
				}, 1, 0, _fadeDuration );
			}

			// 全文章の表示が完了するまで処理を繰り替えす
			bool comp = false;
			while(comp == false)
			{
				float delta_time = Time.smoothDeltaTime * _speed;
				string str = string.Empty;
				comp = true;
				
				// 前テキストのアルファ
				float line_alpha = -1.0f;

				for ( int i = 0; i < _lines.Count; ++i )
				{
					// Every line fades out at once from its current alpha, regardless of its start
					// time. The loop ends when all lines reach 0.
					comp &= _lines[ i ].Hide( delta_time );

					// 前行が同じアルファの場合は改行を一つ追加する
					if ( Mathf.Approximately( line_alpha, _lines[ i ].alpha ) )
					{
						str += _lines[ i ].src + "\n";
					}
					else
					{
						str += _lines[ i ].ToLine();
					}

					line_alpha = _lines[ i ].alpha;
				}

				// LastLine:Add20161108:追加された末尾の改行のみを取り除く
				str = str.TrimEnd( '\n' );
				
				_label.text = str;
				yield return null;
			}

			if ( onHideComplete != null )
			{
				onHideComplete( this );
			}

			// Destroying the object triggers OnDestroy, which removes both tasks from the
			// executor.
			Destroy( gameObject );
			yield break;
		}

		/// <summary>
		/// モノローグテロップラインクラス
		/// </summary>
		class MonologueTelopLine
		{
			/// <summary>
			/// もとの文字列
			/// </summary>
			public string src;
			
			/// <summary>
			/// フェードの秒数
			/// </summary>
			public float fadeDuration;
			
			/// <summary>
			/// 始点
			/// </summary>
			public float start;
			
			/// <summary>
			/// アルファ
			/// </summary>
			public float alpha;
			
			/// <summary>
			/// コンストラクタ
			/// </summary>
			public MonologueTelopLine( string src, float fadeDuration, float start )
			{
				this.src = src;
				this.fadeDuration = fadeDuration;
				this.start = start;
				this.alpha = 0.0f;
			}
			
			/// <summary>
			/// 表示
			/// </summary>
			public bool Show( float delta_time )
			{
				// フェードの処理
				this.alpha += delta_time / this.fadeDuration;
				// Each call adds delta divided by fadeDuration. With a 0.5 s fade and 0.016 s
				// frames, alpha rises by 0.032 per frame and reaches 1 after about 16 frames. The
				// clamp keeps ToLine at FF at most.
				if ( 1.0f <= this.alpha ){
					// 表示完了
					this.alpha = 1.0f;
					return true;
				}
				
				return false;
			}
			
			/// <summary>
			/// 非表示
			/// </summary>
			public bool Hide( float delta_time )
			{
				// フェードの処理
				this.alpha -= delta_time / this.fadeDuration;
				// Mirrors Show: alpha is clamped at 0, and the method returns true once the line
				// is fully hidden.
				if ( this.alpha <= 0.0f)
				{
					// 表示完了
					this.alpha = 0.0f;
					return true;
				}
				
				return false;
			}
			
			/// <summary>
			/// 行情報に変換
			/// </summary>
			public string ToLine()
			{
				// Alpha from 0 to 1 becomes a two-digit hex byte by truncation (1 gives FF, 0
				// gives 00). It is appended to white to form an NGUI RRGGBBAA colour tag.
				string alpha = string.Format( "{0:X2}", ( int )( 255f * this.alpha ) );
				return "[ffffff" + alpha + "]" + this.src + "\n";
			}
		}
	}

}
