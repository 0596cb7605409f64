using UnityEngine;

public class Camera : MonoBehaviour
{
    public float angle;
    // Start is called before the first frame update
    void Start()
    {
        angle = 0;
    }

    // Update is called once per frame
    void Update()
    {
        // Turns one degree around the world origin for each frame the key is held, so speed
        // follows the frame rate. Holding both shift keys cancels out.
        if (Input.GetKey(KeyCode.LeftShift))
        {
            angle = 1;
            this.transform.RotateAround(new Vector3(0,0,0), Vector3.up, angle);
        }
        if (Input.GetKey(KeyCode.RightShift))
        {
            angle = -1;
            this.transform.RotateAround(new Vector3(0, 0, 0), Vector3.up, angle);
        }
    }
}
