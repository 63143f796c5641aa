using System;
using System.Linq;
using System.Numerics;
using Unity.Netcode;
using UnityEngine;
using Varwin;
using Varwin.Core.Behaviours;
using Varwin.Public;
using Varwin.Types;
using Varwin.Types.VSphere_ce27bcadc19c431382373f844725cc50;
using Xunit;

// Each test builds scene 119 as the start does.
public class SceneTests
{
    readonly Scene scene;

    public SceneTests()
    {
        VList.Random = new System.Random(3);
        scene = new Scene();
        scene.Start();
    }

    [Fact]
    public void WrapsTheSceneVSphere()
    {
        var sphere = (VSphereWrapper) scene.Collection.Get(88);
        Assert.Same(sphere.GameObject.GetComponent<VarwinObjectDescriptor>(), sphere.VarwinObjectDescriptor);
        Assert.False(sphere.VarwinObject_0.gameObject.activeSelf);
        Assert.Same(sphere.GameObject.GetComponent<NetworkObject>(), sphere.NetworkObject_0);
        Assert.NotNull(sphere.NetworkObject_0);
    }

    [Fact]
    public void VSphereNetworkObjectIsNullWithoutItsEntryAndACastErrorWithAnotherComponent()
    {
        var gameObject = scene.Create(Vector3.Zero);
        var descriptor = gameObject.GetComponent<VarwinObjectDescriptor>();
        descriptor.Components.Add(new ComponentReference { Name = "Other", Component = gameObject.AddComponent<NetworkObject>() });
        Assert.Null(new VSphereWrapper(gameObject).NetworkObject_0);
        descriptor.Components.Add(new ComponentReference { Name = "NetworkObject_0", Component = gameObject.AddComponent<VarwinObject>() });
        Assert.Throws<InvalidCastException>(() => new VSphereWrapper(gameObject));
    }
}
