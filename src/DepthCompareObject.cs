using UnityEngine;

/// <summary>
/// 深度比較用のデータ
/// </summary>
public struct DepthCompareObject
{
    /// <summary>
    /// マテリアルの深度のステータスの種類
    /// </summary>
    public enum MaterialDepthState
    {
        /// <summary> 比較対象と同じ深度 </summary>
        Equals, 
        /// <summary> 比較対象よりも表に表示される深度 </summary>
        ForwardTarget, 
        /// <summary> 比較対象よりも奥に表示される深度 </summary>
        BackTarget
    }

    /// <summary>
    /// 現在のフレームが謳っているデプスバッファー
    /// </summary>
    public MaterialDepthState currentDepthState;
}
