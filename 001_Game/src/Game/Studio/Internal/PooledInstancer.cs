/*
 * Keeps pools of built entities keyed by content id. ContentsPool maps each id to a
 * ContentInstanceList, whose ContentInstanceProperty entries pair an entity with a reserved flag
 * and a protect depth. Get hands out the first unreserved entry or asks the IContentBuilder to
 * build a new one, and Release returns entries for reuse. Dispose destroys entries that are
 * neither reserved nor protected and drops ids left with no entries. PushProtect and PopProtect
 * nest protection so that protected entries survive Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

namespace Game.Studio.Internal
{
	public class ContentInstanceList
	{
		string _id;
		List< ContentInstanceProperty > _list;
		IContentBuilder _builder;

		public ContentInstanceList( string _id, IContentBuilder builder )
		{
			this._id = _id;
			_builder = builder;
			_list = new List<ContentInstanceProperty>();
		}

		/// <summary>
		/// Returns an unreserved entity and reserves it, or null when all are in use; unlike Get,
		/// it never builds.
		/// </summary>
		public IEntity Fetch()
		{
			foreach( ContentInstanceProperty cip in _list )
			{
				if( !cip.reserved )
				{
					return cip.Get();
				}
			}

			return null;
		}

		public bool Reservable()
		{
			foreach( ContentInstanceProperty cip in _list )
			{
				if( !cip.reserved )
				{
					return true;
				}
			}

			return false;
		}
		
		public bool extinct { get { return _list.Count == 0; } }//再利用が 0 数になったかどうか
		
		public void Get< ENTITY >( Action< ENTITY > on_fetch ) where ENTITY : IEntity
		{
			foreach( ContentInstanceProperty cip in _list )
			{
				if( !cip.reserved )
				{
					if( null != on_fetch ) 
					on_fetch( ( ENTITY )cip.Get() );
					return;
				}
			}

			// A newly built entity is added already reserved, so it goes only to this caller until
			// released.
			_builder.Build( _id, (entity) => {
				_list.Add( new ContentInstanceProperty( true, entity ) );
				
				if( null != on_fetch ) 
				on_fetch( (ENTITY)entity );
			});
		}
		

		public void ReleaseAll()
		{
			foreach( ContentInstanceProperty cip in _list )
			{
				cip.Release();
			}
		}
		
		public bool Release( IEntity entity )
		{
			foreach( ContentInstanceProperty cip in _list )
			{
				if( cip.Equal( entity ) )
				{
					cip.Release();
					return true;
				}
			}
			
			return false;
		}

		public void PushProtect()
		{
			foreach( ContentInstanceProperty cip in _list )
			{
				cip.PushProtect();
			}
		}
		public void PopProtect( int depth = 1 )
		{
			foreach( ContentInstanceProperty cip in _list )
			{
				cip.PopProtect( depth );
			}
		}

		public void Dispose()
		{
			int index = 0;
			while( index < _list.Count )
			{
				// Removed entries do not advance the index, since RemoveAt shifts the next entry
				// into this slot.
				if( _list[ index ].reserved || _list[ index ].Protected() )
				{
					// ボスなど、保護されているものは扱わない
					++index;
					continue;
				}
				// Unload is called once per destroyed entry, with the same id each time.
				_builder.Unload( _id );
				_list[ index ].Dispose();
				_list.RemoveAt( index );
			}
		}
		
		public override string ToString()
		{
			int num = 0;
			int protectNum = 0;
			for( int i = 0; i < _list.Count; ++i )
			{
				if( _list[ i ].reserved )
				{
					++num;
				}
				if( _list[ i ].Protected() )
				{
					++protectNum;
				}
			}
			// Produces lines such as "id : 2(1)/3": reserved count, protected count in brackets,
			// then total.
			return _id + " : " + num + "(" + protectNum + ")/" +  _list.Count;
		}
	}



	public class ContentInstanceProperty
	{
		bool _reserved;
		public bool reserved{ get{ return _reserved; } }
		
		IEntity _entity;

		public ContentInstanceProperty( bool _reserved, IEntity _entity )
		{
			this._reserved = _reserved;
			this._entity = _entity;
		}

		int _protectDepth;// 0以下なら解除

		public void PushProtect()
		{
			++_protectDepth;
		}

		public void PopProtect( int depth )
		{
			// A negative depth clears all protection. Otherwise the depth drops by the given
			// amount but not below zero, so popping 3 from 2 gives 0.
			if( depth < 0 )
			{
				_protectDepth = 0;
				return;
			}

			_protectDepth = Mathf.Max( 0, _protectDepth - depth );
		}

		public bool Protected()
		{
			return  0 < _protectDepth ? true : false;
		}

		
		public IEntity Get()
		{
			_reserved = true;
			return _entity;
		}
		
		public void Release()
		{
			if( null != _entity )
			{
				_entity.OnRelease();
			}
			_reserved = false;
		}
		
		public void Dispose()
		{
			if( null != _entity )
			{
				_entity.Destroy();
			}
			// Marking a disposed entry reserved keeps Fetch and Get from handing out its destroyed
			// entity.
			_reserved = true;
		}

		public bool Equal( IEntity entity )
		{
			if( entity == _entity )
			{
				return true;
			}
			
			return false;
		}
	}

	
	public class ContentsPool
	{
		Dictionary< string, ContentInstanceList > _pool;

		public ContentsPool()
		{
			_pool = new Dictionary<string, ContentInstanceList>();
		}

		public IEntity Fetch( string id, IContentBuilder builder )
		{
			// An unknown id gets an empty list, so the first Fetch for it returns null; Dispose
			// later drops that empty list.
			if( !_pool.ContainsKey( id ) )
			{
				_pool.Add( id, new ContentInstanceList( id, builder ) );
			}
			return _pool[ id ].Fetch();
		}

		public bool Reservable( string id )
		{
			if( !_pool.ContainsKey( id ) )
			{
				return false;
			}
			return _pool[ id ].Reservable();
		}
		
		public void Get< ENTITY >( string id, IContentBuilder builder, Action< ENTITY > on_fetch ) where ENTITY : IEntity
		{
			if( !_pool.ContainsKey( id ) )
			{
				_pool.Add( id, new ContentInstanceList( id, builder ) );
			}
			_pool[ id ].Get< ENTITY >( on_fetch );
		}
		
		// 解除する
		public void ReleaseAll()
		{
			foreach( ContentInstanceList cil in _pool.Values )
			{
				cil.ReleaseAll();
			}
		}
		
		public void Release( IEntity entity )
		{
			foreach( ContentInstanceList cil in _pool.Values )
			{
				// Stops at the first list holding the entity; entities are matched by reference.
				if( cil.Release( entity ) )
				{
					return;
				}
			}
		}
		

		public void PushProtect()
		{
			// Only entries that exist now are protected; entries built later start unprotected.
			foreach( ContentInstanceList cil in _pool.Values )
			{
				cil.PushProtect();
			}
		}
		public void PopProtect( int depth )
		{
			foreach( ContentInstanceList cil in _pool.Values )
			{
				cil.PopProtect( depth );
			}
		}

		// 破棄する
		public void Dispose()
		{
			// Ids are collected first because removing keys while enumerating the dictionary would
			// throw.
			List< string > disposeIds = new List<string>();
			foreach( string id in _pool.Keys )
			{
				_pool[ id ].Dispose();

				if( _pool[ id ].extinct )
				{
					disposeIds.Add( id );
				}
			}
			
			for( int i = 0; i < disposeIds.Count; ++i )
			{
				_pool.Remove( disposeIds[ i ] );
			}

		}
		
		public override string ToString()
		{
			
			string[] enums = new string[ _pool.Count ];
			
			int index = 0;
			foreach( string id in _pool.Keys )
			{
				enums[ index ] = _pool[ id ].ToString();
				++index;
			}

			return string.Join( "\n", enums );
		}
	}
}
