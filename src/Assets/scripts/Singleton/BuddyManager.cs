/*
 * Keeps the friend list in one scene object that Awake de-duplicates and keeps across scene loads.
 * Entries arrive through addBuddy or addBuddyForGameCenter, which both check Me() before adding a
 * local-player entry. updateBuddy then changes entries, which are read back by index, by id or
 * through the isMe flag.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// BuddyManager.
/// 게임이 진행되는 내내 유지되는(DontDestroyOnLoad) 싱글톤 객체
/// </summary>
public class BuddyManager : SceneSingleton<BuddyManager>
{
	List<Buddy>			_listBuddy;
	
	public BuddyManager()
	{
		_listBuddy		= new List<Buddy>();
	}
	
	
	void Awake () 
	{
		// The found array includes this object, so more than one means a copy already exists and
		// this one's GameObject is destroyed.
		BuddyManager[] objs = FindObjectsOfType(typeof(BuddyManager)) as BuddyManager[];
		if (objs.Length > 1)
		{
			Destroy(this.gameObject);
			return;
		}

		this.gameObject.name = this.GetType().ToString();
		DontDestroyOnLoad(this);
	}

	public enum SortType { Type_Score, Type_Stage };
	public void sort (SortType type)
	{
		if( type == SortType.Type_Score )
		{
			_listBuddy.Sort(new IBuddySort.Sort_Buddy_Score());
		}
		else if( type == SortType.Type_Stage )
		{
			_listBuddy.Sort(new IBuddySort.Sort_Buddy_Stage());
		}
	}
	
	public void addBuddy(Buddy.BuddyType buddy_type, string id, string name, string photo_url, int total_star_count, int stage, bool isMe)
	{
		if( _listBuddy == null ) return;

		// facebook Me가 들어오면 일단 Me를 다 찾아보고 검색된 Me가 있으면 예전의 Me를 갱신한다.
		if( isMe == true )
		{
			Debug.Log("##### AddBuddy ::: ME!!!!!!!! #########");
			Buddy me = Me();
			// Overwrites the existing local entry instead of adding a second one, but it keeps
			// that entry's original buddy_type.
			if( me != null )
			{
				Debug.Log("##### AddBuddy ::: but already me is exist. replace facebook information. #########");
				
				me.id		   				= id;
				me.name		 				= name;
				me.photo_url				= photo_url;
				me.photo_texture = null;	// null로 설정한뒤 별도 이미지로딩 설정
				me.total_star_count			= total_star_count;
				me.stage					= stage;
				me.isMe						= isMe;
				
				return;
			}
		}
		
		Buddy item = new Buddy(buddy_type, id, name, photo_url, null, total_star_count, stage, isMe);
		if( item != null )
		{
			_listBuddy.Add(item);
		}
	}
	
	public void addBuddyForGameCenter(Buddy.BuddyType buddy_type, string id, string name, Texture2D photo_texture, int total_star_count, int stage, bool isMe)
	{
		if( _listBuddy == null ) return;
		
		if( isMe == true )
		{
			Debug.Log("##### addBuddyForGameCenter ::: ME !!!!!! #########");
			Buddy me = Me();
			// Unlike addBuddy, here an existing local entry wins and the new data is dropped.
			if( me != null )
			{
				Debug.Log("##### addBuddyForGameCenter ::: but already facebook me is exist. return!!!! #########");
				return;
			}
		}
		
		Buddy item = new Buddy(buddy_type, id, name, string.Empty, photo_texture, total_star_count, stage, isMe);
		if( item != null )
		{
			_listBuddy.Add(item);
		}
	}
	
	public void updateBuddy(string id, string name, Texture2D photo_texture, string photo_url, int total_star_count)
	{
		if( _listBuddy == null ) return;
		
		Buddy item = findBuddy(id);
		if( item != null )
		{
			// Only non-empty strings, a non-null texture and a positive star count overwrite, so
			// passing 0 stars keeps the stored count. An unknown id changes nothing.
			if( name.Length > 0 ) item.name					= name;
			if( photo_url.Length > 0 )
			{
				item.photo_url = photo_url;
			}
			if( photo_texture != null ) item.photo_texture	= photo_texture;
			if( total_star_count > 0 ) item.total_star_count	= total_star_count;
		}
	}
	
	public int buddyCount
	{ 
		get 
		{ 
			if( _listBuddy == null ) return 0;
			return _listBuddy.Count;
		} 
	}
	public Buddy getBuddy(int index)
	{
		if( _listBuddy == null ) return null;
		// An index at or past Count returns null.
		if( _listBuddy.Count <= index ) return null;
			
		return _listBuddy[index];
	}
	
	public Buddy findBuddy(string id)
	{
		foreach( Buddy item in _listBuddy )
		{
			// The first entry with a matching id wins.
			if( item.id.Equals(id) == true ) return item;
		}
		return null;
	}
	
	public void removeBuddys(Buddy.BuddyType buddy_type)
	{
		// Matches are collected first because removing from _listBuddy inside its own foreach
		// would throw.
		List<Buddy> removeItems = new List<Buddy>();

		foreach( Buddy item in _listBuddy )
		{
			if( item.buddy_type == buddy_type )
			{
				removeItems.Add(item);
			}
		}
		
		if( removeItems.Count > 0 )
		{
			foreach( Buddy item in removeItems )
			{
				_listBuddy.Remove(item);
			}
			removeItems.Clear();
		}
	}
	
	public Buddy Me()
	{
		foreach( Buddy item in _listBuddy )
		{
			if( item.isMe == true ) return item;
		}
		
		return null;
	}
}
