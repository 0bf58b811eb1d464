/*
 * Each physics tick sets the scorchling motor's gravityScale to down and subtracts gravityScale
 * times the step from its vertical velocity, pulling it toward the ground much harder.
 */
using RoR2;
using UnityEngine;

namespace SeekerEnemiesTweaks
{
    public class ScorchlingGrounding : MonoBehaviour
    {
        public float down = 100;

        public CharacterMotor body;

        public void FixedUpdate()
        {
            var characterMotor = GetComponent<CharacterMotor>();
            if (characterMotor != null)
            {
                characterMotor.gravityScale = down;
                // Inside FixedUpdate, Time.deltaTime is the fixed step, so at 0.02 s this takes 2
                // units per second off the vertical speed every tick.
                characterMotor.velocity.y -= characterMotor.gravityScale * Time.deltaTime;
            }
        }
    }
}
