/*
 * Moves and turns a player rigidbody from input every frame. Update resolves the camera again each
 * frame, using the Game's current camera when a Game exists and any camera otherwise. It then
 * checks for a joystick and reads smoothed movement. Unless rotation is blocked, it also reads a
 * facing direction, taken from the right stick or from the mouse's position relative to the player
 * on screen. The old* fields carry the previous smoothed values between frames.
 */
using UnityEngine;

public class PlayerMovement : MonoBehaviour
{
    public bool moveAnyway;
    public bool blockMovement;
    public bool blockRotationByInput;

    private bool useController;

    private Rigidbody rb;
    private Camera cam;

    public float movementSpeed = 1;
    public float smoothMovement = 6;
    public float smoothRotation = 9;

    private Vector3 inputMovement    = Vector3.zero;
    private Vector3 rotation         = Vector3.zero;

    private Vector3 oldInputMovement = Vector3.zero;
    private Vector3 oldRotation      = Vector3.zero;

    private Vector3 rightStick = Vector3.zero;
    private Vector3 mouse      = Vector3.zero;
    
    private Vector3 playerPosition = Vector3.zero;
    private Vector3 direction      = Vector3.zero;


    void Start()
    {
        rb  = gameObject.GetComponent<Rigidbody>();
    }
    
    void Update()
    {
        if (!FindObjectOfType<Game>()) {
            cam = FindObjectOfType<Camera>();
        } else {
            cam = FindObjectOfType<Game>().currentCamera.GetComponent<Camera>();
        }

        CheckController();

        GetMovementInput();
        if (!blockRotationByInput) {
            GetRotationInput();
        }

        if (!blockMovement) {
            Move(inputMovement * movementSpeed);
        }
        // blockMovement zeroes the whole velocity, vertical part included.
        if (blockMovement) {
            rb.velocity = Vector3.zero;
        }
        if (!blockRotationByInput) {
            Rotate(rotation);
        }
    }

    void CheckController()
    {
        string[] controllers = Input.GetJoystickNames();

        // Only the first joystick name is checked; an empty name counts as no controller.
        if (controllers.Length > 0 && controllers[0].Length > 0) {
            useController = true;
        } else {
            useController = false;
        }
    }

    void GetMovementInput()
    {
        inputMovement.Set(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical"));

        // Moves a fraction smoothMovement × deltaTime toward the raw input; at 60 fps with 6, that
        // is about 10% per frame.
        inputMovement    = Vector3.Lerp(oldInputMovement, inputMovement, smoothMovement * Time.deltaTime);
        // Snaps tiny leftovers to zero so the lerp doesn't leave the player drifting slowly.
        if (inputMovement.magnitude < 0.01f) {
            inputMovement.Set(0, 0, 0);
        }

        oldInputMovement = inputMovement;
    }

    void GetRotationInput()
    {
        if (useController) {
            GetRightStickRotation();
        } else {
            GetMouseRotation();
        }
    }

    void GetRightStickRotation()
    {
        rightStick.Set(Input.GetAxis("Horizontal2"), 0, Input.GetAxis("Vertical2"));

        // With the stick centred, the player keeps the last facing, or faces the movement
        // direction while moving.
        if (rightStick.magnitude == 0) {
            rotation = oldRotation;
            if (inputMovement.magnitude > 0) {
                rotation = inputMovement;
            }
        } else {
            rotation = rightStick;
        }

        // The lerp runs only when the target changed, so a steady facing is left untouched.
        if (rotation != oldRotation) {
            rotation     = Vector3.Lerp(oldRotation, rotation, smoothRotation * Time.deltaTime);
        }

        oldRotation  = rotation;
    }

    void GetMouseRotation()
    {
        mouse           = Input.mousePosition;
        playerPosition  = cam.WorldToScreenPoint(transform.position);
        direction       = (mouse- playerPosition).normalized;
        // The screen-space direction's y becomes world z, so screen-up maps to world forward.
        direction.Set(direction.x, 0, direction.y);
        rotation        = direction;

        rotation        = Vector3.Lerp(oldRotation, rotation, smoothRotation * Time.deltaTime);

        oldRotation     = rotation;
    }

    public void Move(Vector3 velocity)
    {
        // Keeps the current vertical velocity so gravity and falls still act.
        rb.velocity = new Vector3(velocity.x, rb.velocity.y, velocity.z);
    }

    public void Rotate(Vector3 direction)
    {
        rb.rotation = Quaternion.LookRotation(direction);
    }
}
