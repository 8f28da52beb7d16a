/*
 * Shoves non-kinematic rigidbodies on the chosen layers when a character controller walks into
 * them.
 */
using UnityEngine;

public class BasicRigidBodyPush : MonoBehaviour
{
    public LayerMask pushLayers;
    public bool canPush;
    [Range(0.5f, 5f)] public float strength = 1.1f;

    void OnControllerColliderHit(ControllerColliderHit hit){
        if (canPush) PushRigidBodies(hit);
    }
    
    void PushRigidBodies(ControllerColliderHit hit){
        Rigidbody body = hit.collider.attachedRigidbody;

        if (body == null || body.isKinematic) return;
        // Turns the body's layer index into a bit and tests it against the mask.
        if (((1 << body.gameObject.layer) & pushLayers.value) == 0) return;
        // Hits while moving steeply downward, such as landing on the body, push nothing.
        if (hit.moveDirection.y < -0.3f) return;

        Vector3 pushDir = new Vector3(hit.moveDirection.x, 0, hit.moveDirection.z); //No vertical push
        body.AddForce(pushDir * strength, ForceMode.Impulse);
    }
}
