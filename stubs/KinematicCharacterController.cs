// Stand-in for KinematicCharacterController: the motor under the game's CharacterMotor.
using UnityEngine;

namespace KinematicCharacterController
{
    public class KinematicCharacterMotor : MonoBehaviour
    {
        /// <summary>
        /// The layer that the motor's collision set was last built from; the stand-in physics has
        /// no layer matrix to build more from.
        /// </summary>
        public int collisionLayer;

        public void RebuildCollidableLayers() => collisionLayer = gameObject.layer;
    }
}
