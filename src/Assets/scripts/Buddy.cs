/*
 * Holds one friend entry as plain mutable fields: its source type, id, name, photo link or
 * texture, star count, stage and a flag marking the local player. BuddyManager creates these
 * entries, updates them and searches them.
 */
using UnityEngine;

public class Buddy {
	
	public enum BuddyType { TYPE_UNKNOWN = 0, TYPE_FACEBOOK = 1, TYPE_GAMECENTER = 2, }
	/// <summary>
	/// Set only in the constructor, since there is no setter, so an entry keeps its source type
	/// after creation.
	/// </summary>
	private BuddyType	_buddy_type	= BuddyType.TYPE_UNKNOWN;
	
	public	BuddyType		buddy_type			{ get { return _buddy_type; } }
	private string			_id = "";
	private string			_name	= "";
	private string			_photo_url = "";
	private Texture2D		_photo_texture = null;
	/// <summary>
	/// -1 is the value used for star count and stage when the constructor gets none.
	/// </summary>
	private int				_total_star_count = -1;
	private int				_stage = -1;
	private bool			_isMe = false;
	
	public	string			id					{ get { return _id; } set { _id = value; } }
	public	string			name				{ get { return _name; } set { _name = value; } }
	public	string			photo_url			{ get { return _photo_url; } set { _photo_url = value; } }
	public	Texture2D		photo_texture		{ get { return _photo_texture; } set { _photo_texture = value; } }
	public	int				total_star_count	{ get { return _total_star_count; } set { _total_star_count = value; } }
	public	int				stage				{ get { return _stage; } set { _stage = value; } }
	public	bool			isMe				{ get { return _isMe; } set { _isMe = value; } }
	

	public Buddy(BuddyType buddy_type, string id, string name, string photo_url, Texture2D photo_texture = null, int total_star_count = -1, int stage = -1, bool isMe = false)
	{
		_buddy_type			= buddy_type;
		_id					= id;
		_name				= name;
		_photo_url			= photo_url;
		_photo_texture		= photo_texture;
		_total_star_count	= total_star_count;
		_stage				= stage;
		_isMe				= isMe;
	}
}
