using UnityEngine;

public partial class RigidBodyRotator : MonoBehaviour
{
    public Vector3 w;
    Quaternion q;

    // Start is called before the first frame update
    void Start()
    {
        q = transform.rotation;
    }

    // Update is called once per frame
    void Update()
    {
        // This turns the axis-angle step into a unit quaternion: |w|=π rad/s over dt=0.5 gives a
        // quarter turn.
        float angle = w.magnitude * Time.deltaTime;
        Vector3 axis = w.normalized;
        Quaternion rotator = new Quaternion(
            axis.x * Mathf.Sin(angle/2.0f), axis.y * Mathf.Sin(angle/2.0f), axis.z * Mathf.Sin(angle/2.0f), 
            Mathf.Cos(angle/2.0f));
        // Right-multiplying applies the step about w in local space.
        q *= rotator;

        transform.rotation = q;
        Debug.DrawRay(transform.position, w);
    }
}
