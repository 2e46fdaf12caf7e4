// Stands in for Unity's colliders, RaycastHit and ParticleSystem: box hits by plain geometry, particles keep state only.
namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point { get; set; }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            var b = bounds;
            Vector3 min = b.min, max = b.max, o = ray.origin, d = ray.direction.normalized;
            // A ray that starts inside the box hits at its own origin here, because t0 starts at
            // 0. Unity's raycasts do not detect a collider that contains the ray's origin.
            float t0 = 0f, t1 = maxDistance;
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(d[i]) < 1e-8f) { if (o[i] < min[i] || o[i] > max[i]) return false; continue; }
                float a = (min[i] - o[i]) / d[i], c = (max[i] - o[i]) / d[i];
                if (a > c) { var s = a; a = c; c = s; }
                t0 = Mathf.Max(t0, a); t1 = Mathf.Min(t1, c);
                if (t0 > t1) return false;
            }
            if (!enabled || !gameObject.activeInHierarchy) return false;
            hitInfo = new RaycastHit { point = o + d * t0 };
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        public override Bounds bounds => new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale));
    }

    public class ParticleSystem : Component
    {
        float _duration = 5f, _simulationSpeed = 1f;
        bool _playOnAwake = true, _unscaled;
        Vector3 _shapeScale = Vector3.one;
        public bool isPlaying { get; private set; }
        public float time { get; set; }
        public MainModule main => new MainModule { ps = this };
        public ShapeModule shape => new ShapeModule { ps = this };
        public void Play(bool withChildren = true) { isPlaying = true; }
        public void Pause(bool withChildren = true) { isPlaying = false; }
        public void Stop(bool withChildren = true) { isPlaying = false; time = 0f; }
        public void Simulate(float t, bool withChildren = true, bool restart = true) { time = restart ? t : time + t; isPlaying = false; }

        public struct MainModule
        {
            internal ParticleSystem ps;
            public float duration { get => ps._duration; set => ps._duration = value; }
            public float simulationSpeed { get => ps._simulationSpeed; set => ps._simulationSpeed = value; }
            public bool playOnAwake { get => ps._playOnAwake; set => ps._playOnAwake = value; }
            public bool useUnscaledTime { get => ps._unscaled; set => ps._unscaled = value; }
        }

        public struct ShapeModule
        {
            internal ParticleSystem ps;
            public Vector3 scale { get => ps._shapeScale; set => ps._shapeScale = value; }
        }
    }
}
