/*
 * Serializable holder for vertical and horizontal axis values and a two-dimensional mouse input.
 */
using UnityEngine;
namespace IxvaVo {
    [System.Serializable]
    public struct InputController {
        public float Vertical;
        public float Horizontal;
        public Vector2 MouseInput;
    }
}
