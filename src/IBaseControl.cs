using System;

namespace torrelio
{
    /// <summary>
    /// ベースコントロールのインターフェース
    /// </summary>
    public interface IBaseControl
    {
        /// <summary>
        /// グループ名
        /// </summary>
        String GroupId { get; set; }
    }
}
