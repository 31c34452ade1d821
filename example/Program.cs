// Plays the engine's part: builds the scene, calls Start once and Update each frame, moves the mouse.
using UnityEngine;

var center = new GameObject();
Camera.main = new GameObject().AddComponent<Camera>();
var particle = new GameObject().AddComponent<ParticleSimulator>();
particle.transform.position = new(0, 2, 0);
particle.P0 = new(1, 0, 0);
var body = new GameObject().AddComponent<RigidBodySimulator>();
body.transform.position = new(3, 0, 0);
body.L0 = new(0, 0, 1);
particle.center = body.center = center;
var rotator = new GameObject().AddComponent<RigidBodyRotator>();
rotator.w = new(0, 3.1415927f, 0);
MonoBehaviour[] scripts = { particle, body, rotator };
// SendMessage also finds non-public Start and Update methods.
foreach (var s in scripts) s.gameObject.SendMessage("Start");
Input.mousePosition = new(400, 300, 0); // the camera moves to aim the mouse
// Fifty frames at the stub's fixed deltaTime of 0.02 make one second.
for (int frame = 0; frame < 50; frame++)
{
    // push the particle, pull it, click the body above its centre, then once where nothing is
    Vector3 aim = frame < 20 ? particle.transform.position : frame < 30 ? body.transform.position + new Vector3(0, 0.3f, 0) : new(0, 99, 0);
    // The camera sits ten in front of the aim, along -z, so the ray through the screen centre,
    // pixel (400, 300), runs straight along +z into the aim.
    Camera.main.transform.position = aim + new Vector3(0, 0, -10);
    Input.mouseButtons[0] = frame < 10 || frame >= 20 && frame < 30 || frame == 31;
    Input.mouseButtons[2] = frame >= 10 && frame < 20;
    foreach (var s in scripts) s.gameObject.SendMessage("Update");
}
foreach (var s in scripts) System.Console.WriteLine($"{s.GetType().Name}: {s.transform.position} {s.transform.rotation}");
