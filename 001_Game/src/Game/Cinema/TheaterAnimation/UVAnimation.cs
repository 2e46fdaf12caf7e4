using UnityEngine;
using System.Collections.Generic;

namespace Game.Cinema.TheaterAnimation
{
	/// <summary>
	/// Plays a sprite sheet of uvTileX × uvTileY cells, each held for the number of frames in
	/// uvFrames.
	/// </summary>
	[ExecuteInEditMode]
	public class UVAnimation : MonoBehaviour
	{
		/// <summary>
		/// 各コマのフレーム数
		/// </summary>
		public List<int> uvFrames;
		
		/// <summary>
		/// イテレータ
		/// </summary>
		private int _itr;
		
		/// <summary>
		/// フレーム
		/// </summary>
		private float _frame;
		
		/// <summary>
		/// インデックス
		/// </summary>
		private int index;
		
		/// <summary>
		/// サイズ
		/// </summary>
		private Vector2 size;
		
		/// <summary>
		/// オフセット
		/// </summary>
		private Vector2 offset;
		
		/// <summary>
		/// 画像
		/// </summary>
	    private Renderer _renderer;
		
		/// <summary>
		/// Y座標
		/// </summary>
		public int uvTileY = 4;
		
		/// <summary>
		/// X座標
		/// </summary>
		public int uvTileX = 4;
		
		/// <summary>
		/// フレームレート
		/// </summary>
		public int fps = 30;
		
	    void Awake()
		{
			_renderer = GetComponent<Renderer>();

			if (uvFrames.Count != uvTileX * uvTileY)
			{
			}
		}
	
		void Update ()
		{
			// Converts elapsed seconds into animation frames at the given fps.
			_frame += Time.smoothDeltaTime * fps;
			// Moves forward at most one cell per Update and loops back to the first cell.
			if ( uvFrames[ _itr ] < _frame ) 
			{
				_frame -= uvFrames[ _itr ];
				_itr++;
				if ( uvFrames.Count <= _itr ) 
				{
					_itr = 0;
				}
			}
	   		
			// With the default 4×4 grid each cell is 0.25 of the texture.
			size = new Vector2 (1.0f / uvTileX, 1.0f / uvTileY);
			
			int index = _itr % uvTileX ;
			int index2 = _itr / uvTileX ;
			
			// Cells run left to right from the top row. For example, _itr 6 on 4 columns is column
			// 2, row 1, giving offset (0.5, 0.5).
			offset = new Vector2 (index * size.x, 1.0f - size.y-index2 * size.y);
			
			_renderer.material.SetTextureOffset ("_MainTex", offset);
	        _renderer.material.SetTextureScale ("_MainTex", size);
		}
	}
}
