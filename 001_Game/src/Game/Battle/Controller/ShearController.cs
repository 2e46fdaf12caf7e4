/*
 * Holds a camera and a list of materials set through SetMaterials. Update returns at once while no
 * list has been set.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Game.Battle.Controller
{
    public class ShearController
    {
        Camera _camera;
        List<Material> _materials;

        Vector3 amountScale = Vector3.one * 0.5f;

        public ShearController(Camera cam)
        {
            _camera = cam;
        }

        public void SetMaterials(List<Material> materials)
        {
            _materials = materials;
        }

        public void Update()
        {
            if(_materials == null)
            {
                return;
            }
        }
    }
}
