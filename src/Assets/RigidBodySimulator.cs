/*
 * Simulates this object as a rigid body. Its linear motion works as in a point mass, driven by
 * spring, inverse-square, drag and mouse forces. Its rotation is driven by the angular momentum L,
 * with torque from a mouse push at the hit point and from angular drag. Each Update computes force
 * and torque from the current state and takes one Euler step of position, momentum, orientation
 * and angular momentum. It then rebuilds the velocity, the world inverse inertia and the angular
 * velocity before writing position and rotation to the transform.
 */
using UnityEngine;

public partial class RigidBodySimulator : MonoBehaviour
{
    public float m, k, g, b, c, FmouseModulus;
    /// <summary>
    /// This is the inverse inertia tensor in the body frame. With the identity default, the angular
    /// velocity w equals L.
    /// </summary>
    public Matrix4x4 Ibodyinv;
    public Vector3 P0, L0;
    public GameObject center;
    Vector3 rcm, P, L, v, w, F, T, Fmouse, Tmouse;
    Quaternion q;
    Matrix4x4 R, Iinv;

    public RigidBodySimulator()
    {
        m = 1.0f;
        Ibodyinv = Matrix4x4.identity;
        k = 1.0f;
        g = 5.9f;
        b = 0.2f;
        c = 0.2f;
        FmouseModulus = 10.0f;
    }

    void Start()
    {
        rcm = transform.position;
        q = transform.rotation;
        P = P0;
        L = L0;
        UpdateAuxState();
        CalculateForce();
        CalculateTorque();
    }

    void Update()
    {
        ReadInput();
        UpdateSimulation();

        Debug.DrawRay(rcm, w);
        Debug.DrawRay(rcm, v, Color.red);
    }

    void UpdateSimulation()
    {
        CalculateForce();
        CalculateTorque();
        SolveODE();
        UpdateAuxState();

        transform.position = rcm;
        transform.rotation = q;
    }

    void ReadInput()
    {
        if(Input.GetMouseButton(0) || Input.GetMouseButton(2))
        {
            int direction = Input.GetMouseButton(2) ? -1 : 1;
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            Physics.Raycast(ray, out hit);
            if(hit.transform == transform)
            {
                // The torque is the lever arm from the center of mass to the hit point crossed
                // with the same push that goes into Fmouse.
                Tmouse = Vector3.Cross(hit.point - rcm, direction * FmouseModulus * ray.direction);
                Fmouse = direction * FmouseModulus * ray.direction;
            }
        }
        else
        {
            Tmouse = Vector3.zero;
            Fmouse = Vector3.zero;
        }
    }

    void UpdateAuxState()
    {
        // Each Euler step adds to q without keeping its length, so it is rescaled to unit length
        // before it is turned into a rotation matrix.
        q = Normalize(q);
        v = P / m;
        R = RotationFromQuaternion(q);
        // This rotates the body-frame inverse inertia into world space with R·Ibodyinv·Rᵀ.
        Iinv = R * Ibodyinv * R.transpose;
        w = Iinv.MultiplyVector(L);
    }

    private void SolveODE()
    {
        EulerSolveODE();
    }
    
    private void EulerSolveODE()
    {
        float dt = Time.deltaTime;

        rcm += v * dt;
        P += F * dt;

        // The quaternion derivative is ½·ω·q, where ω is the angular velocity as a pure quaternion
        // with zero scalar part.
        Quaternion omega = new Quaternion(w.x, w.y, w.z, 0.0f);
        Quaternion qDelta = omega * q;
        q.w = q.w + qDelta.w * 0.5f * dt;
        q.x = q.x + qDelta.x * 0.5f * dt;
        q.y = q.y + qDelta.y * 0.5f * dt;
        q.z = q.z + qDelta.z * 0.5f * dt;

        L += T * dt;
    }

    void CalculateForce()
    {
        F = Fmouse + GravitationalForce() + SpringForce() + DragForce();
    }

    Vector3 SpringForce()
    {
        Vector3 direction = rcm - center.transform.position;

        return -k * direction;
    }

    Vector3 GravitationalForce()
    {
        Vector3 disp = rcm - center.transform.position;
        float r = disp.magnitude;

        return -g * m / (r * r) * disp.normalized;
    }

    Vector3 DragForce()
    {
        return -c * v;
    }

    void CalculateTorque()
    {
        T = Tmouse + DragTorque();
    }

    Vector3 DragTorque()
    {
        // Angular drag opposes the current angular velocity in proportion to b.
        return -b * w;
    }

    Matrix4x4 RotationFromQuaternion(Quaternion q)
    {
        return Matrix4x4.TRS(Vector3.zero, q, Vector3.one);
    }

    Quaternion Normalize(Quaternion q)
    {
        Quaternion result = default(Quaternion);
        float length = Mathf.Sqrt(q.w * q.w + q.x * q.x + q.y * q.y + q.z * q.z);
        result.w = q.w / length;
        result.x = q.x / length;
        result.y = q.y / length;
        result.z = q.z / length;
        return result;
    }

}
