using UnityEngine;
using Xunit;

// Drives the scripts as the engine does: Start once, then Update each frame.
public class ScriptTests
{
    const float dt = 0.01f; // a frame time other than the fixed step
    readonly GameObject center;

    public ScriptTests()
    {
        // GameObject.all, Input and Time are static, and xUnit builds a new instance for each
        // test. So every test resets them, or objects from earlier tests stay in the scene that
        // Raycast sees.
        GameObject.all.Clear();
        center = new();
        Input.mouseButtons = new bool[3];
        Time.deltaTime = dt;
    }

    static T Run<T>(Vector3 position, int frames, System.Action<T> set = null) where T : Component, new()
    {
        var script = new GameObject().AddComponent<T>();
        script.transform.position = position;
        set?.Invoke(script);
        script.gameObject.SendMessage("Start");
        for (int i = 0; i < frames; i++) script.gameObject.SendMessage("Update");
        return script;
    }

    // The mouse held on pixel (mouseX, 300) of a camera 10 before (3, 0, 0).
    static void Mouse(int button, float mouseX)
    {
        // Its centre pixel aims along +z at (3, 0, 0). At mouseX = 0 the direction is (-400, 0,
        // 519.6), which passes 7.7 left of that point at z = 0, a miss.
        Camera.main = Run<Camera>(new(3, 0, -10), 0);
        Input.mouseButtons[button] = true;
        Input.mousePosition = new(mouseX, 300, 0);
    }

    [Fact]
    public void ParticleAndRigidBodyFallTowardCenter()
    {
        // With dt = 0.01: F = -3.475 and v = -0.03475.
        float F = -(5.9f / 4 + 2), v = F * dt; // g m/r² + k r at r = 2; drag c v from frame 2
        var p = Run<ParticleSimulator>(new(2, 0, 0), 3, s => s.center = center).transform;
        var body = Run<RigidBodySimulator>(new(2, 0, 0), 3, b => b.center = center).transform;
        Assert.Equal(2 + v * dt + (2 * F - 0.2f * v) * dt * dt, p.position.x, 5);
        Assert.Equal(p.position, body.position);
    }

    [Theory]
    [InlineData(0, 400, 1)]  // left button on the particle: pushed along the ray
    [InlineData(2, 400, -1)] // middle button: pulled
    [InlineData(0, 0, 0)]    // a ray that misses: nothing
    public void MousePushesParticle(int button, float mouseX, float push)
    {
        Mouse(button, mouseX);
        var z = Run<ParticleSimulator>(new(3, 0, 0), 2, s => s.center = center).transform.position.z;
        Assert.Equal(push * 10 * dt * dt, z, 6);
    }

    [Fact]
    public void RigidBodyTurnsAboutL()
    {
        var r = Run<RigidBodySimulator>(new(2, 1, 0), 1, b =>
        {
            b.center = center;
            b.transform.rotation = new(1, 1, 1, 1); // body x, where Ibodyinv is 1, along world y
            b.Ibodyinv = Matrix4x4.TRS(Vector3.zero, new(0, 0, 0, 1), new(1, 2, 3));
            b.L0 = new(0, 1, 0);
        }).transform.rotation; // q + dt/2 (0, w) q with w = (0, 1, 0)
        Assert.Equal(dt / 2, r.x - r.z, 5);
    }

    [Fact]
    public void ClickOffCenterSpinsRigidBody()
    {
        // At 519.6 pixels deep and 10 ahead, 20 pixels put the ray 0.38 right of centre, inside
        // the 0.5 radius.
        Mouse(0, 420); // hits the body right of its centre, pushing along +z
        var r = Run<RigidBodySimulator>(new(3, 0, 0), 2, b => b.center = center).transform.rotation;
        Assert.True(r.y < 0); // about (hit - centre) x push, which points down
        Assert.Equal((0f, 0f), (r.x, r.z));
    }

    [Fact]
    public void RotatorTurnsHalfRoundInOneSecondAtPi()
    {
        var r = Run<RigidBodyRotator>(Vector3.zero, 100, s => s.w = new(0, 3.1415927f, 0)).transform.rotation;
        // 100 frames of 0.01 make one second; a half turn about y gives y = ±1.
        Assert.Equal(1, System.Math.Abs(r.y), 4);
    }
}
