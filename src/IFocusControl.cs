using System;

namespace torrelio
{
    /// <summary>
    /// ベースフォーカスコントロールのインターフェース
    /// </summary>
	public interface IFocusControl
	{
        /// <summary>
        /// キープ色
        /// </summary>
        Int32 KeepBackColor { get;set;}
        /// <summary>
        /// 色キープフラグ
        /// </summary>
        Boolean BackColorKeepFlg { get;set;}
    }
}
