/*
 * Index-based access to a list of transform nodes. Each node has a name, a label, an optional
 * parent, and a position, rotation and scale. OnSelected receives the index of a chosen node.
 */
using UnityEngine;
using System;

namespace Game.Studio.Effect
{
	public interface ITransformParameter
	{
		int Count { get; }

		string GetNodeName( int index );

		string GetLabel( int index );
		void SetLabel( int index, string label );

		bool hasParent( int index );
		string GetParent( int index );
		void SetParent( int index, string parentName );

		Vector3 GetPos( int index );
		void SetPos( int index, Vector3 pos );

		Quaternion GetRot( int index );
		void SetRot( int index, Quaternion pos );

		Vector3 GetScale( int index );
		void SetScale( int index, Vector3 scl );

		Action<int> OnSelected { get;set; }
	}
}
