/// <summary>
/// UserProfile の概要の説明です
/// ログイン情報
/// </summary>
public class UserProfile
{
	#region <プロパティ/>
	/// <summary>
	/// シングルトンインスタンスを取得します。
	/// </summary>
	public static UserProfile instance
	{
		get { 
			// Created lazily with no locking, so this is meant for access from the UI thread.
			if ( _profile == null ) {
				_profile = new UserProfile();
			}
			return _profile;
		}
	}
	static private UserProfile _profile;

	/// <summary>
	/// ユーザID
	/// </summary>
	public string userId;
	/// <summary>
	/// ユーザNAME
	/// </summary>
	public string userName;
	#endregion
}
