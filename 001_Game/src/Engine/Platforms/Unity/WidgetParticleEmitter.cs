/*
 * Spawns a copy of a particle prefab under a UIWidget and sizes its emitter shape as widget size
 * plus _sizeOffset divided by 1334, e.g. width 200 with offset 20 gives 220 / 1334 ≈ 0.165.
 */
using UnityEngine;

namespace Engine.Platforms.Unity {
public class WidgetParticleEmitter : MonoBehaviour
{
    UIWidget _widget;

    [SerializeField]
    ParticleSystem _particle;

    [SerializeField]
    Vector2 _sizeOffset;

    void Awake()
    {
        _widget = GetComponent<UIWidget>();
    }

    public void Set()
    {
        ParticleSystem instance = Instantiate(_particle);
        var emitterShape = instance.shape;
        emitterShape.scale = new Vector3(
            (_widget.width + _sizeOffset.x) / 1334.0f,
            (_widget.height + _sizeOffset.y) / 1334.0f,
            0.0f
        );

        instance.transform.parent = _widget.transform;
        instance.transform.localScale = Vector3.one;
        // Offsets by (0.5 − pivotOffset) of the widget size, e.g. width 200 with pivotOffset.x 0
        // gives x = 100.
        instance.transform.localPosition = new Vector3(
            _widget.width * (0.5f - _widget.pivotOffset.x),
            _widget.height * (0.5f - _widget.pivotOffset.y),
            0.0f
        );
    }
}
}
