// A small replacement for Unity's standard character motor, written from its caller
// (FPSInputController): it moves its object along the horizontal part of inputMoveDirection.
using UnityEngine;

public class CharacterMotor : MonoBehaviour
{
    public Vector3 inputMoveDirection;
    public float speed = 6;

    void Update()
    {
        transform.position += new Vector3(inputMoveDirection.x, 0, inputMoveDirection.z) * speed * Time.deltaTime;
    }
}
