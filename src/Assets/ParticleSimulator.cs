/*
 * Moves this object as a point mass pulled toward the center object by a spring and an
 * inverse-square force, slowed by drag and pushed by the mouse. Start takes the position from the
 * transform and the momentum from P0. Each Update reads the mouse, sums the forces from the
 * current state and takes one explicit Euler step. It then recomputes velocity and writes the
 * position back.
 */
using UnityEngine;

public partial class ParticleSimulator : MonoBehaviour
{
    public float m, k, g, c, FmouseModulus;
    public Vector3 P0;
    public GameObject center;
    Vector3 rcm, P, v, F, Fmouse;

    public ParticleSimulator()
    {
        m = 1.0f;
        k = 1.0f;
        g = 5.9f;
        c = 0.2f;
        FmouseModulus = 10.0f;
    }

    void Start()
    {
        rcm = transform.position;
        P = P0;
        UpdateAuxState();
        CalculateForce();
    }

    void Update()
    {
        ReadInput();
        UpdateSimulation();

        Debug.DrawRay(rcm, v, Color.red);
    }

    void UpdateSimulation()
    {
        CalculateForce();
        SolveODE();
        UpdateAuxState();

        transform.position = rcm;
    }

    void ReadInput()
    {
        if (Input.GetMouseButton(0) || Input.GetMouseButton(2))
        {
            // The middle button pushes against the ray direction and the left button pushes along
            // it.
            int direction = Input.GetMouseButton(2) ? -1 : 1;
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            Physics.Raycast(ray, out hit);
            if(hit.transform == transform)
            {
                Fmouse = direction * FmouseModulus * ray.direction;
            }
        }
        else
        {
            Fmouse = Vector3.zero;
        }
    }

    void UpdateAuxState()
    {
        // Velocity is always derived from momentum, so this must run after each step before
        // DragForce reads v again.
        v = P / m;
    }

    private void SolveODE()
    {
        EulerSolveODE();
    }

    private void EulerSolveODE()
    {
        float dt = Time.deltaTime;

        // Position advances with the velocity from before this step's momentum change.
        rcm += v * dt;
        P += F * dt;
    }

    void CalculateForce()
    {
        F = Fmouse + GravitationalForce() + SpringForce() + DragForce();
    }

    Vector3 SpringForce()
    {
        Vector3 direction = rcm - center.transform.position;

        // For example, k = 1 and a body 3 units along +x from the center gives a force of (-3, 0,
        // 0).
        return -k * direction;
    }

    Vector3 GravitationalForce()
    {
        Vector3 disp = rcm - center.transform.position;
        float r = disp.magnitude;

        // With g = 5.9, m = 1 and r = 2, the pull toward the center is 5.9 / 4 = 1.475.
        return -g * m / (r * r) * disp.normalized;
    }

    Vector3 DragForce()
    {
        return -c * v;
    }
}
