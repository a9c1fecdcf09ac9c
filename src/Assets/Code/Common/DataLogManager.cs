// 플레이 데이터 로그 (테스트용)
public class DataLogManager
{
	/// <summary>
	/// Created on first access to sharedManager and kept from then on.
	/// </summary>
	private static DataLogManager singletonInstance = null;
	private string logPath = "data_log";

	public static DataLogManager sharedManager
	{
		get {
			if (singletonInstance == null) {
				singletonInstance = new DataLogManager();
			}
			return singletonInstance;
		}
	}

	public void reset()
	{
		// Clears whatever Utility has saved under logPath.
		Utility.resetSavedData(this.logPath);
	}
}
