using UnityEngine;

/// <summary>
/// マテリアルのテクスチャオフセットを時間経過でスクロールさせる
/// </summary>
public class TextureOffset : MonoBehaviour
{
    [SerializeField]    // UV値を変更するマテリアル
    private Material offsetMaterial;
    [SerializeField]    // UV値の変更速度
    private Vector2 offsetSpeed;
    private Vector2 offset;    
    private Texture lightmap;    
    
    /// <summary>
    /// 初期化
    /// </summary>
    void Start()
    {
    }
    
    /// <summary>
    /// 毎フレームの更新処理
    /// </summary>
    void Update()
    {
       // Scaling by deltaTime makes offsetSpeed UV units per second, so scroll rate ignores frame
       // rate; e.g. speed (0.5, 0) moves half the texture width per second.
       offsetMaterial.mainTextureOffset += offsetSpeed * Time.deltaTime;
    }
}
