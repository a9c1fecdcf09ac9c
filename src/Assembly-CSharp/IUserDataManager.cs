// UserDataManager 리스너
public interface IUserDataManager
{
	void heartChanged(int _heart);
	/// <summary>
	/// Passes current and maximum experience along with the amount added.
	/// </summary>
	void expChanged(int _curExp, int _maxExp, int _addedExp);
	void moneyChanged(int _money);
	void levelChanged(int _level);
}
