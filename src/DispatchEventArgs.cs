namespace torrelio {
	/// <summary>
	/// 他のプログラムに渡す値
	/// </summary>
	public class DispatchEventArgs {

		/// <summary>
		/// Array of values handed to the program that is opened.
		/// </summary>
		public string[] paramAry; //パラメータ用配列
	}
}
