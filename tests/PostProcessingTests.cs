/*
 * Checks MaterialFactory's caching of one material per shader name, the name and flags of those
 * materials, the exception for an unknown shader and disposal, then spins the Wheel scene with the
 * arrow keys and reads its motion blur amount.
 */
using System;
using UnityEngine;
using UnityEngine.PostProcessing;
using Xunit;

public class PostProcessingTests
{
    [Fact]
    public void FactoryKeepsOneMaterialPerShaderUntilDisposed()
    {
        Play.Boot();
        MaterialFactory factory = new MaterialFactory();
        Material material = factory.Get("Hidden/CameraFade");
        Assert.Same(material, factory.Get("Hidden/CameraFade"));
        Assert.Equal("PostFX - CameraFade", material.name);
        Assert.Equal(HideFlags.DontSave, material.hideFlags);
        Assert.Equal("PostFX - Standard", factory.Get("Standard").name);
        // An unknown shader name throws ArgumentException, whose message includes that name.
        Assert.Equal("Shader not found (Hidden/Nothing)", Assert.Throws<ArgumentException>(() => factory.Get("Hidden/Nothing")).Message);
        factory.Dispose();
        Play.Seconds(0.05f);
        // After Dispose and a frame, the material compares equal to null through Unity's
        // overloaded ==, so it has been destroyed.
        Assert.True(material == null);
        Assert.NotSame(material, factory.Get("Hidden/CameraFade"));
    }

    [Fact]
    public void ArrowKeysSpinTheWheelAndItsBlurFollows()
    {
        Play.Boot();
        Play.Run("load Wheel");
        Play.Seconds(0.05f);
        Rigidbody wheel = Play.Get<Rigidbody>("Wheel");
        Play.Run("key UpArrow");
        Play.Seconds(1);
        // The blur amount is the negated x angular velocity divided by 100: at -20 it reads 0.2.
        Assert.Equal(-wheel.angularVelocity.x / 100, wheel.GetComponent<MeshRenderer>().material.GetFloat("_MotionAmount"), 3);
        Play.Seconds(1);
        Assert.True(wheel.angularVelocity.x < -30);
        Assert.NotEqual(Vector3.zero, wheel.transform.rotation.eulerAngles);
        // Past -30 the formula would give more than 0.3, so the expected 0.25 is a ceiling on the
        // blur.
        Assert.Equal(0.25f, wheel.GetComponent<MeshRenderer>().material.GetFloat("_MotionAmount"));
        Play.Run("release UpArrow");
        Play.Run("key DownArrow");
        Play.Seconds(3);
        Assert.True(wheel.angularVelocity.x > 0);
    }
}
