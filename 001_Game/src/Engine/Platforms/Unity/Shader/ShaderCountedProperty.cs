/*
 * Writes a four-channel counter into a shader vector property every frame, in edit mode too. Awake
 * calls Reset to cache the property ID and child renderers; Update advances the counter, then
 * writes it to the external material set if one was given, otherwise to every shared material of
 * the cached renderers.
 */
using UnityEngine;

namespace Engine.Platforms.Unity.Shader
{

/// <summary>
/// シェーダー プロパティをセットするスクリプト
/// </summary>
[ExecuteInEditMode]
public class ShaderCountedProperty : MonoBehaviour
{
  /// <summary>
  /// Awake this instance.
  /// </summary>
  void Awake()
  {
    Reset();
  }

  /// <summary>
  /// Update this instance.
  /// </summary>
  void Update()
  {
    UpdateProperty();
  }
  
  /// <summary>
  /// Channels advance per second of frame time at rates of 1/20, 1, 2 and 3, and each drops by
  /// cycle once on reaching it; with cycle 60, a y of 59.9 plus a 0.2 s frame becomes 0.1.
  /// </summary>
  void UpdateCounter()
  {
    _counter.x += Time.deltaTime / 20f;
    if (_counter.x >= cycle) {
      _counter.x -= cycle;
    }
    _counter.y += Time.deltaTime;
    if (_counter.y >= cycle) {
      _counter.y -= cycle;
    }
    _counter.z += Time.deltaTime * 2f;
    if (_counter.z >= cycle) {
      _counter.z -= cycle;
    }
    _counter.w += Time.deltaTime * 3f;
    if (_counter.w >= cycle) {
      _counter.w -= cycle;
    }
  }

  /// <summary>
  /// プロパティを更新します
  /// </summary>
  void UpdateProperty()
  {
    UpdateCounter();
    
    // A non-null external set, even an empty one, replaces the renderers entirely.
    if (_materials == null)
    {
      // マテリアルのセットが設定されていないので、レンダラーからマテリアルを参照する
      foreach (var renderer in _renderers) {
        foreach (var material in renderer.sharedMaterials) {
          material.SetVector(_propertyId, _counter);
        }
      }
    }
    else
    {
      // マテリアルのセットを使用
      foreach (var material in _materials) {
        material.SetVector(_propertyId, _counter);
      }
    }

  }
  
  /// <summary>
  /// Renderers added under this object later are not written until Reset runs again.
  /// </summary>
  public void Reset()
  {
    _counter = startValue;
    _propertyId = UnityEngine.Shader.PropertyToID(_propertyName);
    _renderers = GetComponentsInChildren<Renderer>();
  }

  /// <summary>
  /// 外部からマテリアルのセットを設定する
  /// </summary>
  /// <param name="mat">Mat.</param>
  public void SetExternalMaterials(Material[] mat)
  {
    _materials = mat;
  }

  #region プロパティ
  // プロパティ名
  static string _propertyName = "_Counter";
  public Vector4 startValue = Vector4.zero;
  public float cycle = 60f;
  #endregion // プロパティ

  #region フィールド
  // プロパティ識別ID
  int _propertyId;

  Renderer[] _renderers;
  Material[] _materials;

  Vector4 _counter;
  #endregion // フィールド
}
}
