/*
 * Builds one editable GameObject per ITransformParameter entry under a bound transform, then
 * copies the edited transforms back into the parameter. The constructor creates the nodes, Execute
 * writes them back and Destroy removes them. Execute relies on each node's list position matching
 * its parameter index.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Engine.Platforms.Unity;
using Engine.Common;

namespace Game.Studio.Effect
{
	public class TransformParameterEditor
	{
		Transform _bindTransform;
		ITransformParameter _param;

		List< GameObject > _nodes;

		/// <summary>
		/// 生成と同時にパラメータからゲームオブジェクトを生成し、編集対象とする
		/// </summary>
		/// <param name="bindTransform">Bind transform.</param>
		/// <param name="param">Parameter.</param>
		public TransformParameterEditor( Transform bindTransform, ITransformParameter param )
		{
			_bindTransform = bindTransform;
			_param = param;

			_nodes = new List<GameObject>();

			for( int i = 0; i < _param.Count; ++i )
			{
				GameObject node = new GameObject();
				node.name = _param.GetNodeName( i );

				// Without a bind transform the node stays at scene root, and Execute never writes
				// its parent back.
				if( _bindTransform != null ){
					Transform parent = _bindTransform.FindChildRecursive( _param.GetParent( i ) );
					if( parent == null )
					{
						parent = _bindTransform.transform;
					}
					node.transform.parent = parent;
				}

				// Local values are set after parenting, so they are read relative to the chosen
				// parent.
				node.transform.localPosition = _param.GetPos( i );
				node.transform.localRotation = _param.GetRot( i );
				node.transform.localScale = _param.GetScale( i );

				_nodes.Add( node );
			}
		}

		public List< GameObject > nodes { get{ return _nodes; } }

		/// <summary>
		/// エディターで編集されたオブジェクトからパラメーター内容を更新する
		/// </summary>
		public void Execute()
		{
			int count = 0;
			foreach( GameObject node in _nodes )
			{
				if( _bindTransform != null && node.transform.parent != null ){
					// A node sitting directly under the bind transform is stored with a null
					// parent name, matching the constructor's fallback.
					_param.SetParent( count, node.transform.parent == _bindTransform ? null : node.transform.parent.name );
				}

				_param.SetPos( count, node.transform.localPosition );
				_param.SetRot( count, node.transform.localRotation );
				_param.SetScale( count, node.transform.localScale );

				++count;
			}
		}

		/// <summary>
		/// The editor object.
		/// パラメーターから作った編集用オブジェクトを破棄する
		/// </summary>
		public void Destroy()
		{
			foreach( GameObject node in _nodes )
			{
				UnityEngine.Object.Destroy( node );
			}
		}
	}
	
}
