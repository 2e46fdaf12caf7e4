using SceneTree;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Empty SceneObject; its scene lifecycle comes entirely from the base class.
    /// </summary>
    public class PageTestScene2 : SceneObject
    {

        void Awake()
        {
        }

        // Start is called before the first frame update
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {

        }

        void OnDestroy()
        {
        }
    }
}
