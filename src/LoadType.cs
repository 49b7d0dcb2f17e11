public enum LoadType
{
    AssetBundle, // 端末内アセットバンドル
    StreamingAssets, // StreamingAssetsに保存されたファイル
    WWW, // ネットワーク上のファイル
    /// <summary>
    /// max is 3, the count of load sources above it.
    /// </summary>
    max,
}
