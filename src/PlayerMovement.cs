/*
 * Rigidbody-based first-person walking. Update samples ground contact and input, caps horizontal
 * speed and sets drag. FixedUpdate then turns the stored input into force along the orientation
 * transform. A jump needs ground contact and a ready flag, and Invoke restores that flag after
 * jumpCooldown seconds.
 */
using UnityEngine;
using TMPro;

public class PlayerMovement : MonoBehaviour
{
    [Header("Keybinds")]
    public KeyCode jumpKey = KeyCode.Space;

    [Header("Movement")]
    public float moveSpeed;
    public float groundDrag;
    public float jumpForce;
    public float jumpCooldown;
    public float airMultiplier;
    bool readyToJump;
    
    [HideInInspector]public float walkSpeed;
    [HideInInspector]public float sprintSpeed;

    [Header("Ground Check")]
    public float playerHeight;
    public LayerMask whatIsGround;
    bool grounded;

    public Transform orientation;

    float horizontalInput;
    float verticalInput;

    Vector3 moveDirection;

    Rigidbody rb;

    public TextMeshProUGUI text_speed;

    void Start(){
        rb = GetComponent<Rigidbody>();
        // Stops collisions from rotating the body.
        rb.freezeRotation = true;

        readyToJump = true;
    }

    // Update is called once per frame
    void Update()
    {
        //Collision detection
        Collider[] groundCheck = Physics.OverlapSphere(transform.position, playerHeight, (int)whatIsGround);
        // The player counts as grounded when any collider on the ground layers lies within
        // playerHeight of the pivot; the sphere radius is the full playerHeight.
        grounded = groundCheck.Length!=0;

        MyInput();
        SpeedControl();

        if(grounded){
            rb.drag = groundDrag;
        } else{
            rb.drag = 0;
        }
    }

    void FixedUpdate(){
        MovePlayer();
    }

    void MyInput(){
        horizontalInput = Input.GetAxisRaw("Horizontal");
        verticalInput = Input.GetAxisRaw("Vertical");

        if(Input.GetKey(jumpKey) && readyToJump && grounded){
            readyToJump = false;

            Jump();

            Invoke(nameof(ResetJump), jumpCooldown);
        }
    }

    void MovePlayer(){
        moveDirection = orientation.forward * verticalInput + orientation.right * horizontalInput;

        if(grounded){
            // Force is scaled by 10 and applied with ForceMode.Force, so it acts as a continuous
            // push; off the ground, airMultiplier scales it.
            rb.AddForce(moveDirection.normalized * moveSpeed * 10f, ForceMode.Force);
        }
        else if(!grounded){
            rb.AddForce(moveDirection.normalized * moveSpeed * 10f * airMultiplier, ForceMode.Force);
        }
    }

    private void SpeedControl(){
        Vector3 flatVel = new Vector3(rb.velocity.x, 0f, rb.velocity.z);

        // Only the horizontal part is clamped, so falling and jumping keep their vertical speed.
        if(flatVel.magnitude > moveSpeed){
            Vector3 limitedVel = flatVel.normalized * moveSpeed;
            rb.velocity = new Vector3(limitedVel.x, rb.velocity.y, limitedVel.z);
        }

        // The displayed speed is the value from before clamping.
        text_speed.SetText("Speed: " + flatVel.magnitude);
    }

    void Jump(){
        Debug.Log("Jump");
        // Zeroing vertical velocity first means each jump starts from rest vertically, so a jump
        // taken while falling still reaches full height.
        rb.velocity = new Vector3(rb.velocity.x, 0f, rb.velocity.z);

        rb.AddForce(transform.up * jumpForce, ForceMode.Impulse);
    }

    void ResetJump(){
        readyToJump = true;
    }

    private void OnDrawGizmos(){
        Gizmos.color = grounded ? Color.green : Color.red;
        Gizmos.DrawWireSphere(transform.position, playerHeight);
    }


    private void OnTriggerStay(Collider other)
    {
        Debug.Log("Hit Speaker, " + other.gameObject.name);
        // Holding Z while inside a trigger tagged Source destroys that object.
        if(Input.GetKey(KeyCode.Z) && other.gameObject.tag == "Source")
        {
            Destroy(other.gameObject);
        }
    }
}
